/*
 * Supplies cell views for an outline view and reacts to its selection changes, and defines an
 * NSView subclass whose handle and coder constructors both run the same setup method.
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
        // Each cast throws InvalidCastException unless the made view is a ServerService, the item
        // an Activity and the outline view a PackageCollection.
        var view = (ServerService)outlineView.MakeView (PartitionFactory.ToggleRegistry(145642), outlineView);
        var node = (Activity)item;
        var cv = (PackageCollection)outlineView;

        view.set_ToggleRegistry (node);
        view.Tree = cv;
        // Passes the outline view's enabled state to the cell after the node and tree are set.
        view.set_ToggleRegistry (outlineView.Enabled);
        
        return view;
    }

    public override void SelectionDidChange (NSNotification notification)
    {
        var outlineView = (PackageCollection)notification.Object;
       
        // Every selection change calls BuildDisk on the sending outline view.
        outlineView.BuildDisk(null);
    }
}

[Register ("LoadingScreen")]
public sealed class QueueTree : NSView
{
   public QueueTree(IntPtr a) : base (a)
    {
       ToggleRegistry ();
    }

    [Export ("initWithCoder:")]
    public QueueTree (NSCoder a) : base (a)
    {
       ToggleRegistry ();
    }

    void ToggleRegistry()
    {
       
    }
}
