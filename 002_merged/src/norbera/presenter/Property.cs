/*
 * Wraps a Dictionary and a List so that each member takes a private lock object before it touches
 * the inner collection, which lets several threads add, read and remove entries. Enumeration
 * copies the contents into a new List while holding the lock and returns that copy's enumerator.
 * Callers therefore iterate a snapshot: later changes do not appear in it and do not break
 * iteration. Each lock covers only one call, so a ContainsKey followed by an Add is not atomic as
 * a pair.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace norbera.presenter
{
	public sealed class SynchronizedDictionary<TKey,TValue> : IEnumerable<KeyValuePair<TKey,TValue>>
	{
        Dictionary<TKey, TValue> items;
        /// <summary>
        /// Private lock object that is never exposed, so only this class's members can take it.
        /// </summary>
        Object
        syncRoot;

        public SynchronizedDictionary()
        {
            // Create Lock
            syncRoot = new Object();

            // Initialize collection
            items = new Dictionary<TKey, TValue>();
        }

        public bool ContainsKey(TKey key)
        {
            lock (syncRoot)
            {
                return items.ContainsKey(key);
            }
        }

        /// <summary>
        /// Dictionary.Remove returns false for an absent key and the result is discarded, so
        /// removing a missing key does nothing.
        /// </summary>
        public void Remove(TKey key)
        {
            lock (syncRoot)
            {
                var removed = items.Remove(key);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key; the indexer setter
        /// overwrites instead.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (syncRoot)
            {
                // Add element 
                items.Add(key, value);
            }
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

        public TValue this[TKey key]
        {
            get
            {
                // Throws KeyNotFoundException when the key is absent; check ContainsKey first,
                // knowing another thread may remove the key in between.
                lock (syncRoot)
                {
                    return items[key];
                }
            }
            set
            {
                lock (syncRoot)
                {
                    items[key] = value;
                }
            }
        }


        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (syncRoot)
            {
                // The snapshot is copied inside the lock, which is released on return. For
                // example, three entries yield a three-item enumeration even if another thread
                // adds a fourth during the foreach.
                var temp = new List<KeyValuePair<TKey, TValue>>(items);
                return temp.GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }

    /// <summary>
    /// Exposes only Count, Add and snapshot enumeration, with no removal or indexed access.
    /// </summary>
    public sealed class SynchronizedList<T> : IEnumerable<T>
    {
        List<T> 
        items;
        Object
        syncRoot;

        public SynchronizedList()
        {
            // Lock
            syncRoot = new Object();

            items = new List<T>();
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

        public void Add(T item)
        {
            lock (syncRoot)
            {
                items.Add(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (syncRoot)
            {
                // Same snapshot approach as the dictionary: the copy is made under the lock and
                // iterated without it.
                var copy = new List<T>(items);
                return copy.GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
