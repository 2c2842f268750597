using System;

using Foundation;
using AppKit;

namespace merged
{
    /// <summary>
    /// Registered as iCloud2FAChallenge, the name the interface file uses for this window.
    /// </summary>
    [Register("iCloud2FAChallenge")]
    public sealed class AssemblyTable : NSWindow
    {
        public AssemblyTable(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AssemblyTable(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

    }
}
