using AppKit;
using System;
using Foundation;
using CoreGraphics;

namespace merged
{
    // Handles view recycling
    public class MessagesNSTableViewDelegate<A, T1> : NSTableViewDelegate where A : NSView where T1 : class
    {
        /// <summary>
        /// Keeps per-row heights cached against the content width and measures only visible rows,
        /// so long conversations don't lay out every message.
        /// </summary>
        private readonly ProjectEditor<A, T1> cellProvider;
        private readonly MessagesNSTableViewDataSource<T1> modelSource;
        private readonly NSTableView tableView;
        public MessagesNSTableViewDelegate(NSTableView _tableView, ProjectEditor<A, T1> _cellProvider, MessagesNSTableViewDataSource<T1> _modelSource)
        {
            cellProvider = _cellProvider;
            modelSource = _modelSource;
            tableView = _tableView;

            // Register notifications on content view for scrolling and sizing, dynamically updating views
            if (_tableView.EnclosingScrollView is CommandToken)
            {
                (_tableView.EnclosingScrollView as CommandToken).CloseDisk += HandleContentChanged;
            }
            else
            {
                // Obtain notifications when the bounds change
                _tableView.EnclosingScrollView.ContentView.PostsFrameChangedNotifications = true;
                var cvFrame = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, UpdateVisibleRowHeights, _tableView.EnclosingScrollView.ContentView);

                // Obtain notifications when the content is scrolled
                _tableView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
                var cvBounds = NSNotificationCenter.DefaultCenter.AddObserver(NSView.BoundsChangedNotification, UpdateVisibleRowHeights, _tableView.EnclosingScrollView.ContentView);
            }
        }

        /// <summary>
        /// Remeasures a window around the viewport: starting one screen above it, for up to three
        /// screens of height, so nearby rows are correct before they scroll in.
        /// </summary>
        private void UpdateVisibleRowHeights(Foundation.NSNotification notification)
        {
            // The start is clamped at 0 near the top of the list.
            nfloat startY = (nfloat)Math.Max(0, tableView.EnclosingScrollView.ContentView.Bounds.Top - tableView.EnclosingScrollView.ContentView.Bounds.Height);
            nfloat maxHeight = tableView.EnclosingScrollView.ContentView.Bounds.Height * 3;

            var indexes = new NSMutableIndexSet();
            nint row = tableView.RowsInRect(new CGRect(0, startY, 1, 1)).Location;
            nint rowCount = modelSource.GetRowCount(tableView);

            nfloat totalHeight = 0;
            while (totalHeight < maxHeight && row < rowCount)
            {
                indexes.Add((nuint)row);
                totalHeight += MeasureRow(tableView, row);
                row++;
            }

            // Without this call the table keeps its old heights even though the cache has changed.
            tableView.NoteHeightOfRowsWithIndexesChanged(indexes);
        }

        // Whether the specified row currently has a row view
        private bool IsRowVisible(nint row)
        {
            var lookup = new RowLookup();
            lookup.row = row;
            lookup.found = false;

            // Checks the rows that currently have row views, so GetRowHeight can skip
            // materializing rows that are off screen.
            tableView.EnumerateAvailableRowViews((rowView, rowIndex) =>
            {
                if (lookup.row == rowIndex)
                {
                    lookup.found = true;
                }
            });

            return lookup.found;
        }

        private sealed class RowLookup
        {
            internal nint row;
            internal bool found;
        }

        nfloat lastRowContentWidth
        {
            get { return tableView.EnclosingScrollView.ContentView.Frame.Width; }
        }

        public override NSTableRowView CoreGetRowView(NSTableView _tableView, nint _row)
        {
            // When BatchBuildBookmark is false, row views with animations turned off are used
            // instead.
            if (cellProvider.BatchBuildBookmark)
                return new NSTableRowView();

            return new NonAnimatedRowView();
        }

        // Delegate this responsibility to the model data provider
        public override NSView GetViewForItem(NSTableView _tableView, NSTableColumn _tableColumn, nint _row)
        {
            // Obtain the view type from the provider
            var svType = cellProvider.DisposeDevice(_tableView, _tableColumn, this.Self);
            // Obtain the view model from the provider
            ActivatorContext _item = modelSource.GetRowState(_row);

            // see if the view type has changed for this row, dump the cached view if so
            if (_item.keywordsID != svType)
            {
                // NaN marks the cached height as invalid, so GetRowHeight falls back to the
                // default and remeasures.
                _item.uo = nfloat.NaN;
            }

            // update the item
            _item.keywordsID = svType;
            cellProvider.CloseDisk(svType as A, modelSource.GetItem(_row));
            // compute the height as a one-time step
            nfloat _height = cellProvider.CheckFile(svType as A, lastRowContentWidth);

            return svType;
        }

        // Read view heights lazy first time and ~continuously on resize
        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            // read the cached item, using the default height when none is cached
            ActivatorContext _item = modelSource.GetRowState(row);
            // A cached height is used only when uo is not NaN; otherwise the provider's default of
            // 48 is used.
            nfloat _height = !nfloat.IsNaN(_item.uo) ? _item.idMap : cellProvider.PublishDockingPane;

            // If widths changed, or cache is empty, reload row heights
            if (_item.uo != lastRowContentWidth)
            {
                // Only materialize data AND recalculate cell size for visible rows
                if (IsRowVisible(row))
                {
                    if (_item.keywordsID == null)
                    {
                        _item.keywordsID = cellProvider.DisposeDevice(tableView, tableView.TableColumns()[0], this.Self);
                        cellProvider.CloseDisk(_item.keywordsID as A, modelSource.GetItem(row));
                    }

                    _item.uo = lastRowContentWidth;
                    _height = _item.idMap = cellProvider.CheckFile(_item.keywordsID as A, _item.uo);
                }
            }

            return _height;
        }

        /// <summary>
        /// Always binds if needed and measures, then updates both the width and height caches,
        /// whether or not the row is visible.
        /// </summary>
        public nfloat MeasureRow(NSTableView _tableView, nint row)
        {
            ActivatorContext rowState = modelSource.GetRowState(row);
            if (rowState.keywordsID == null)
            {
                rowState.keywordsID = cellProvider.DisposeDevice(_tableView, _tableView.TableColumns()[0], this.Self);
                cellProvider.CloseDisk(rowState.keywordsID as A, modelSource.GetItem(row));
            }
            rowState.uo = lastRowContentWidth;
            return rowState.idMap = cellProvider.CheckFile(rowState.keywordsID as A, rowState.uo);
        }

        /// <summary>
        /// Measures up to ten viewport heights from the end before reloading, so the scroll target
        /// is computed from real heights rather than the 48 default.
        /// </summary>
        public void ReloadAndScrollToEnd()
        {
            nint _last = modelSource.GetRowCount(tableView) - 1;
            nfloat height = 0;

            nint _currRow = _last;

            while (height < tableView.EnclosingScrollView.Frame.Height * 10 && _currRow >= 0)
            {
                height += MeasureRow(tableView, _currRow--);
            }

            tableView.ReloadData();

            // Scroll to the last row
            tableView.ScrollRowToVisible(_last);

            // A second reload after scrolling picks up heights for rows that only became visible
            // after the scroll.
            tableView.ReloadData();
        }

        private void HandleContentChanged()
        {
            UpdateVisibleRowHeights(null);
        }

        private sealed class NonAnimatedRowView : NSTableRowView
        {
            public override NSObject AnimationFor(NSString key)
            {
                return null;
            }
        }
    }
}
