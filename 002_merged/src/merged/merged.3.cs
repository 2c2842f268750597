/*
 * Serves as an outline view delegate: each row view is bound to its node item, the owning outline
 * view and that view's enabled state, and any selection change triggers BuildDisk(null).
 */
using System;
using AppKit;
using Foundation;

namespace merged;

[Register("FileTreeDataDelegate")]
sealed class ImageQueue :NSOutlineViewDelegate
{
    public ImageQueue()
    {
        
    }
    
    public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
    {
        // The made view must be a StubStream, or this cast throws.
        var view = (hitagux.Mac.StubStream)outlineView.MakeView (PartitionFactory.ToggleRegistry(145642), outlineView);
        var node = (OutlineContext)item;
        // Fails with InvalidCastException unless the outline view is a BookmarkDictionary.
        var cv = (BookmarkDictionary)outlineView;

        view.LoadActivity = node;
        view.Tree = cv;
        view.UncheckQueue = outlineView.Enabled;
        
        return view;
    }

    public override void SelectionDidChange (NSNotification notification)
    {
        var outlineView = (BookmarkDictionary)notification.Object;
       
        outlineView.BuildDisk(null);
    }
}
