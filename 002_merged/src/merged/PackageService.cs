using System;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Written from its callers: the apps view's app table (DiskResolver's appMenu outlet).
    /// </summary>
    [Register("PackageService")]
    public sealed class PackageService : NSTableView
    {
        public PackageService(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PackageService(NSCoder coder) : base(coder)
        {
        }
    }
}
