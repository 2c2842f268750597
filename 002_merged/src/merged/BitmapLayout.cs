using System;
using System.Collections.Generic;
using AppKit;

namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's welcome screen. StreamScope hands it its five
    /// slots (picture, title, detail) and the privacy note; a slot's detail link runs the slot's
    /// action.
    /// </summary>
    public sealed class BitmapLayout : MenuItemCollection
    {
        List<(NSImageView, NSTextField, DockingPaneLayout)> slots;
        DockingPaneLayout privacy;

        public void DeleteBitmap(List<(NSImageView, NSTextField, DockingPaneLayout)> slots, DockingPaneLayout privacy)
        {
            this.slots = slots;
            this.privacy = privacy;
        }

        public void DisposeOutline(PackageToken item, int slot)
        {
            var (image, title, detail) = slots[slot];
            title.StringValue = item.urlInitialized;
            image.Image = BackupSimpleTool.NativeToolbox.IncreaseFile(item.userDataHandle, image.Frame.Size);
            detail.DeleteBitmap();
            detail.AddDomain(item.childOutput);
            detail.userDataHandle += url => item.idHandle();
        }

        public void QuoteBookmark(Action privacyClicked)
        {
            privacy.DeleteBitmap();
            privacy.userDataHandle += url => privacyClicked();
        }
    }
}
