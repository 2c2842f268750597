// Stand-in for AppKit.NSView: the members that 003_EVDANOR and its native stand-in use (the base of
// its cells and views, the frame the layouts set).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSView : NSResponder
	{
		protected NSView (NSObjectFlag t) : base (t) { }
		protected internal NSView (IntPtr handle) : base (handle) { }

		public virtual CGRect Frame { get; set; }
	}
}
