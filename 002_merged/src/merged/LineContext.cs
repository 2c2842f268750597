/*
 * A window subclass registered under an Objective-C name for nib loading. Its two constructors and
 * AwakeFromNib do nothing beyond forwarding to NSWindow.
 */
namespace merged
{
	using System;
	using System.Runtime.CompilerServices;
	using Foundation;
	using AppKit;

	[Register("SDKUpdateView")]
    public sealed class LineContext : NSWindow
    {
        public LineContext(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public LineContext(NSCoder coder)
            : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
