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

	[Register("SDKPathRename")]
    public sealed class DeviceInfo : NSWindow
    {
        public DeviceInfo(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DeviceInfo(NSCoder coder)
            : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
