// Stand-in for AppKit.NSMatrix: a grid of cells (e.g. radio buttons) with one selected.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSMatrix", true)]
	public partial class NSMatrix : NSControl
	{
		readonly List<NSCell> cells = new List<NSCell> ();
		nint selected = -1;

		public NSMatrix () { }
		public NSMatrix (NSCoder coder) : base (coder) { }
		protected NSMatrix (NSObjectFlag t) : base (t) { }
		protected internal NSMatrix (IntPtr handle) : base (handle) { }
		public NSMatrix (CGRect frameRect) : base (frameRect) { }

		public virtual NSCell [] Cells => cells.ToArray ();
		public virtual void AddRow () => cells.Add (new NSButtonCell ());
		public virtual void PutCell (NSCell newCell, nint row, nint column)
		{
			while (cells.Count <= row)
				cells.Add (new NSButtonCell ());
			cells [(int) row] = newCell;
		}
		public virtual NSCell CellAtRowColumn (nint row, nint column) => row >= 0 && row < cells.Count ? cells [(int) row] : null;
		public virtual NSCell CellWithTag (nint tag) => cells.Find (c => c.Tag == tag);
		public virtual NSCell SelectedCell => selected >= 0 && selected < cells.Count ? cells [(int) selected] : null;
		public virtual nint SelectedRow => selected;
		public virtual nint SelectedColumn => selected < 0 ? -1 : 0;
		public virtual nint SelectedTag => SelectedCell?.Tag ?? -1;

		public virtual void SelectCellAtRowColumn (nint row, nint column)
		{
			selected = row;
			for (int i = 0; i < cells.Count; i++)
				cells [i].State = i == row ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		public virtual bool SelectCellWithTag (nint tag)
		{
			var i = cells.FindIndex (c => c.Tag == tag);
			if (i >= 0)
				SelectCellAtRowColumn (i, 0);
			return i >= 0;
		}

		/// <summary>A click on a cell: selects it, then Activated and the action go out.</summary>
		public void Choose (nint row)
		{
			SelectCellAtRowColumn (row, 0);
			OnActivated ();
		}
	}
}
