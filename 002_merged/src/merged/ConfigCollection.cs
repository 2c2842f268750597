/*
 * Acts as the table's delegate for a list of preview actions: each row's item is fetched by index
 * from the table's data source, drawn into an IconInfo cell, and only rows that carry an action
 * can be selected. Selecting such a row runs its action, and clearing the selection raises
 * urlInitialized. The owner sets IgnoreSelection while it restores a selection in code, so that no
 * action fires then.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
    sealed class ConfigCollection : NSTableViewDelegate
    {
        bool userDataHandle;

        public event Action urlInitialized = () => { };

        /// <summary>
        /// While this is true, SelectionDidChange does nothing; only the setter is public.
        /// </summary>
        public bool IgnoreSelection
        {
            private get
            {
                return userDataHandle;
            }

            set
            {
                userDataHandle = value;
            }
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            ProcessEventArgs eventArgs = (tableView.DataSource as PreviewActionDataSourceAttribute).DisposeOutline(row);
            NSView nSView = tableView.MakeView(tableColumn.Identifier, Self);
            if (eventArgs != null)
            {
                (nSView as IconInfo).UncheckEditor(eventArgs);
            }

            return nSView;
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            return 28f;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            ProcessEventArgs eventArgs = (tableView.DataSource as PreviewActionDataSourceAttribute).DisposeOutline(row);
            // Rows past the end of the list, or rows whose action is null, cannot be selected.
            return eventArgs != null && eventArgs.userDataHandle != null;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            if (!IgnoreSelection)
            {
                NSTableView nSTableView = notification.Object as NSTableView;
                // SelectedRow is -1 when no row is selected.
                if (nSTableView.SelectedRow < 0)
                {
                    urlInitialized();
                    return;
                }

                ProcessEventArgs eventArgs = (nSTableView.DataSource as PreviewActionDataSourceAttribute).DisposeOutline(nSTableView.SelectedRow);
                if (eventArgs != null)
                {
                    eventArgs.userDataHandle();
                }
            }
        }
    }
}
