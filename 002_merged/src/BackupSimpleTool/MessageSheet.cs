using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;

namespace BackupSimpleTool
{
    /// <summary>
    /// The Register name must match the custom class in the nib, or AppKit will not create this
    /// class for the sheet's window.
    /// </summary>
    [Register("MessageSheet")]
    public sealed class MessageSheet : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public MessageSheet (IntPtr handle) : base (handle)
        {
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MessageSheet (NSCoder coder) : base (coder)
        {
        }

        #endregion
        
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }
}
