// Stand-in for AppKit.NSScreen: the screens attached; here one screen of the stand-in's own size.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSScreen", true)]
	public partial class NSScreen : NSObject
	{
		protected internal NSScreen (IntPtr handle) : base (handle) { }
		NSScreen (CGRect frame) { Frame = frame; }

		public static NSScreen MainScreen { get; } = new NSScreen (new CGRect (0, 0, 1440, 900));
		public static NSScreen [] Screens => new [] { MainScreen };

		public virtual CGRect Frame { get; }
		public virtual nfloat BackingScaleFactor => 1;
	}
}
