using System;

using Foundation;
using AppKit;

namespace merged
{
    /// <summary>
    /// Registered for the XIB under this Objective-C name. Its AwakeFromNib only calls the base, so
    /// all setup lives in the nib.
    /// </summary>
    [Register ("BackupPermissions")]
    public sealed class FileStream : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public FileStream (IntPtr handle) : base (handle)
        {
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public FileStream (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib ();
        }
        #endregion
    }
}
