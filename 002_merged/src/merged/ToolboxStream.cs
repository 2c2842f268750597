using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using ObjCRuntime;
using Foundation;

namespace merged
{
    [Register("BackupDetailsItem")]
    public sealed class ToolboxStream : NSView
    {
        /// <summary>
        /// Used when the native side creates the view.
        /// </summary>
        public ToolboxStream(IntPtr handle) : base(handle)
        {
            OnInitialized();
        }

        /// <summary>
        /// Used when the view loads from a nib; both paths share OnInitialized.
        /// </summary>
        [Export("initWithCoder:")]
        public ToolboxStream(NSCoder coder) : base(coder)
        {
            OnInitialized();
        }
        private void OnInitialized()
        {
        }
    }
}
