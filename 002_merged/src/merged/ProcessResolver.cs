/*
 * Thread-safe list of A where every read and write takes one private lock. Enumeration walks a
 * copy taken under that lock, so adds or removes during a foreach do not affect it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace merged
{
    public sealed class ProcessResolver<A> : IEnumerable<A>, IEnumerable
    {
        private List<A> items;

        private object syncRoot;

        public ProcessResolver()
        {
            syncRoot = new object();
            items = new List<A>();
        }

        [SpecialName]
        public int get_BuildDisk()
        {
            lock (syncRoot)
            {
                return items.Count;
            }
        }

        public void BuildDisk(A item)
        {
            lock (syncRoot)
            {
                items.Add(item);
            }
        }

        /// <summary>
        /// Removes the first equal item; returns false when none is present.
        /// </summary>
        public bool fhb(A item)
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
                return new List<A>(items).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
