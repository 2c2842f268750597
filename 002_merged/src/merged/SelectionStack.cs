/*
 * A table data source over a replaceable list of name and detail pairs, where the row count is the
 * list's current count.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;
using norbera.presenter;

namespace merged
{
    [Register("MetadataDetailsDataSource")]
    public sealed class SelectionStack : NSTableViewDataSource
    {
        private readonly List<KeyValuePair<string, ObservableDetailVM>> items = new List<KeyValuePair<string, ObservableDetailVM>>();

        public IReadOnlyList<KeyValuePair<string, ObservableDetailVM>> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// The old contents are cleared first, and Items keeps returning the same list instance, so
        /// readers see the new entries.
        /// </summary>
        public void ResolveTextFile(IEnumerable<KeyValuePair<string, ObservableDetailVM>> entries)
        {
            items.Clear();
            items.AddRange(entries);
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return items.Count;
        }
    }
}
