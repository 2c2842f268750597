using System;
using Foundation;
using AppKit;
using merged;

namespace AudioConverterApp
{
    /// <summary>
    /// The big image previewer's view: TreeNodeLoader hands it the items to show, and it keeps
    /// them and asks to be drawn again.
    /// </summary>
    public sealed class DockingPaneInvoker : NSView
    {
        public DockingPaneInvoker(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DockingPaneInvoker(NSCoder coder)
            : base(coder)
        {
        }

        public ConnectionLoader[] Items { get; private set; }

        public void ToggleRegistry(ConnectionLoader[] items)
        {
            Items = items;
            NeedsDisplay = true;
        }
    }
}
