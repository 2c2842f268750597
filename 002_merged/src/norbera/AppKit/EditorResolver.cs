/*
 * Acts as the delegate for the history table: it builds each cell's view and reports which rows
 * are selected. AttachClient picks a reuse identifier and the cell text by comparing the column
 * identifier with three resource strings. The URL column gets an ActivityProvider that reacts to a
 * link click. SelectionDidChange looks up each selected row index in rootAddress and raises
 * dataList with the Source of each entry.
 */
using System;
using System.Collections.Generic;
using AppKit;
using System.Linq;
using norbera.util;
using CoreGraphics;
using Foundation;
using merged;

namespace norbera.AppKit
{
    /// <summary>
    /// 履歴リストビューのウィンドウのテーブルビューのデリゲートです。
    /// </summary>
    public sealed class EditorResolver: VectorEventArgs<MethodContext>
    {
        /// <summary>
        /// Starts with an empty handler so raising the event with no subscribers does not throw.
        /// </summary>
        public event Action<IList<presenter.DataViewModels.BrowserHistory>> dataList = delegate (IList<presenter.DataViewModels.BrowserHistory> obj) {
                
        };

        public EditorResolver ()
        {
        }

        /// <summary>
        /// 選択された行の履歴を通知します。
        /// </summary>
        /// <param name="notification">Notification.</param>
        public override void SelectionDidChange(Foundation.NSNotification notification)
        {
            // The notification's object is the table whose selection changed; any other object
            // makes the cast throw.
            NSTableView table = (NSTableView)notification.Object;
            var selectedRows = table.SelectedRows;
            var items = new List<presenter.DataViewModels.BrowserHistory> ();
            // Selected row indexes are positions in rootAddress: with rows 0 and 3 selected, items
            // holds the Source of elements 0 and 3 in ascending order.
            for (int i = 0; i < selectedRows.Count(); i++)
            {
                items.Add(rootAddress.ElementAt((int)selectedRows.ElementAt(i)).Source);
            }
            // Raised even when the selection is cleared, with an empty list.
            this.dataList(items);
        }
        /// <summary>
        /// 列内のセルを設定する。
        /// </summary>
        protected override NSView AttachClient(NSTableView tableView, NSTableColumn column, nint row, MethodContext value)
        {
            // A column that matches none of the identifiers keeps the empty id and text and is
            // shown as a plain text cell.
            string text = string.Empty;
            MethodContext data = value;

            string id = string.Empty;
            bool isProgress = false;

            if (column.Identifier.Equals(MemoryDesigner.PublishResource(145989)))
            { // 日時
                id = MemoryDesigner.PublishResource(147835);
                text = data.Time;
            }
            else if (column.Identifier.Equals(MemoryDesigner.PublishResource(147378)))
            { // タイトル
                id = MemoryDesigner.PublishResource(147914);
                text = data.Title;
            }
            else if (column.Identifier.Equals(MemoryDesigner.PublishResource(147993)))
            { // URL
                id = MemoryDesigner.PublishResource(148014);
                text = data.Url;
                isProgress = true;
            }

            // Plain text cells come from UpdateFunction using the reuse id.
            if (isProgress == false)
            { // リンク以外
                NSTextField cellView = UpdateFunction(tableView, id);
                cellView.StringValue = text;
                return cellView;
            }
            else
            { // リンク
                // Reuses a cached view with this id when there is one; otherwise a new
                // ActivityProvider is created.
                ActivityProvider cellView = (ActivityProvider)tableView.MakeView(id, this);
                if (cellView == null)
                {
                    cellView = new ActivityProvider();
                }
                // An empty URL leaves the cell with no link content and no click handler.
                if (string.IsNullOrEmpty(text) == false)
                { // リンクの設定
                    cellView.UncheckEditor(string.Concat(ActivityProvider.UpdateFunction(false, false, true, MemoryDesigner.PublishResource(774)), MemoryDesigner.PublishResource(148077), text, MemoryDesigner.PublishResource(118070)), true, null);
                    cellView.managerAvailable += delegate(string link)
                        {
                            // The click is handled inside a delegate passed to
                            // EditorOptions.ThreadHandler.DisposeOutline.
                            EditorOptions.ThreadHandler.DisposeOutline(delegate
                            {
                                string message;
                                try
                                {
                                    var builder = new UriBuilder(text);
                                    Uri uri = builder.Uri;
                                    message = uri.ToString();
                                }
                                catch (UriFormatException)
                                {
                                    message = text;
                                }

                                ControlDictionary.QuoteBookmark(message);
                            });
                        };
                    // On operating system versions at or above this threshold, the link is kept to
                    // one line and truncated at the tail.
                    if (OptionsLoader.urlInitialized >= new Version(MemoryDesigner.PublishResource(148136)))
                    {
                        cellView.TextContainer.MaximumNumberOfLines = 1;
                        cellView.TextContainer.LineBreakMode = NSLineBreakMode.TruncatingTail;
                    }
                }
                return cellView;
            }
        }
    }

    
}
