// Stand-in for AppKit.NSScrollView and NSClipView: a scroll view shows part of its document view through
// its clip view; scrolling moves the clip view's bounds origin.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSScrollView", true)]
	public partial class NSScrollView : NSView
	{
		NSClipView contentView;

		public NSScrollView () { }
		public NSScrollView (NSCoder coder) : base (coder) { }
		protected NSScrollView (NSObjectFlag t) : base (t) { }
		protected internal NSScrollView (IntPtr handle) : base (handle) { }
		public NSScrollView (CGRect frameRect) : base (frameRect) { }

		public virtual NSClipView ContentView {
			get {
				if (contentView == null)
					ContentView = new NSClipView (new CGRect (CGPoint.Empty, Frame.Size)) { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable };
				return contentView;
			}
			set {
				contentView?.RemoveFromSuperview ();
				contentView = value;
				if (value != null)
					AddSubview (value);
			}
		}

		public virtual NSView DocumentView { get => ContentView.DocumentView; set => ContentView.DocumentView = value; }
		public virtual CGRect DocumentVisibleRect => ContentView.DocumentVisibleRect;
		public virtual CGSize ContentSize => ContentView.Frame.Size;
		public virtual bool HasVerticalScroller { get; set; }
		public virtual bool HasHorizontalScroller { get; set; }
		public virtual bool AutohidesScrollers { get; set; }
		public virtual NSBorderType BorderType { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }

		public virtual void ReflectScrolledClipView (NSClipView cView) { }

		/// <summary>A wheel turn scrolls the document by the event's deltas.</summary>
		public override void ScrollWheel (NSEvent theEvent)
		{
			var clip = ContentView;
			var origin = clip.Bounds.Location;
			clip.ScrollToPoint (new CGPoint (origin.X - theEvent.ScrollingDeltaX, origin.Y - theEvent.ScrollingDeltaY));
		}
	}

	[Register ("NSClipView", true)]
	public partial class NSClipView : NSView
	{
		NSView documentView;

		public NSClipView () { }
		public NSClipView (NSCoder coder) : base (coder) { }
		protected NSClipView (NSObjectFlag t) : base (t) { }
		protected internal NSClipView (IntPtr handle) : base (handle) { }
		public NSClipView (CGRect frameRect) : base (frameRect) { }

		public virtual NSView DocumentView {
			get => documentView;
			set {
				documentView?.RemoveFromSuperview ();
				documentView = value;
				if (value != null)
					AddSubview (value);
			}
		}

		/// <summary>A table shown through the clip view makes the rows that come into view.</summary>
		public override CGRect Bounds {
			get => base.Bounds;
			set {
				base.Bounds = value;
				(documentView as NSTableView)?.ShowVisibleRows ();
			}
		}

		public override CGRect Frame {
			get => base.Frame;
			set {
				base.Frame = value;
				(documentView as NSTableView)?.ShowVisibleRows ();
			}
		}

		public virtual CGRect DocumentRect => documentView?.Frame ?? Bounds;
		public virtual CGRect DocumentVisibleRect => documentView == null ? CGRect.Empty : CGRect.Intersect (Bounds, documentView.Frame);
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }

		public virtual CGPoint ConstrainScrollPoint (CGPoint newOrigin)
		{
			var doc = DocumentRect;
			var x = Math.Max (doc.X, Math.Min (newOrigin.X, doc.Right - Bounds.Width));
			var y = Math.Max (doc.Y, Math.Min (newOrigin.Y, doc.Bottom - Bounds.Height));
			return new CGPoint (x, y);
		}

		public virtual void ScrollToPoint (CGPoint newOrigin)
		{
			SetBoundsOrigin (ConstrainScrollPoint (newOrigin));
			(Superview as NSScrollView)?.ReflectScrolledClipView (this);
		}
	}
}
