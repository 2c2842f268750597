using AppKit;
using Foundation;
using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Supplies items and attaches to an NSTableView.
    /// </summary>
    public interface PluginAttribute<A>
    {
        void CheckRegistry(System.Collections.Generic.IEnumerable<DomainCollection<A>> items);
        void UncheckPlugin(AppKit.NSTableView tableView);
    }
}
