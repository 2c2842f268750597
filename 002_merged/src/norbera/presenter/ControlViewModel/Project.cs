using System;
using System.Collections.Generic;

namespace norbera.presenter.ControlViewModel
{
    sealed class Project<TKey>
    {
        readonly Dictionary<TKey, object> _SyncRootBag = new Dictionary<TKey, object>();

        /// <summary>
        /// Runs body while holding every lock handed out so far. All locks are entered in
        /// dictionary order and released after body. An exception in body leaves them held.
        /// </summary>
        public void ResolveTextFile(Action body)
        {
            lock (_SyncRootBag)
            {
                foreach (object syncRoot in _SyncRootBag.Values)
                {
                    System.Threading.Monitor.Enter(syncRoot);
                }

                body();

                foreach (object syncRoot in _SyncRootBag.Values)
                {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        /// <summary>
        /// Returns the same lock object for a key every time and creates it on first use.
        /// </summary>
        public object this[TKey key]
        {
            get
            {
                lock (_SyncRootBag)
                {
                    if (_SyncRootBag.ContainsKey(key))
                    {
                        return _SyncRootBag[key];
                    }
                    else
                    {
                        return _SyncRootBag[key] = new object();
                    }
                }
            }
        }
    }
}
