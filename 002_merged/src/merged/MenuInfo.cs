/*
 * Turns a source array into items through the abstract CreateItem, passing each entry's zero-based
 * position. Load keeps itemList and Items holding the same items in the same order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class MenuInfo<TSource, TItem>
		where TItem : ConfigLoader
	{
		#region Fields

		TSource[] source;
		protected List<TItem> itemList = new List<TItem> ();
		readonly ObservableCollection<TItem> items = new ObservableCollection<TItem> ();

		#endregion

		#region Properties

		public ObservableCollection<TItem> Items {
			get { return items; }
		}

		#endregion

		#region Methods

		public void Load (TSource[] a)
		{
			source = a;

			itemList.Clear ();
			Items.Clear ();

			// Both lists were already cleared, so a null or empty array leaves them empty.
			if ((a == null) || (a.Length == 0))
				return;

			var index = 0;
			foreach (
				var entry in source) {
				var item = CreateItem (index, entry);
				itemList.Add (item);
				Items.Add (item);

				index++;
			}
		}

		protected abstract TItem CreateItem (int index, TSource source);

		#endregion
	}
}
