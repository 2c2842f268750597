// Stand-in for AppKit.NSClipView: the constructors that 003_EVDANOR's clip view uses.
using System;
using Foundation;

namespace AppKit
{
	public partial class NSClipView : NSView
	{
		protected NSClipView (NSObjectFlag t) : base (t) { }
		protected internal NSClipView (IntPtr handle) : base (handle) { }
	}
}
