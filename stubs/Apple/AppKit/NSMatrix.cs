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
		public virtual NSCell SelectedCell => selected >= 0 && selected < cells.Count ? cells [(int) selected] : null;
		public virtual nint SelectedRow => selected;
		public virtual nint SelectedColumn => selected < 0 ? -1 : 0;
	}
}
