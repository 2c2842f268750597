/*
 * A table delegate for a sectioned list of DomainCollection rows. Header rows cannot be selected,
 * and every row is shown as a text cell with its title. When the selection changes, the subclass
 * is told for each entry row whether it is selected, and then AttachBitmap is raised with the
 * subclass's mapping of the entries it reports as selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    public abstract class TextFileContext<A, T1> : NSTableViewDelegate, PluginAttribute<A>
    {
        protected IEnumerable<DomainCollection<A>> ctv;
        private string cellIdentifier;

        protected TextFileContext(string identifier)
        {
            // An empty handler, so raising AttachBitmap never meets null.
            AttachBitmap = delegate { };
            cellIdentifier = identifier;
        }

        public event EventHandler<EditorList<IList<T1>>> AttachBitmap;

        protected abstract bool ResolveTextFile(DomainCollection<A> item);

        protected abstract void SplitCommand(DomainCollection<A> item, bool selected);

        /// <summary>
        /// ctv must be set through CheckRegistry before the table queries rows, because rows index
        /// into it by position.
        /// </summary>
        public override bool IsGroupRow(NSTableView tableView, nint row)
        {
            return ctv.ElementAt((int)row).IsGroup;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSTextField nSTextField = (NSTextField)tableView.MakeView(cellIdentifier, this);
            if (nSTextField == null)
            {
                nSTextField = new NSTextField
                {
                    Identifier = cellIdentifier,
                    Bordered = false,
                    Selectable = false,
                    Editable = false,
                    BackgroundColor = NSColor.FromRgba(0, 0, 0, 0)
                };
            }
            string text = ctv.ElementAt((int)row).Title;
            // A null or empty title shows as an empty string.
            nSTextField.StringValue = (string.IsNullOrEmpty(text) ? "" : text);
            return nSTextField;
        }

        public void CheckRegistry(IEnumerable<DomainCollection<A>> source)
        {
            ctv = source;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return !ctv.ElementAt((int)row).IsGroup;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            UncheckPlugin((NSTableView)notification.Object);
        }

        public void UncheckPlugin(NSTableView tableView)
        {
            // The NSIndexSet is copied into a HashSet for membership tests. For example, with row
            // 0 a header and rows 1 and 2 entries, selecting row 2 gives SplitCommand(row1, false)
            // and SplitCommand(row2, true), and the header is skipped.
            NSIndexSet selectedRows = tableView.SelectedRows;
            HashSet<int> selectedRows2 = new HashSet<int>(selectedRows.Select((nuint i) => (int)i));
            for (int i = 0; i < (int)tableView.RowCount; i++)
            {
                if (!ctv.ElementAt(i).IsGroup)
                {
                    SplitCommand(ctv.ElementAt(i), selectedRows2.Contains(i));
                }
            }
            // The selection is taken from the subclass's ResolveTextFile answer, not from the
            // table's selected rows, after the loop above has updated it.
            List<DomainCollection<A>> list = (from item in ctv
                                              where !item.IsGroup && IsSelected(item)
                                              select item).ToList();
            if (list.Count() == 0)
            {
                (from item in list
                 where !item.IsGroup
                 select item).ToList().ForEach(delegate (DomainCollection<A> item)
                 {
                     SplitCommand(item, true);
                 });
            }
            // The event argument wraps the subclass's conversion of the selected entries into T1
            // items.
            AttachBitmap(this, new EditorList<IList<T1>>(EditProject(list)));
        }

        protected abstract IList<T1> EditProject(IList<DomainCollection<A>> items);

        /// <summary>
        /// Header rows never count as selected.
        /// </summary>
        private bool IsSelected(DomainCollection<A> item)
        {
            if (!item.IsGroup)
            {
                return ResolveTextFile(item);
            }
            return false;
        }
    }
}
