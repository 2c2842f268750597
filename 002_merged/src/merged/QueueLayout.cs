using System;
using Foundation;
using AppKit;
using CoreGraphics; using System.Linq; using System.Collections.Specialized;
namespace merged {
	[Register ("ButtonWithCursor")]
	public sealed class QueueLayout : NSButton {
		public QueueLayout (IntPtr handle) : base (handle)
		{
			IncreaseFile ();
		}

		[Export ("initWithCoder:")]
		public QueueLayout (NSCoder coder) : base (coder)
		{
			IncreaseFile ();
		}

		public QueueLayout ()
		{
			IncreaseFile ();
		}

		private void IncreaseFile ()
		{
		}

		public override bool Enabled {
			get { return base.Enabled; }
			set {
				base.Enabled = value;
				// Rerun cursor setup so the pointing hand is added or removed to match the new
				// state.
				ResetCursorRects ();
			}
		}

		public override void ResetCursorRects ()
		{
			// Enabled buttons show the pointing hand over their whole bounds. Disabled ones drop
			// that rect.
			if (Enabled) {
			    AddCursorRect (Bounds, NSCursor.PointingHandCursor);
			} else {
				RemoveCursorRect (Bounds, NSCursor.PointingHandCursor);
			}
		}
	}
}
