using System.ComponentModel;

namespace Everywhere
{
	/* Base of the items shown in the lists: a number, a title and a selection mark */
	public abstract class Datum : INotifyPropertyChanged {
		public int Index {
			get;
			private set;
		}
		public string Title {
			get;
			private set;
		}
		public bool IsSelected {
			get;
			set;
		}
		public event PropertyChangedEventHandler PropertyChanged;

		protected Datum (int index, string title) {
			this.Index = index;
			this.Title = title;
		}
		protected void NotifyPropertyChanged (string propertyName) {
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}
	}

	/* An item that belongs to a group in alphabetical lists */
	public interface IAssociation {
		string GroupName {
			get;
		}
	}

	/* One filter that DirectoryEditor offers over its data */
	public interface IFilterSource {
	}
}
