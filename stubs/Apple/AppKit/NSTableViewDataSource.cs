// Stand-in for AppKit's table protocols as classes to derive from: NSTableViewDataSource, NSTableViewDelegate
// and NSTableViewSource (both). The table asks only the methods that a subclass overrides.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSTableViewDataSource", true)]
	[Model]
	public partial class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource () { }
		protected NSTableViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDataSource (IntPtr handle) : base (handle) { }

		[Export ("numberOfRowsInTableView:")]
		public virtual nint GetRowCount (NSTableView tableView) => 0;
		[Export ("tableView:objectValueForTableColumn:row:")]
		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		[Export ("tableView:sortDescriptorsDidChange:")]
		public virtual void SortDescriptorsChanged (NSTableView tableView, NSSortDescriptor [] oldDescriptors) { }
	}

	[Register ("NSTableViewDelegate", true)]
	[Model]
	public partial class NSTableViewDelegate : NSObject
	{
		public NSTableViewDelegate () { }
		protected NSTableViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDelegate (IntPtr handle) : base (handle) { }

		[Export ("tableView:viewForTableColumn:row:")]
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		[Export ("tableView:rowViewForRow:")]
		public virtual NSTableRowView CoreGetRowView (NSTableView tableView, nint row) => null;
		[Export ("tableView:heightOfRow:")]
		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) => tableView.RowHeight;
		[Export ("tableView:isGroupRow:")]
		public virtual bool IsGroupRow (NSTableView tableView, nint row) => false;
		[Export ("tableView:shouldSelectRow:")]
		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) => true;
		[Export ("tableView:shouldTrackCell:forTableColumn:row:")]
		public virtual bool ShouldTrackCell (NSTableView tableView, NSCell cell, NSTableColumn tableColumn, nint row) => true;
		[Export ("tableViewSelectionDidChange:")]
		public virtual void SelectionDidChange (NSNotification notification) { }
	}

	[Register ("NSTableViewSource", true)]
	[Model]
	public partial class NSTableViewSource : NSObject
	{
		public NSTableViewSource () { }
		protected internal NSTableViewSource (IntPtr handle) : base (handle) { }

		[Export ("numberOfRowsInTableView:")]
		public virtual nint GetRowCount (NSTableView tableView) => 0;
		[Export ("tableView:objectValueForTableColumn:row:")]
		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		[Export ("tableView:viewForTableColumn:row:")]
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		[Export ("tableView:rowViewForRow:")]
		public virtual NSTableRowView CoreGetRowView (NSTableView tableView, nint row) => null;
		[Export ("tableView:heightOfRow:")]
		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) => tableView.RowHeight;
		[Export ("tableView:isGroupRow:")]
		public virtual bool IsGroupRow (NSTableView tableView, nint row) => false;
		[Export ("tableView:shouldSelectRow:")]
		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) => true;
		[Export ("tableViewSelectionDidChange:")]
		public virtual void SelectionDidChange (NSNotification notification) { }
		[Export ("tableView:sortDescriptorsDidChange:")]
		public virtual void SortDescriptorsChanged (NSTableView tableView, NSSortDescriptor [] oldDescriptors) { }
	}
}
