/*
 * Item wrapping an array of Call whose selection spreads to its calls: whenever IsSelected
 * changes, every Call in Source gets the same selected value.
 */
using System.ComponentModel;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class DeviceSettings
		:
			ProjectManager<Call[]>
	{
		#region Constructors

		public DeviceSettings(int id, string title, Call[] calls)
			: base(id, title, calls)
		{
			PropertyChanged += OnIsSelectedChanged;
		}

		#endregion

		#region Methods

		void OnIsSelectedChanged(object sender, PropertyChangedEventArgs e)
		{
			// Compares against the same FormatMenuItem code that ConfigLoader.IsSelected uses as
			// its property name.
			if (e.PropertyName ==
				WindowSite.FormatMenuItem(66974))
				foreach (var item in Source)
					item.selected = IsSelected;
		}

		#endregion
	}
}
