// Stand-in for AppKit.NSScrollView: the constructors that 003_EVDANOR's scroll view uses.
using System;
using Foundation;

namespace AppKit
{
	public partial class NSScrollView : NSView
	{
		protected NSScrollView (NSObjectFlag t) : base (t) { }
		protected internal NSScrollView (IntPtr handle) : base (handle) { }
	}
}
