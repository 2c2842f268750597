// Stand-in for AppKit.NSApplicationDelegate, the application delegate's base: the stand-in's run loop
// sends it applicationDidFinishLaunching: when NSApplication.Run starts; the rest it is never asked.
using System;
using Foundation;

namespace AppKit
{
	[Register ("NSApplicationDelegate", true)]
	[Model]
	public partial class NSApplicationDelegate : NSObject
	{
		public NSApplicationDelegate () { }
		protected NSApplicationDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSApplicationDelegate (IntPtr handle) : base (handle) { }

		[Export ("applicationDidFinishLaunching:")]
		public virtual void DidFinishLaunching (NSNotification notification) { }
	}
}
