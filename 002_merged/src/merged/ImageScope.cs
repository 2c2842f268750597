using System;

using Foundation;
using AppKit;

namespace merged
{
    /// <summary>
    /// Registered as iCloudBackupExists. The controller casts its Window to this type.
    /// </summary>
    [Register("iCloudBackupExists")]
    public sealed class ImageScope : NSWindow
    {
        public ImageScope(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageScope(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
