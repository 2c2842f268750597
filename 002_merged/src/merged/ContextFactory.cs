using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Registered under this name so the window loaded from the interface file is created as this
    /// type.
    /// </summary>
    [Register ("iCloudLogin")]
    public sealed class ContextFactory : NSWindow
    {
        public ContextFactory (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public ContextFactory (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib(){
            base.AwakeFromNib ();
        }
    }
}
