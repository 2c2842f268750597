/*
 * Base item model with an id, a title and a selection flag, each setter raising PropertyChanged
 * with a name string from WindowSite.FormatMenuItem. The constructor installs an empty handler, so
 * OnPropertyChanged can invoke the event without a null check.
 */
using System.ComponentModel;

namespace merged
{
	public abstract class ConfigLoader
		:
			INotifyPropertyChanged
	{
		#region Fields

		int id;
		string title;
		bool isSelected;
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Constructors

		protected ConfigLoader (int a, string b)
		{
			PropertyChanged = (_, __) => {};

			// Setting through the properties raises change events during construction, which reach
			// only the empty handler at this point.
			Id = a;
			Title = b;
		}

		#endregion

		#region Properties

		public int Id {
			get { return id; }

			set {
				id = value;
				OnPropertyChanged(WindowSite.FormatMenuItem(66958));
			}
		}

		public string Title {
			get { return title; }

			set {
				title = value;
				OnPropertyChanged(WindowSite.FormatMenuItem(66963));
			}
		}

		public bool IsSelected {
			get { return isSelected; }

			set {
				isSelected = value;
				OnPropertyChanged(WindowSite.FormatMenuItem(66974));
			}
		}

		#endregion

		#region Methods

		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Returns an empty string rather than null when Title is null.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(Title))
				return Title;
			return string.Empty;
		}

		#endregion
	}
}
