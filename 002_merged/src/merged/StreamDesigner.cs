using System;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Written from its callers: the preview tab's view (PackageEditor.outputEnabled), which the
    /// main window shows in its right-hand panel.
    /// </summary>
    [Register("PreviewTab")]
    public sealed class StreamDesigner : NSView
    {
        public StreamDesigner(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public StreamDesigner(NSCoder coder) : base(coder)
        {
        }
    }
}
