/*
 * Base for list items that keep their source object and group by the first character of Title;
 * setting GroupName raises a property-change notification.
 */
using merged;
using MemoryDesigner = merged.MemoryDesigner;
namespace Everywhere
{
	/* Class to identify data in the list */
	public abstract class MenuFactory <T> : Datum, IAssociation {
		public T Source {
			get;
			private set;
		}

		string groupName;

		/* For alphapetical sorting */
		public string GroupName {
			get {
				return groupName;
			} set {
				groupName = value;
				NotifyPropertyChanged (MemoryDesigner.PublishResource (67189));
			}
		}
		protected MenuFactory (int index, string title, T source) : base (index, title) {
			this.Source = source;
			// A null or empty Title leaves GroupName null; "Apple" gives "A".
			if (!string.IsNullOrEmpty (this.Title)) {
				this.GroupName = this.Title.Substring (0, 1);
			}
		}
	}
}
