/*
 * MenuInfo keeps a list of DomainInvoker wrappers sorted by name and supplies the row count to an
 * NSTableView. BookmarkTable, the table's delegate, looks up each row's wrapper, binds it to a
 * cell and fills in the name and icon. It also registers a callback on the item so later changes
 * refresh the cell. When the selection changes, it passes the selected row's NetworkContext to the
 * table's QuoteBookmark.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;

namespace merged
{
	public sealed class MenuInfo: NSTableViewDataSource
	{
		#region Computed Properties
		public List<DomainInvoker> Apps { get; set; }
		#endregion
		#region Constructors
		public MenuInfo()
		{
			Apps = new List<DomainInvoker>();
		}
		#endregion
		#region Public Methods
		public void PublishResource(NetworkContext app)
		{
			var appData = new DomainInvoker(app);
			// Get the index, so we can insert apps in alphabetical order
			var i = 0;
			for (i = 0; i < Apps.Count; i++)
			{
				if (Apps[i].AppData.Name.CompareTo(appData.AppData.Name) > 0)
				{
					break;
				}
			}
			Apps.Insert(i, appData);
		}
		public DomainInvoker JoinCommand(nint row)
		{
			// Rows at or past the end yield null, and GetViewForItem returns no view for them.
			if (row >= Apps.Count)
			{
				return null;
			}
			return Apps[(int)row];
		}
		#endregion
		#region Override Methods
		/**
		 * Need to let the table view know how many rows we are goign to have
		 */
		public override nint GetRowCount(NSTableView tableView)
		{
			return (nint)Apps.Count;
		}
		#endregion
	}
	public sealed class BookmarkTable : NSTableViewDelegate
	{
		#region Computed Properties
		MenuInfo DataSource { get; set; }
		#endregion
		#region Constructors
		public BookmarkTable(MenuInfo datsource)
		{
			DataSource = datsource;
		}
		#endregion
		#region Private Methods
		void AssignFilter(PaneManager cell, DomainInvoker app)
		{
			// Only update the view, if it is still the UITableViewCell being re-used for this row
			if (cell.AppData != app.AppData)
			{
				return;
			}
			var cellView = (NSTableCellView)cell.View;
			cellView.TextField.StringValue = app.AppData.Name;
			cellView.ImageView.Image = app.AppData.Icon;
		}
		#endregion
		#region Override Methods
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var app = DataSource.JoinCommand(row);
			if (app == null)
			{
				return null;
			}
			var cell = ((PackageService)tableView).DeleteBitmap();
			// Binding AppData before the callback and the first fill lets the identity check in
			// AssignFilter pass for this item.
			cell.AppData = app.AppData;
			// Assignment replaces any earlier callback on this item, so only the most recently
			// built cell gets refreshed.
			app.AppData.PropertyChanged = new ContextEventArgs(
				() => AssignFilter(cell, app));
			// Then assign it
			AssignFilter(cell, app);
			return cell.View;
		}
		/**
		 * When table row is selected, go to ...
		 */
		public override void SelectionDidChange(NSNotification notification)
		{
			var tableView = (PackageService)notification.Object;
			var row = tableView.SelectedRow;
			// SelectedRow is -1 when nothing is selected, for example after a deselect.
			if (row == -1)
			{
				return;
			}
			var item = DataSource.JoinCommand(row);
			tableView.QuoteBookmark(item.AsyncItem);
		}
		#endregion
	}
	public sealed class DomainInvoker
	{
		public NetworkContext AsyncItem { get; private set; }
		public SolutionResolver AppData { get; private set; }

		public DomainInvoker (NetworkContext asyncitem)
		{
			AsyncItem = asyncitem;
			// AppData is built once from asyncitem.appData here and is not rebuilt later.
			AppData = new SolutionResolver(asyncitem.appData);
		}
	}
}
