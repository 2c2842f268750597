using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class BitmapQueue
    {
        private readonly VectorService _commandController;
        private readonly ProcessEditor _masterModel = new ProcessEditor();

        bool filterSelectedItemsOnly = false;
        public BitmapQueue(VectorService commandController)
        {
            this._commandController = commandController;
            // The model is registered with the controller once, when the queue is created.
            commandController.QuoteVector(_masterModel);
        }

        /// <summary>
        /// New items reset any explicit selection. Selection then follows the current view, and the
        /// controller is told whether any items exist.
        /// </summary>
        public void QuoteBookmark(IList<BrowserHistory> items)
        {
            _masterModel.JoinSelection(items.ToArray());

            DeleteBitmap(new BrowserHistory[] { });

            _commandController.PublishEmulator(items.Any());
        }

        /// <summary>
        /// A non-empty list switches to explicit mode, where exactly those items are selected. An
        /// empty list selects every item whose Source appears in CloneToolbox. Items are matched by
        /// BrowserHistory equality.
        /// </summary>
        public void DeleteBitmap(IEnumerable<BrowserHistory> items)
        {
            this.filterSelectedItemsOnly = items.Any();

            var newToggle = this.filterSelectedItemsOnly ? new HashSet<BrowserHistory>(items) : new HashSet<BrowserHistory>(_masterModel.CloneToolbox.Select(x => x.Source));

            foreach (var item in _masterModel.UpdateFunction)
            {
                item.selected = newToggle.Contains(item);
            }
        }

        /// <summary>
        /// A filter is applied only when it is given. An empty string or a null date leaves that
        /// filter out.
        /// </summary>
        public void AddDomain(string filterString, DateTime? filterDate)
        {
            _masterModel.SelectFile();

            if (!string.IsNullOrEmpty(filterString))
            {
                _masterModel.CloseConfig(filterString);
            }

            if (filterDate != null)
            {
                _masterModel.SearchToolbar(filterDate.Value);
            }

            // In explicit mode the selection made by the user is kept. Otherwise it is rebuilt
            // from the filtered view.
            if (!filterSelectedItemsOnly)
            {
                DeleteBitmap(new BrowserHistory[] { });
            }
        }
    }
}
