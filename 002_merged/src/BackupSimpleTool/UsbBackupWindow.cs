using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;

namespace BackupSimpleTool
{
    /// <summary>
    /// The Register name must match the custom class in the nib, or AppKit will not use this class
    /// for the progress window.
    /// </summary>
    [Register ("UsbBackupWindow")]
    public sealed class UsbBackupWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public UsbBackupWindow (IntPtr handle) : base (handle)
        {
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public UsbBackupWindow (NSCoder coder) : base (coder)
        {
        }

        #endregion

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }
}
