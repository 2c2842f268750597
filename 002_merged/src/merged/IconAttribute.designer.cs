using System;
using Foundation;
using ObjCRuntime;
using AppKit;
using System.IO;
using CoreGraphics;
using System.Runtime.CompilerServices;
using norbera.services;

namespace merged
{
	public partial class IconAttribute
    {
        [Outlet]
        OutlineLoader comparisonTable { get; set; }

        [Outlet]
        AppKit.NSImageView imgFooter { get; set; }

        [Outlet]
        AppKit.NSImageView imgPeople { get; set; }

        [Outlet]
        AppKit.NSImageView imgType { get; set; }

        [Outlet]
        PackageLoader lblCountdown { get; set; }

        [Outlet]
        ConnectionDictionary lblFooter { get; set; }

        [Outlet]
        NSLayoutConstraint lblFooterHeightConstraint { get; set; }

        [Outlet]
        ConnectionDictionary lblType { get; set; }

        [Outlet]
        StoreSerializer lblTypeCount { get; set; }

        [Outlet]
        NSLayoutConstraint lblTypeTrailing { get; set; }

        [Outlet]
        DatabaseResolver linkContact { get; set; }

        [Outlet]
        NSScrollView tableScroller { get; set; }

        [Outlet]
        NSLayoutConstraint tablescrollerheight { get; set; }

        [Outlet]
        FileStream viewBackground { get; set; }
    }

	internal static class ImageInvoker
	{
		public static void FormatMenuItem(this AppKit.NSView a)
		{
			a.WantsLayer = true;
			a.Layer.BorderWidth = 1;
			a.Layer.BorderColor = new CoreGraphics.CGColor(0f, 1f, 0f);
		}

		public static void FormatMenuItem(this AppKit.NSView a, nfloat yPos)
		{
			var frame = a.Frame;
			frame.Y = yPos;
			a.Frame = frame;
		}

		public static void ConnectLine(this AppKit.NSView a, nfloat xPos)
		{
			var frame = a.Frame;
			frame.X = xPos;
			a.Frame = frame;
		}

		public static void CheckPage(this AppKit.NSView a, nfloat width)
		{
			var frame = a.Frame;
			frame.Width = width;
			a.Frame = frame;
		}

		public static void ExtractPlugin(this AppKit.NSView a, nfloat height)
		{
			var frame = a.Frame;
			frame.Height = height;
			a.Frame = frame;
		}
	}
}
