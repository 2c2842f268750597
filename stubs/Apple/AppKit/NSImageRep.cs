// Stand-in for AppKit.NSImageRep and NSBitmapImageRep: a representation of an image of a given size
// (no pixels are kept here).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSImageRep", true)]
	public partial class NSImageRep : NSObject
	{
		public NSImageRep () { }
		protected internal NSImageRep (IntPtr handle) : base (handle) { }

		public virtual CGSize Size { get; set; }
		public virtual nint PixelsWide { get; set; }
		public virtual nint PixelsHigh { get; set; }
		internal CGImage CGImage { get; set; }
	}

	[Register ("NSBitmapImageRep", true)]
	public partial class NSBitmapImageRep : NSImageRep
	{
		protected internal NSBitmapImageRep (IntPtr handle) : base (handle) { }

		public NSBitmapImageRep (CGImage cgImage)
		{
			CGImage = cgImage;
			PixelsWide = cgImage?.Width ?? 0;
			PixelsHigh = cgImage?.Height ?? 0;
			Size = new CGSize (PixelsWide, PixelsHigh);
		}

		public NSBitmapImageRep (NSData data) : this (ImageIO.CGImageSource.FromData (data)?.CreateImage (0, null)) { }
	}
}
