using System;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using Foundation;

internal sealed class ResourceInvoker<A> : NSTableViewDataSource
{
    public Dictionary<string, Comparison<A>> variableHandle = new Dictionary<string, Comparison<A>>();

    public List<A> dcx = new List<A>();

    public override nint GetRowCount(NSTableView tableView)
    {
        return dcx.Count;
    }

    public override void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
    {
        // Only the first descriptor counts; an empty descriptor list throws here.
        NSSortDescriptor descriptor = tableView.SortDescriptors[0];
        // The sign multiplies the comparer's result, so each comparer must already order rows the
        // way the code treats as ascending. A column key absent from variableHandle throws.
        dcx.Sort((A a, A b) => (descriptor.Ascending ? 1 : (-1)) * this.variableHandle[descriptor.Key](a, b));
        // Rows are read by index, so the table must reload after the list is reordered.
        tableView.ReloadData();
    }
}
