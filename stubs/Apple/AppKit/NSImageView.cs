// Stand-in for AppKit.NSImageView: keeps the image it shows and how it is placed.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSImageView", true)]
	public partial class NSImageView : NSControl
	{
		public NSImageView () { }
		public NSImageView (NSCoder coder) : base (coder) { }
		protected NSImageView (NSObjectFlag t) : base (t) { }
		protected internal NSImageView (IntPtr handle) : base (handle) { }
		public NSImageView (CGRect frameRect) : base (frameRect) { }

		public static NSImageView FromImage (NSImage image) => new NSImageView { Image = image };

		public virtual NSImage Image { get => Cell.Image; set => Cell.Image = value; }
		public override NSObject ObjectValue { get => Image; set => Image = value as NSImage; }
		public virtual NSImageAlignment ImageAlignment { get; set; }
		public virtual bool Editable { get; set; }
		public virtual NSColor ContentTintColor { get; set; }

		public override CGSize IntrinsicContentSize => Image?.Size ?? base.IntrinsicContentSize;
	}
}
