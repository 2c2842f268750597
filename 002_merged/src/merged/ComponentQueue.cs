using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections;

namespace merged
{
    /// <summary>
    /// Thread-safe linked list queue: TryAdd appends at the tail, TryTake removes from the head.
    /// </summary>
    public sealed class ComponentQueue<A> : IProducerConsumerCollection<A>
    {
        /// <summary>
        /// Private lock object, also exposed as SyncRoot, guarding every access to items.
        /// </summary>
        private object nextLine;
        private readonly LinkedList<A> items;
        public ComponentQueue()
        :
        base()
        {
            this.nextLine = new object();
            this.items = new LinkedList<A>();
        }
        /// <summary>
        /// Count is read without the lock, so it can be stale under concurrent changes.
        /// </summary>
        public int Count { get { return this.items.Count; } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this.nextLine; } }
        public void CopyTo(System.Array array, int index)
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                ((System.Collections.ICollection)this.items).CopyTo(array, index);
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        public void CopyTo(A[] array, int index)
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                this.items.CopyTo(array, index);
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        /// <summary>
        /// The lock is released on return, so enumeration itself runs unsynchronized and throws if
        /// the list changes meanwhile.
        /// </summary>
        public IEnumerator<A> GetEnumerator()
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                return ((IEnumerator<A>)(this.items.GetEnumerator()));
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        /// <summary>
        /// Snapshot copy taken under the lock; safe to iterate while others add or take.
        /// </summary>
        public A[] ToArray()
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                return System.Linq.Enumerable.ToArray<A>(this.items);
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        /// <summary>
        /// Never rejects an item, so it always returns true; duplicates are kept.
        /// </summary>
        public bool TryAdd(A item)
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                this.items.AddLast(item);
                return true;
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        /// <summary>
        /// On an empty list, returns false and yields default(A).
        /// </summary>
        public bool TryTake(out A item)
        {
            lock (this.nextLine)
            {
                if ((this.items.Count > 0))
                {
                    item = this.items.First.Value;
                    this.items.RemoveFirst();
                    return true;
                }
                item = default(A);
                return false;
            }
        }
        /// <summary>
        /// Pushes to the head, so this item is the next one TryTake returns.
        /// </summary>
        public void SplitCommand(A item)
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                this.items.AddFirst(item);
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        /// <summary>
        /// Removes only the first occurrence of an equal item; returns false when none is found.
        /// </summary>
        public bool emd(A item)
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                return this.items.Remove(item);
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            bool lockTaken;
            object syncObject;
            syncObject = this.nextLine;
            lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncObject, ref lockTaken);
                return ((System.Collections.IEnumerator)(this.items.GetEnumerator()));
            }
            finally
            {
                if ((lockTaken != false))
                    System.Threading.Monitor.Exit(syncObject);
            }
        }
    }
}
