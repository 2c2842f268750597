// Stand-in for AppKit.NSTableView: asks its data source for the row count (and object values) and its
// delegate for the row views, cell views, row heights and group rows of the rows in its visible area
// (600 points when it has no size yet); keeps the selection, telling the delegate and observers when it
// changes; a click selects (when the delegate allows) and sends the action, a double click the double action.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public delegate void NSTableViewRowHandler (NSTableRowView rowView, nint row);

	[Register ("NSTableView", true)]
	public partial class NSTableView : NSControl
	{
		const double DefaultVisibleHeight = 600;

		readonly List<NSTableColumn> columns = new List<NSTableColumn> ();
		readonly Dictionary<nint, NSTableRowView> rowViews = new Dictionary<nint, NSTableRowView> ();
		readonly Dictionary<string, Stack<NSView>> reusable = new Dictionary<string, Stack<NSView>> ();
		readonly NSMutableIndexSet selection = new NSMutableIndexSet ();
		nint rowCount;
		nint lastSelected = -1;
		double [] rowTops = { 0 };
		NSObject weakDataSource, weakDelegate;
		NSSortDescriptor [] sortDescriptors = Array.Empty<NSSortDescriptor> ();

		public NSTableView () { }
		public NSTableView (NSCoder coder) : base (coder) { }
		protected NSTableView (NSObjectFlag t) : base (t) { }
		protected internal NSTableView (IntPtr handle) : base (handle) { }
		public NSTableView (CGRect frameRect) : base (frameRect) { }

		public static readonly NSString SelectionDidChangeNotification = new NSString ("NSTableViewSelectionDidChangeNotification");

		public NSObject WeakDataSource {
			get => weakDataSource;
			set { weakDataSource = value; ReloadData (); }
		}

		public NSObject WeakDelegate {
			get => weakDelegate;
			set { weakDelegate = value; if (weakDataSource != null) ReloadData (); }
		}

		public virtual NSTableViewDataSource DataSource { get => weakDataSource as NSTableViewDataSource; set => WeakDataSource = value; }
		public virtual NSTableViewDelegate Delegate { get => weakDelegate as NSTableViewDelegate; set => WeakDelegate = value; }
		public virtual NSTableViewSource Source {
			get => weakDelegate as NSTableViewSource;
			set { weakDelegate = value; WeakDataSource = value; }
		}

		public virtual nfloat RowHeight { get; set; } = 17;
		public virtual CGSize IntercellSpacing { get; set; } = new CGSize (3, 2);
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual Selector DoubleAction { get; set; }
		public virtual nint ClickedRow { get; private set; } = -1;
		public virtual nint ClickedColumn { get; private set; } = -1;
		public NSDragOperation DraggingSourceOperationMaskLocal { get; private set; } = NSDragOperation.All;
		public NSDragOperation DraggingSourceOperationMask { get; private set; } = NSDragOperation.Copy;

		public event EventHandler SelectionDidChange;
		public event EventHandler DoubleClick;

		// Columns

		public virtual NSTableColumn [] TableColumns () => columns.ToArray ();
		public virtual nint ColumnCount => columns.Count;
		public virtual void AddColumn (NSTableColumn tableColumn)
		{
			tableColumn.TableView = this;
			columns.Add (tableColumn);
		}

		// What the table asks (the outline view asks by item instead)

		internal virtual nint AskRowCount () => StandIn.Ask<nint> (weakDataSource, "numberOfRowsInTableView:", 0, this);
		internal virtual NSView AskView (NSTableColumn column, nint row) => StandIn.Ask<NSView> (weakDelegate, "tableView:viewForTableColumn:row:", null, this, column, row);
		internal virtual NSObject AskObjectValue (NSTableColumn column, nint row) => StandIn.Ask<NSObject> (weakDataSource, "tableView:objectValueForTableColumn:row:", null, this, column, row);
		internal virtual NSTableRowView AskRowView (nint row) => StandIn.Ask<NSTableRowView> (weakDelegate, "tableView:rowViewForRow:", null, this, row);
		internal virtual nfloat AskRowHeight (nint row) => StandIn.Ask<nfloat> (weakDelegate, "tableView:heightOfRow:", RowHeight, this, row);
		internal virtual bool AskIsGroupRow (nint row) => StandIn.Ask<bool> (weakDelegate, "tableView:isGroupRow:", false, this, row);
		internal virtual bool AskShouldSelect (nint row) => StandIn.Ask<bool> (weakDelegate, "tableView:shouldSelectRow:", true, this, row);
		internal virtual string SelectionDidChangeSelector => "tableViewSelectionDidChange:";
		internal virtual void PrepareRows () { }

		// Rows

		public virtual nint RowCount => rowCount;

		public virtual void ReloadData ()
		{
			PrepareRows ();
			rowCount = (nint) Math.Max (0, (long) AskRowCount ());
			foreach (var row in rowViews.Keys.ToArray ())
				DropRowView (row);
			ComputeHeights ();
			var kept = selection.Where (i => (nint) i < rowCount).ToArray ();
			if (kept.Length != (int) selection.Count) {
				selection.Clear ();
				foreach (var i in kept)
					selection.Add (i);
				if (lastSelected >= rowCount)
					lastSelected = kept.Length == 0 ? -1 : (nint) kept [kept.Length - 1];
			}
			ShowVisibleRows ();
		}

		public virtual void ReloadData (NSIndexSet rowIndexes, NSIndexSet columnIndexes)
		{
			foreach (var row in rowIndexes)
				if (rowViews.ContainsKey ((nint) row)) {
					DropRowView ((nint) row);
					GetRowView ((nint) row, true);
				}
		}

		public virtual void NoteHeightOfRowsWithIndexesChanged (NSIndexSet indexSet)
		{
			ComputeHeights ();
			foreach (var kv in rowViews)
				kv.Value.Frame = RectOfRow (kv.Key);
			ShowVisibleRows ();
		}

		void ComputeHeights ()
		{
			rowTops = new double [rowCount + 1];
			var asks = Runtime.RespondsTo (weakDelegate?.Handle ?? IntPtr.Zero, "tableView:heightOfRow:") || this is NSOutlineView;
			var spacing = (double) IntercellSpacing.Height;
			for (nint i = 0; i < rowCount; i++)
				rowTops [i + 1] = rowTops [i] + (asks ? (double) AskRowHeight (i) : (double) RowHeight) + spacing;
			var f = Frame;
			if (f.Height != rowTops [rowCount])
				base.Frame = new CGRect (f.X, f.Y, f.Width, rowTops [rowCount]);
		}

		public virtual CGRect RectOfRow (nint row)
		{
			if (row < 0 || row >= rowCount)
				return CGRect.Empty;
			return new CGRect (0, rowTops [row], Frame.Width, rowTops [row + 1] - rowTops [row]);
		}

		public virtual CGRect RectOfColumn (nint column)
		{
			double x = 0;
			for (int i = 0; i < column && i < columns.Count; i++)
				x += columns [i].Width + IntercellSpacing.Width;
			return column < 0 || column >= columns.Count ? CGRect.Empty : new CGRect (x, 0, columns [(int) column].Width, Frame.Height);
		}

		public virtual nint RowAtPoint (CGPoint point)
		{
			if (point.Y < 0 || rowCount == 0 || point.Y >= rowTops [rowCount])
				return -1;
			var i = Array.BinarySearch (rowTops, 0, (int) rowCount + 1, (double) point.Y);
			return i >= 0 ? i : ~i - 1;
		}

		public virtual nint ColumnAtPoint (CGPoint point)
		{
			for (int i = 0; i < columns.Count; i++)
				if (RectOfColumn (i).Contains (new CGPoint (point.X, 0)))
					return i;
			return -1;
		}

		public virtual NSRange RowsInRect (CGRect rect)
		{
			if (rowCount == 0)
				return new NSRange (0, 0);
			var first = RowAtPoint (new CGPoint (0, Math.Max (0, (double) rect.Y)));
			if (first < 0)
				return new NSRange (0, 0);
			var last = RowAtPoint (new CGPoint (0, Math.Max (0, (double) rect.Bottom - 0.001)));
			if (last < 0)
				last = rowCount - 1;
			return new NSRange (first, last - first + 1);
		}

		CGRect VisibleArea ()
		{
			var clip = Superview as NSClipView;
			var area = clip != null ? clip.Bounds : new CGRect (0, 0, Frame.Width, 0);
			if (area.Height <= 0)
				area.Height = DefaultVisibleHeight;
			return area;
		}

		public override CGRect VisibleRect () => VisibleArea ();

		internal void ShowVisibleRows ()
		{
			var range = RowsInRect (VisibleArea ());
			foreach (var row in rowViews.Keys.Where (r => r < range.Location || r >= range.Location + range.Length).ToArray ())
				DropRowView (row);
			for (var row = range.Location; row < range.Location + range.Length; row++)
				GetRowView (row, true);
		}

		void DropRowView (nint row)
		{
			if (!rowViews.TryGetValue (row, out var rowView))
				return;
			rowViews.Remove (row);
			foreach (var v in rowView.Subviews) {
				if (!string.IsNullOrEmpty (v.Identifier)) {
					if (!reusable.TryGetValue (v.Identifier, out var stack))
						reusable [v.Identifier] = stack = new Stack<NSView> ();
					stack.Push (v);
				}
				v.RemoveFromSuperview ();
			}
			rowView.RemoveFromSuperview ();
			StandIn.Tell (weakDelegate, "tableView:didRemoveRowView:forRow:", this, rowView, row);
		}

		public virtual NSTableRowView GetRowView (nint row, bool makeIfNecessary)
		{
			if (rowViews.TryGetValue (row, out var existing) || !makeIfNecessary || row < 0 || row >= rowCount)
				return existing;
			var rowView = AskRowView (row) ?? new NSTableRowView ();
			rowView.Frame = RectOfRow (row);
			var group = AskIsGroupRow (row);
			rowView.GroupRowStyle = group;
			rowView.Selected = selection.Contains ((nuint) row);
			rowViews [row] = rowView;
			AddSubview (rowView);
			if (group) {
				var view = AskView (null, row);
				if (view != null) {
					view.Frame = new CGRect (CGPoint.Empty, rowView.Frame.Size);
					rowView.AddSubview (view);
				}
			} else {
				for (int i = 0; i < columns.Count; i++) {
					if (columns [i].Hidden)
						continue;
					var view = AskView (columns [i], row);
					var value = AskObjectValue (columns [i], row);
					if (view == null && value != null)
						view = new NSTableCellView { TextField = NSTextField.CreateLabel (value.ToString ()) };
					if (view == null)
						continue;
					if (value != null && view is NSTableCellView cellView)
						cellView.ObjectValue = value;
					var cell = RectOfColumn (i);
					view.Frame = new CGRect (cell.X, 0, cell.Width, rowView.Frame.Height);
					rowView.AddSubview (view);
				}
			}
			StandIn.Tell (weakDelegate, "tableView:didAddRowView:forRow:", this, rowView, row);
			return rowView;
		}

		public virtual NSView GetView (nint column, nint row, bool makeIfNecessary)
		{
			var rowView = GetRowView (row, makeIfNecessary);
			if (rowView == null)
				return null;
			var subviews = rowView.Subviews;
			if (rowView.GroupRowStyle)
				return subviews.FirstOrDefault ();
			var shown = columns.Where (c => !c.Hidden).ToList ();
			var index = column >= 0 && column < columns.Count ? shown.IndexOf (columns [(int) column]) : -1;
			return index >= 0 && index < subviews.Length ? subviews [index] : null;
		}

		public virtual NSView MakeView (string identifier, NSObject owner)
		{
			if (identifier != null && reusable.TryGetValue (identifier, out var stack) && stack.Count > 0)
				return stack.Pop ();
			return null;
		}

		public virtual void EnumerateAvailableRowViews (NSTableViewRowHandler callback)
		{
			foreach (var kv in rowViews.OrderBy (kv => kv.Key).ToArray ())
				callback (kv.Value, kv.Key);
		}

		public virtual void ScrollRowToVisible (nint row)
		{
			var rect = RectOfRow (row);
			var clip = Superview as NSClipView;
			if (clip != null && !clip.Bounds.Contains (rect)) {
				var y = rect.Y < clip.Bounds.Y ? rect.Y : rect.Bottom - clip.Bounds.Height;
				clip.ScrollToPoint (new CGPoint (clip.Bounds.X, y));
			}
			ShowVisibleRows ();
		}

		public override CGRect Frame {
			get => base.Frame;
			set { base.Frame = value; }
		}

		// Selection

		public virtual nint SelectedRow => selection.Count == 0 ? -1 : (selection.Contains ((nuint) lastSelected) ? lastSelected : (nint) selection.LastIndex);
		public virtual NSIndexSet SelectedRows => new NSIndexSet (selection);
		public virtual nint SelectedRowCount => (nint) selection.Count;
		public virtual nint SelectedColumn => -1;
		public virtual bool IsRowSelected (nint row) => selection.Contains ((nuint) row);

		public virtual void SelectRow (nint row, bool byExtendingSelection) => SelectRows (new NSIndexSet ((nuint) row), byExtendingSelection);

		public virtual void SelectRows (NSIndexSet indexes, bool byExtendingSelection)
		{
			var next = new NSMutableIndexSet ();
			if (byExtendingSelection)
				next.Add (selection);
			foreach (var i in indexes)
				if ((nint) i >= 0 && (nint) i < rowCount)
					next.Add (i);
			if (indexes.Count > 0)
				lastSelected = (nint) indexes.LastIndex;
			SetSelection (next);
		}

		public virtual void DeselectRow (nint row)
		{
			var next = new NSMutableIndexSet (selection);
			next.Remove ((nuint) row);
			SetSelection (next);
		}

		public virtual void DeselectAll (NSObject sender) => SetSelection (new NSMutableIndexSet ());

		public virtual void SelectAll (NSObject sender)
		{
			if (AllowsMultipleSelection)
				SelectRows (NSIndexSet.FromNSRange (new NSRange (0, rowCount)), false);
		}

		void SetSelection (NSMutableIndexSet next)
		{
			if (next.IsEqual (selection))
				return;
			selection.Clear ();
			selection.Add (next);
			foreach (var kv in rowViews)
				kv.Value.Selected = selection.Contains ((nuint) kv.Key);
			var n = new NSNotification (SelectionDidChangeNotification, this);
			StandIn.Tell (weakDelegate, SelectionDidChangeSelector, n);
			SelectionDidChange?.Invoke (this, new NSNotificationEventArgs (n));
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		/// <summary>A click on a row: selects it when the delegate allows, then sends the action (the double action on a double click).</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (!Enabled)
				return;
			var point = ConvertPointFromView (theEvent.LocationInWindow, null);
			ClickedRow = RowAtPoint (point);
			ClickedColumn = ColumnAtPoint (point);
			if (ClickedRow >= 0 && AskShouldSelect (ClickedRow)) {
				var extend = AllowsMultipleSelection && (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0;
				if (extend && IsRowSelected (ClickedRow))
					DeselectRow (ClickedRow);
				else
					SelectRow (ClickedRow, extend);
			} else if (ClickedRow < 0 && AllowsEmptySelection)
				DeselectAll (this);
			if (theEvent.ClickCount >= 2) {
				DoubleClick?.Invoke (this, EventArgs.Empty);
				StandIn.SendAction (DoubleAction, Target, this);
			} else
				OnActivated ();
		}

		// Sorting and dragging

		public virtual NSSortDescriptor [] SortDescriptors {
			get => sortDescriptors;
			set {
				var old = sortDescriptors;
				sortDescriptors = value ?? Array.Empty<NSSortDescriptor> ();
				StandIn.Tell (weakDataSource, "tableView:sortDescriptorsDidChange:", this, old);
			}
		}

		public virtual void SetDraggingSourceOperationMask (NSDragOperation mask, bool isLocal)
		{
			if (isLocal)
				DraggingSourceOperationMaskLocal = mask;
			else
				DraggingSourceOperationMask = mask;
		}

		public override bool AcceptsFirstResponder () => true;
	}
}
