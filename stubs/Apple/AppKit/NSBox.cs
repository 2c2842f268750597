// Stand-in for AppKit.NSBox: a box with a title, colors, a border and a content view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSBox", true)]
	public partial class NSBox : NSView
	{
		NSView contentView;

		public NSBox () { }
		public NSBox (NSCoder coder) : base (coder) { }
		protected NSBox (NSObjectFlag t) : base (t) { }
		protected internal NSBox (IntPtr handle) : base (handle) { }
		public NSBox (CGRect frameRect) : base (frameRect) { }

		public virtual string Title { get; set; } = "Title";
		public virtual NSBorderType BorderType { get; set; }
		public virtual NSColor FillColor { get; set; }
		public virtual NSColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; } = 1;
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool Transparent { get; set; }

		public virtual NSView ContentView {
			get {
				if (contentView == null)
					ContentView = new NSView (Bounds);
				return contentView;
			}
			set {
				contentView?.RemoveFromSuperview ();
				contentView = value;
				if (value != null)
					AddSubview (value);
			}
		}
	}
}
