using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// The nib refers to the Objective-C name registered here, so changing it stops the window from
    /// loading.
    /// </summary>
    [Register("iCloudBackupExists")]
    public sealed class AddinSettings : NSWindow
    {
        public AddinSettings(IntPtr handle) : base(handle)
        {
            
        }

        [Export("initWithCoder:")]
        public AddinSettings(NSCoder coder) : base(coder)
        {
            
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
