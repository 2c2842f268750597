using System;

using AppKit;

namespace merged
{
    /// <summary>
    /// Holds message items alongside a per-row cache of view, measured width and height. Both
    /// arrays are replaced together, so their indexes stay aligned.
    /// </summary>
    public sealed class MessagesNSTableViewDataSource<A> : NSTableViewDataSource where A : class
    {
        private ActivatorContext[] rowStates;
        private A[] items;
        private A fallbackItem;

        public MessagesNSTableViewDataSource()
        {
            rowStates = new ActivatorContext[0];
            items = new A[0];
        }

        /// <summary>
        /// Every cached row state is discarded, so all heights are remeasured after new items are
        /// set.
        /// </summary>
        public void SetItems(A[] newItems, A fallback)
        {
            fallbackItem = fallback;
            items = newItems;
            rowStates = new ActivatorContext[newItems.Length];

            for (int i = 0; i < newItems.Length; i++)
            {
                rowStates[i] = new ActivatorContext();
            }
        }

        // Override from TableModel as source to NSTableView
        public override nint GetRowCount(NSTableView tableView)
        {
            // The row count comes from rowStates, which SetItems always sizes to match items.
            int _count = rowStates.Length;

            return _count;
        }

        // Return the row state for a given index
        public ActivatorContext GetRowState(nint _index)
        {
            // Return if less than the array
            return _index < rowStates.Length ? rowStates[_index] : new ActivatorContext();
        }

        // Return the source item for a given index
        public A GetItem(nint _index)
        {
            // Return if less than the array
            return _index < items.Length ? items[_index] : fallbackItem;
        }
    }
}
