/*
 * Serves as a table-view delegate whose rows come, by index, from a sequence of GroupHelper items,
 * some of them group headers. ExtractPlugin must supply that sequence before the table asks for
 * rows. Header rows are drawn as group rows and cannot be selected. On each selection change,
 * every non-header row is told through ConnectLine whether it is selected. Items that
 * FormatMenuItem then reports as selected are converted by CheckPage and raised through
 * ReduceGroup.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace merged
{
    public abstract class ProjectEventArgs<A, T1> : NSTableViewDelegate, AddinSet<A>
    {
        /// <summary>
        /// The constructor sets this to an empty handler so that SelectXmlFile can invoke it
        /// without a null check.
        /// </summary>
        private EventHandler<ImageConverter<IList<T1>>> selectionChanged;
        protected IEnumerable<GroupHelper<A>> dlp;
        /// <summary>
        /// Reuse identifier passed to MakeView, taken from the constructor's logTag.
        /// </summary>
        string cellIdentifier;
        protected abstract bool FormatMenuItem(GroupHelper<A> p);
        protected abstract void ConnectLine(GroupHelper<A> p, bool selected);
        protected abstract IList<T1> CheckPage(IList<GroupHelper<A>> selectedList);

        protected ProjectEventArgs(string logTag)
        {
            selectionChanged = (sender, e) => { };
            cellIdentifier = logTag;
        }

        public event EventHandler<ImageConverter<IList<T1>>> ReduceGroup
        {
            add
            {
                EventHandler<ImageConverter<IList<T1>>> initialHandler = this.selectionChanged;
                EventHandler<ImageConverter<IList<T1>>> newHandler, comparedHandler;
                // Compare-and-swap loop: if another thread changed the field between the read and
                // the exchange, it retries, so no concurrent subscription is lost.
                do
                {
                    comparedHandler = initialHandler;
                    newHandler = (EventHandler<ImageConverter<IList<T1>>>)System.Delegate.Combine(comparedHandler, value);
                    initialHandler = Interlocked.CompareExchange(ref this.selectionChanged, newHandler, comparedHandler);
                }
                while (initialHandler != comparedHandler);
            }
            remove
            {
                EventHandler<ImageConverter<IList<T1>>> initialHandler = this.selectionChanged;
                EventHandler<ImageConverter<IList<T1>>> newHandler, comparedHandler;
                do
                {
                    comparedHandler = initialHandler;
                    newHandler = (EventHandler<ImageConverter<IList<T1>>>)System.Delegate.Remove(comparedHandler, value);
                    initialHandler = Interlocked.CompareExchange(ref this.selectionChanged, newHandler, comparedHandler);
                }
                while (initialHandler != comparedHandler);
            }
        }

        /// <summary>
        /// Row must be within dlp's count, or ElementAt throws.
        /// </summary>
        public override bool IsGroupRow(NSTableView tableView, nint row)
                    => dlp.ElementAt((int)row).IsGroup;

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // MakeView returns a recycled view with this identifier or null; only then is a
            // borderless, read-only, transparent field created and tagged for later reuse.
            var cell = (NSTextField)tableView.MakeView(cellIdentifier, this);
            if (cell == null)
            {
                cell = new NSTextField();
                cell.Identifier = cellIdentifier;
                cell.Bordered = false;
                cell.Selectable = false;
                cell.Editable = false;
                cell.BackgroundColor = NSColor.FromRgba(0, 0, 0, 0);
            }
            // Color and text are set on every call, so recycled cells show the current row.
            cell.TextColor = NSColor.ControlText;
            var text = dlp.ElementAt((int)row).Title;
            // A null title shows as empty text.
            cell.StringValue = string.IsNullOrEmpty(text) ? "" : text;

            return cell;
        }

        public void ExtractPlugin(IEnumerable<GroupHelper<A>> refColoutMins)
        {
            dlp = refColoutMins;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row)
          => !dlp.ElementAt((int)row).IsGroup;

        public override void SelectionDidChange(NSNotification notification)
        {
            SelectXmlFile((NSTableView)notification.Object);
        }

        public void SelectXmlFile(NSTableView signItem)
        {
            var selectedRows = signItem.SelectedRows;
            // Selected indices in a set for constant-time lookup below.
            var set = new HashSet<int>(selectedRows.Select(index => (int)index));
            // With row 0 a header and only row 2 selected, this calls ConnectLine(item1, false)
            // then ConnectLine(item2, true).
            for (nint i = 0; i < signItem.RowCount; i++)
            {
                if (!dlp.ElementAt((int)i).IsGroup)
                    ConnectLine(dlp.ElementAt((int)i), set.Contains((int)i));
            }

            // Selection is read back through FormatMenuItem, not from SelectedRows.
            var selectedList = dlp.Where(IsSelectedItem).ToList();
            if (selectedList.Count() == 0)
            {
                selectedList.Where(m => !m.IsGroup).ToList().ForEach(m => ConnectLine(m, true));
            }
            // Subscribers receive this delegate as sender and CheckPage's result wrapped in
            // ImageConverter.
            selectionChanged(this, new ImageConverter<IList<T1>>(CheckPage(selectedList)));
        }

        /// <summary>
        /// Header items never count as selected.
        /// </summary>
        private bool IsSelectedItem(GroupHelper<A> group)
        {
            if (!group.IsGroup)
                return FormatMenuItem(group);
            else
                return false;
        }
    }
}
