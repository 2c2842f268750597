using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Stand-in written from its caller (the preferences window MemoryResolver): the delegate of a
	/// list table over a BitmapTable with an add and a remove button. Add raises urlInitialized;
	/// remove raises userDataHandle with the selected row's text. Remove is enabled for a selected
	/// row, and, unless removeAny is set, only when that row is not disabled in the data source.
	/// </summary>
	public sealed class BookmarkQueue : NSTableViewDelegate
	{
		public event Action urlInitialized = delegate { };
		public event Action<string> userDataHandle = delegate { };

		readonly NSTableView table;
		readonly NSButton removeButton;
		readonly bool removeAny;

		public BookmarkQueue (NSTableView table, NSButton addButton, NSButton removeButton, bool removeAny)
		{
			this.table = table;
			this.removeButton = removeButton;
			this.removeAny = removeAny;
			((BitmapTable)table.DataSource).ItemsChanged += UpdateRemoveButton;
			addButton.Activated += (sender, e) => urlInitialized ();
			removeButton.Activated += (sender, e) => {
				if (table.SelectedRow >= 0)
					userDataHandle (((BitmapTable)table.DataSource).GetItem (table.SelectedRow));
			};
			UpdateRemoveButton ();
		}

		public override void SelectionDidChange (NSNotification notification)
		{
			UpdateRemoveButton ();
		}

		void UpdateRemoveButton ()
		{
			var row = table.SelectedRow;
			var items = (BitmapTable)table.DataSource;
			removeButton.Enabled = row >= 0 && row < items.GetRowCount (table) && (removeAny || items.IsRowEnabled (row));
		}
	}
}
