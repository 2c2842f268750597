using CoreGraphics;
using System;

namespace merged
{
    /// <summary>
    /// Row-level table hooks: events, height for a given expanded height, and a view for each
    /// column cell.
    /// </summary>
    public interface ServerInfo<A, T1>
    {
        void ResolveTextFile(A index, T1 theEvent);
        nfloat SplitCommand(A row, nfloat expandedHeight);
        bool EditProject { get; }
        nfloat CheckRegistry { get; }
        AppKit.NSView UncheckPlugin(AppKit.NSTableView tableView, AppKit.NSTableColumn tableColumn, Foundation.NSObject item);
    }
    /// <summary>
    /// Adds the array of items over a per-item boolean indexer.
    /// </summary>
    public interface EmulatorSerializer<A> : PartitionEventArgs<A>
    {
        A[] SplitCommand { get; }
    }
    public interface PartitionEventArgs<A>
    {
        bool this[A item] { get; set; }
    }
}
