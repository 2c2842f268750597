/*
 * Combines the loading state of several BookmarkResolver instances and tracks the ConditionStack
 * objects they report. The constructor subscribes to three events on each resolver: BuildDisk
 * triggers a recomputation of IsLoading, RemoveSelection adds a condition and ExitDockingPane
 * removes one. The condition list and IsLoading change only under the sync lock, and
 * ToggleRegistry subscribers are told only when IsLoading actually flips.
 */
using System;
using merged;

namespace ClientService
{
    public sealed class PluginTree
    {
        public bool IsLoading { get; private set; }

        private Action<bool> lockCollection;

        public event Action<bool> ToggleRegistry
        {
            add
            {
                // Subscription is lock-free: the loop retries the compare-exchange until no other
                // thread has replaced the delegate between the read and the swap, so concurrent
                // add or remove calls don't lose handlers.
                Action<bool> current = lockCollection;
                Action<bool> previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked
                        .CompareExchange(
                            ref lockCollection,
                            (Action<bool>)Delegate.Combine(previous, value),
                            previous);
                }
                while (!ReferenceEquals(current, previous));
            }
            remove
            {
                Action<bool> current = lockCollection;
                Action<bool> previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked
                        .CompareExchange(
                            ref lockCollection,
                            (Action<bool>)Delegate.Remove(previous, value),
                            previous);
                }
                while (!ReferenceEquals(current, previous));
            }
        }

        private readonly object sync = new object();

        private readonly BookmarkResolver[] resolvers;

        private System.Collections.Generic.List<ConditionStack> conditions
            = new System.Collections.Generic.List<ConditionStack>();

        public PluginTree(params BookmarkResolver[] a)
        {
            resolvers = a;
            foreach (var i in a)
            {
                i.BuildDisk += (delegate(bool b)
                {
                    UpdateLoading(b);
                });
                i.RemoveSelection += (delegate(ConditionStack c)
                {
                    AddCondition(c);
                });
                i.ExitDockingPane += (delegate(ConditionStack d)
                {
                    RemoveCondition(d);
                });
            }
        }

        /// <summary>
        /// Duplicates are counted, since AddCondition doesn't check whether a condition is already
        /// in the list.
        /// </summary>
        public int get_ToggleRegistry()
        { lock (sync) { return conditions.Count; } }

        /// <summary>
        /// List.Remove drops only the first matching entry, so a condition added twice needs two
        /// removals.
        /// </summary>
        private void RemoveCondition(ConditionStack a)
        { lock (sync) { bool b = conditions.Remove(a); } }
        private void AddCondition(ConditionStack a)
        { lock (sync) { conditions.Add(a); } }
        private void UpdateLoading(bool a)
        {
            lock (sync)
            {
                bool b = false;

                // The flag is true if at least one resolver reports RemoveDomain; with no
                // resolvers it stays false.
                foreach (var i in resolvers)
                    if (i.RemoveDomain)
                        b = true;

                if (b != IsLoading)
                {
                    IsLoading = b;
                    // Handlers run while sync is held; the null check covers the case where nobody
                    // has subscribed.
                    lockCollection?.Invoke(IsLoading);
                }
            }
        }
    }
}
