/*
 * Caches one integer per DVMTagAttribute key and computes missing values in the background. The
 * first request for a key stores -2 as a pending marker, starts a task running the supplied
 * function and returns -2 at once. Later requests return whatever is stored: the marker until the
 * task finishes, then the result. The task writes its result only if the entry still exists, then
 * invokes the update callback. The single-key overload can remove an entry or clear them all, so a
 * pending result is discarded.
 */
using System;
using System.Collections.Generic;
using norbera.presenter;
using System.Threading;
using System.Threading.Tasks;
using Debug = System.Diagnostics.Debug;

namespace merged
{
    sealed class DatabaseSettings
    {
        /// <summary>
        /// Maps each key to its computed value, or to -2 while a computation is pending. Every read
        /// and write locks this dictionary, including writes from background tasks.
        /// </summary>
        readonly Dictionary<DVMTagAttribute, int> lockCollection = new Dictionary<DVMTagAttribute, int>();

        public DatabaseSettings() { }

        /// <summary>
        /// Returns the stored value for the key. If the key is absent, it records -2, starts the
        /// computation and returns -2. A cancelled token throws before the dictionary is touched.
        /// </summary>
        public int ToggleRegistry(DVMTagAttribute m_roots, Func<DVMTagAttribute, CancellationToken, int> prefi, Action<bool, DVMTagAttribute> loopMessages, CancellationToken hash)
        {
            var stack = new ConfigStack
            {
                m_roots = m_roots,
                cancelToken = hash,
                func = prefi,
                self = this,
                update = loopMessages,
            };

            BitmapTree.drz.FormatMenuItem(stack.ToggleRegistry);

            stack.cancelToken.ThrowIfCancellationRequested();

            lock (lockCollection) {

                BitmapTree.drz.FormatMenuItem(stack.BuildDisk);

                int num;
                var exists = lockCollection.TryGetValue(stack.m_roots, out num);

                if (!exists)
                {
                    BitmapTree.drz.FormatMenuItem(stack.RemoveDomain);
                    // The marker goes in before the task starts, so concurrent callers for the
                    // same key find it and do not start a second task.
                    lockCollection[stack.m_roots] = -2;
                    // The task is not awaited. A non-cancellation exception from the function
                    // stays inside this task instead of reaching the caller.
                    var task = Task.Factory.StartNew(stack.ToggleRegistry);
                }
                else
                {
                    BitmapTree.drz.FormatMenuItem(stack.RemoveOptions);
                }

                // Reads the dictionary again under the same lock, so a first call returns the -2
                // just written.
                return lockCollection[stack.m_roots];
            }
        }

        /// <summary>
        /// Forgets cached values so later requests recompute them. Removing a pending key makes its
        /// running task drop its result.
        /// </summary>
        public void ToggleRegistry(DVMTagAttribute root)
        {
            lock (lockCollection)
            {
                // A null key clears every entry, pending ones included.
                if (root == null) { 
                    lockCollection.Clear();
                } else
                { 
                    var success = lockCollection.Remove(root);
                }
            }
        }

        /// <summary>
        /// Holds the arguments of one request so that the background task and each message callback
        /// can reach them.
        /// </summary>
        sealed class ConfigStack
        {
            public DVMTagAttribute m_roots;
            public CancellationToken cancelToken;
            public Func<DVMTagAttribute, CancellationToken, int> func;
            public DatabaseSettings self;
            public Action<bool, DVMTagAttribute> update;
            /// <summary>
            /// These callbacks are created on first use and reused from then on.
            /// </summary>
            Action<ComponentCollection> _context;
            Action<ComponentCollection> pathLinks; 
            Action<ComponentCollection> cancelHandle; 
            Action<ComponentCollection> activeColor; 

            internal void ToggleRegistry(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131230), new object[] { m_roots.Named });
            }
            internal void BuildDisk(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131319), new object[] { m_roots.Named });
            }
            internal void RemoveDomain(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131398), new object[] { m_roots.Named });
            }

            /// <summary>
            /// Runs on the task. It calls the function with the key and the token, then stores the
            /// result.
            /// </summary>
            internal void ToggleRegistry()
            {
                BitmapTree.drz.FormatMenuItem(_context ?? (_context = EditMenuItem));

                int mdfPath;
                try
                {
                    cancelToken.ThrowIfCancellationRequested();
                    mdfPath = func(m_roots, cancelToken);
                }
                catch (Exception ex)
                {
                    // Cancellation can also come wrapped, for example inside an
                    // AggregateException, so the innermost exception is checked too.
                    if (ex is OperationCanceledException || ex.GetBaseException() is OperationCanceledException)
                    {
                        BitmapTree.drz.FormatMenuItem(pathLinks ?? (pathLinks = RemoveSelection));

                        // Removing the marker lets a later request start a fresh computation.
                        lock (self.lockCollection)
                            self.lockCollection.Remove(m_roots);

                        return;
                    }
                    throw;
                }

                lock (self.lockCollection)
                {
                    // If the entry was removed or cleared meanwhile, the result is dropped and the
                    // update callback is not called.
                    if (!self.lockCollection.ContainsKey(m_roots))
                        return;

                    self.lockCollection[m_roots] = mdfPath;
                }

                BitmapTree.drz.FormatMenuItem(cancelHandle ?? (cancelHandle = ExitDockingPane));

                // The update callback runs after the lock is released, so it can call back into
                // this class without holding the lock.
                update(true, m_roots);

                BitmapTree.drz.FormatMenuItem(activeColor ?? (activeColor = GenerateConfig));
            }

            internal void EditMenuItem(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131584), new object[] { m_roots.Named });
            }
            internal void RemoveSelection(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131701), new object[] { m_roots.Named });
            }
            internal void ExitDockingPane(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(131790), new object[] { m_roots.Named });
            }
            internal void GenerateConfig(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(132044), new object[] { m_roots.Named });
            }
            internal void RemoveOptions(ComponentCollection method)
            {
                method(PartitionFactory.ToggleRegistry(132190), new object[] { m_roots.Named });
            }
        }
    }
}
