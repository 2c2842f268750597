using System.Collections.Generic;
using AppKit;
namespace merged
{
    /// <summary>
    /// Contract over grouped items of type A that is bound to an AppKit table view.
    /// </summary>
    public interface AddinSet<A>
    {
        void ExtractPlugin(IEnumerable<GroupHelper<A>> groups);
        void SelectXmlFile(NSTableView tableView);
    }
}
