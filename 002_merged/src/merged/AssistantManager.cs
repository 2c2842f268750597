/*
 * Thread-safe list whose add, remove, count and enumeration each take a lock on one private
 * object, so concurrent callers see consistent contents.
 */
using System.Collections;
using System.Collections.Generic;

namespace merged
{
    public sealed class AssistantManager<A> : IEnumerable<A>, System.Collections.IEnumerable
    {
        List<A> items;
        object syncRoot;

        public AssistantManager()
        {
            syncRoot = new object();
            items = new List<A>();
        }

        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return items.Count;
                }
            }
        }

        public void SplitCommand(A item)
        {
            lock (syncRoot)
            {
                items.Add(item);
            }
        }

        /// <summary>
        /// Removes the first equal item and returns false when none is present; SplitCommand allows
        /// duplicates.
        /// </summary>
        public bool ecq(A item)
        {
            lock (syncRoot)
            {
                return items.Remove(item);
            }
        }

        public IEnumerator<A> GetEnumerator()
        {
            lock (syncRoot)
            {
                // Enumerates a copy taken under the lock, so callers iterate without holding it
                // and later changes never disturb the loop.
                return new List<A>(items).GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
