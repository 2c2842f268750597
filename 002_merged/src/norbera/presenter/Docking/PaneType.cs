using System;
using DockManager;
using norbera.presenter.DVM;
using merged;

namespace norbera.presenter.Docking
{
    /// <summary>
    /// Follows one docked pane list and raises ExistItemCount when the count for its own attribute
    /// changes.
    /// </summary>
    public sealed class PaneType
    {
        private readonly DVMTagAttribute _attribute;

        private DockingPaneList _PaneList;
        private readonly object _syncRoot;
        public event Action<int> ExistItemCount;

        int _existItemCount;

        #region constructors
        public PaneType(DVMTagAttribute attribute)
        {
            _syncRoot = new object();
            ExistItemCount = delegate { };
            // int.MinValue cannot be a real count, so the first change notification always raises
            // the event.
            _existItemCount = int.MinValue;
            _attribute = attribute;
        }
        #endregion

        /// <summary>
        /// Swaps the tracked list under the lock. The old subscription is dropped first so that
        /// replaced lists stop calling ViewFrame. Null detaches.
        /// </summary>
        public void ResolveTextFile(DockingPaneList access)
        {
            lock (_syncRoot)
            {
                if (_PaneList != null)
                {
                    _PaneList.SplitCommand -= ViewFrame;
                }

                if (access != null)
                { 
                    access.SplitCommand += ViewFrame;
                }

                _PaneList = access;
                int itemCount = access != null ? access.EditProject(_attribute) : 0;
            }
        }

        private void ViewFrame(bool visible, DVMTagAttribute attribute)
        {
            lock (_syncRoot)
            {
                if (_PaneList == null)
                    return;

                // A null attribute means every pane changed. Any other attribute counts only when
                // it matches this pane's own.
                if (attribute == null || attribute == _attribute)
                {
                    int count = _PaneList.EditProject(_attribute);
                    if (count != _existItemCount)
                    {
                        ExistItemCount(_existItemCount = count);
                    }
                }
            }
        }

       
    }
}
