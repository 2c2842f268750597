/*
 * Generic over two types. It has a call taking both, an nfloat result computed from an A and an
 * nfloat, two read-only values, and a method that returns an NSView for a table view, a column and
 * an item.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
    public interface Function<A, T1>
    {
        void ToggleRegistry(A p0, T1 p1);
        nfloat BuildDisk(A p0, nfloat p1);
        bool RemoveDomain { get; }
        nfloat EditMenuItem { get; }
        NSView RemoveSelection (NSTableView p0, NSTableColumn p1, NSObject p2);
    }
}
