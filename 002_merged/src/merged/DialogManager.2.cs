using System;
using AppKit;
using Foundation;
namespace merged
{
    /// <summary>
    /// Table-view cell helper: binds an item to a view and measures it.
    /// </summary>
    public interface DialogManager<A, T1>
    {
        void FormatMenuItem(A item, T1 view);
        /// <summary>
        /// Computes a height-like nfloat for item at the given width, for variable row sizing.
        /// </summary>
        nfloat ConnectLine(A item, nfloat width);
        bool CheckPage { get; }
        nfloat ExtractPlugin { get; }
        /// <summary>
        /// Same signature as the NSTableView delegate's GetViewForItem, returning the cell view.
        /// </summary>
        NSView SelectXmlFile(NSTableView tableView, NSTableColumn tableColumn, NSObject item);
    }
}
