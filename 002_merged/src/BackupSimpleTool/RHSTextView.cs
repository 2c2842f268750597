using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;

namespace BackupSimpleTool {
    /// <summary>
    /// Both constructors call Initialize, so shared setup runs whether the view comes from the nib
    /// or from native code.
    /// </summary>
    [Register ("RHSTextView")]
    public sealed class RHSTextView : NSView {
    
        #region Constructors
        
        // Called when created from unmanaged code
        public RHSTextView (IntPtr handle) : base (handle) {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RHSTextView (NSCoder coder) : base (coder) {
            Initialize ();
        }

        #endregion
        
        // Shared initialization code
        void Initialize () {
        }
    }
}
