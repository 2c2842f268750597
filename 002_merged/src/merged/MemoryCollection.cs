using System;

using AppKit;
using CoreGraphics;

namespace merged
{
    /// <summary>
    /// The content of one preview tile (MemoryQueue): a borderless button that shows a
    /// ConnectionLoader's picture, with its details as the tool tip; a click calls back the
    /// handler given with the item.
    /// </summary>
    public sealed class MemoryCollection
    {
        readonly NSButton button = new NSButton (new CGRect (0, 0, 100, 100));

        Action clicked;

        MemoryDictionary loading;

        public MemoryCollection ()
        {
            button.Bordered = false;
            button.Title = string.Empty;
            button.ImagePosition = NSCellImagePosition.ImageOnly;
            button.Activated += delegate { clicked?.Invoke (); };
        }

        public NSView get_TestBuilder ()
        {
            return button;
        }

        /// <summary>
        /// Shows the item's default picture at once, then the loaded one. A reused tile first
        /// drops the load of the item it showed before, so a late picture never lands on it.
        /// </summary>
        public void FreeBitmap (ConnectionLoader item, Action click)
        {
            loading?.DeleteBitmap ();
            clicked = click;
            button.ToolTip = item.TestBuilder;
            button.Image = item.idHandle == null ? null : new NSImage (item.idHandle, CGSize.Empty);
            // Once dropped (DeleteBitmap), the load calls back no more.
            loading = item.FreeDevice (image => button.InvokeOnMainThread (delegate {
                button.Image = new NSImage (image, CGSize.Empty);
            }), 100, 2);
        }
    }
}
