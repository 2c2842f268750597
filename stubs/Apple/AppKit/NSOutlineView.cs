// Stand-in for AppKit.NSOutlineView: a table whose rows are the items of a tree, asked of its data source
// (children, expandable) and shown through its delegate (views, heights, selection), expanded on request.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSOutlineView", true)]
	public partial class NSOutlineView : NSTableView
	{
		readonly List<(NSObject item, int level)> rows = new List<(NSObject, int)> ();
		readonly HashSet<NSObject> expanded = new HashSet<NSObject> ();

		public NSOutlineView () { }
		public NSOutlineView (NSCoder coder) : base (coder) { }
		protected NSOutlineView (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineView (IntPtr handle) : base (handle) { }
		public NSOutlineView (CGRect frameRect) : base (frameRect) { }

		public new NSOutlineViewDataSource DataSource { get => WeakDataSource as NSOutlineViewDataSource; set => WeakDataSource = value; }
		public new NSOutlineViewDelegate Delegate { get => WeakDelegate as NSOutlineViewDelegate; set => WeakDelegate = value; }

		nint Children (NSObject item) => StandIn.Ask<nint> (WeakDataSource, "outlineView:numberOfChildrenOfItem:", 0, this, item);
		NSObject Child (nint index, NSObject item) => StandIn.Ask<NSObject> (WeakDataSource, "outlineView:child:ofItem:", null, this, index, item);
		public virtual bool IsExpandable (NSObject item) => StandIn.Ask<bool> (WeakDataSource, "outlineView:isItemExpandable:", false, this, item);

		internal override void PrepareRows ()
		{
			rows.Clear ();
			AddChildren (null, 0);
		}

		void AddChildren (NSObject parent, int level)
		{
			var count = Children (parent);
			for (nint i = 0; i < count; i++) {
				var item = Child (i, parent);
				rows.Add ((item, level));
				if (item != null && expanded.Contains (item))
					AddChildren (item, level + 1);
			}
		}

		internal override nint AskRowCount () => rows.Count;
		internal override NSView AskView (NSTableColumn column, nint row) => StandIn.Ask<NSView> (WeakDelegate, "outlineView:viewForTableColumn:item:", null, this, column, ItemAtRow (row));
		internal override NSObject AskObjectValue (NSTableColumn column, nint row) => StandIn.Ask<NSObject> (WeakDataSource, "outlineView:objectValueForTableColumn:byItem:", null, this, column, ItemAtRow (row));
		internal override NSTableRowView AskRowView (nint row) => StandIn.Ask<NSTableRowView> (WeakDelegate, "outlineView:rowViewForItem:", null, this, ItemAtRow (row));
		internal override nfloat AskRowHeight (nint row) => StandIn.Ask<nfloat> (WeakDelegate, "outlineView:heightOfRowByItem:", RowHeight, this, ItemAtRow (row));
		internal override bool AskIsGroupRow (nint row) => StandIn.Ask<bool> (WeakDelegate, "outlineView:isGroupItem:", false, this, ItemAtRow (row));
		internal override bool AskShouldSelect (nint row) => StandIn.Ask<bool> (WeakDelegate, "outlineView:shouldSelectItem:", true, this, ItemAtRow (row));
		internal override string SelectionDidChangeSelector => "outlineViewSelectionDidChange:";

		public virtual NSObject ItemAtRow (nint row) => row >= 0 && row < rows.Count ? rows [(int) row].item : null;
		public virtual nint RowForItem (NSObject item) => rows.FindIndex (r => Equals (r.item, item));
		public virtual bool IsItemExpanded (NSObject item) => item != null && expanded.Contains (item);

		public virtual NSObject GetParent (NSObject item)
		{
			var i = RowForItem (item);
			if (i < 0)
				return null;
			var level = rows [(int) i].level;
			for (var j = (int) i - 1; j >= 0; j--)
				if (rows [j].level < level)
					return rows [j].item;
			return null;
		}

		public virtual void ExpandItem (NSObject item) => ExpandItem (item, false);

		public virtual void ExpandItem (NSObject item, bool expandChildren)
		{
			if (item == null) {
				foreach (var r in rows.ToArray ())
					ExpandItem (r.item, expandChildren);
				return;
			}
			if (!IsExpandable (item))
				return;
			expanded.Add (item);
			if (expandChildren) {
				var count = Children (item);
				for (nint i = 0; i < count; i++)
					ExpandItem (Child (i, item), true);
			}
			ReloadData ();
		}

		public virtual void CollapseItem (NSObject item) => CollapseItem (item, false);

		public virtual void CollapseItem (NSObject item, bool collapseChildren)
		{
			if (item == null)
				expanded.Clear ();
			else
				expanded.Remove (item);
			ReloadData ();
		}

		public virtual void ReloadItem (NSObject item) => ReloadData ();
		public virtual void ReloadItem (NSObject item, bool reloadChildren) => ReloadData ();
	}

	[Register ("NSOutlineViewDataSource", true)]
	[Model]
	public partial class NSOutlineViewDataSource : NSObject
	{
		public NSOutlineViewDataSource () { }
		protected internal NSOutlineViewDataSource (IntPtr handle) : base (handle) { }

		[Export ("outlineView:objectValueForTableColumn:byItem:")]
		public virtual NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
	}

	[Register ("NSOutlineViewDelegate", true)]
	[Model]
	public partial class NSOutlineViewDelegate : NSObject
	{
		public NSOutlineViewDelegate () { }
		protected internal NSOutlineViewDelegate (IntPtr handle) : base (handle) { }

		[Export ("outlineView:viewForTableColumn:item:")]
		public virtual NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
		[Export ("outlineView:heightOfRowByItem:")]
		public virtual nfloat GetRowHeight (NSOutlineView outlineView, NSObject item) => outlineView.RowHeight;
		[Export ("outlineViewSelectionDidChange:")]
		public virtual void SelectionDidChange (NSNotification notification) { }
	}
}
