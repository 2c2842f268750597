/*
 * A thread-safe collection over a LinkedList that implements IProducerConsumerCollection<A>, so it
 * can back a BlockingCollection<A>. Every member that reads or changes the list, except Count,
 * takes the single lockCollection monitor. SyncRoot hands out that same object, so a caller can
 * hold it across several calls. TryAdd appends at the tail and TryTake removes from the head,
 * giving first-in, first-out order; BuildDisk inserts at the head and fsw removes one chosen item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace merged
{
    internal sealed class AspectType<A> : IProducerConsumerCollection<A>
    {
        /// <summary>
        /// The monitor shared by all locking members. TryTake's lock statement and the
        /// Monitor.Enter calls elsewhere use this same object, so they exclude each other.
        /// </summary>
        object lockCollection = new object();
        readonly LinkedList<A> items = new LinkedList<A>();

        /// <summary>
        /// Read without the lock, so the value can already be out of date once another thread adds
        /// or takes.
        /// </summary>
        public int Count => items.Count;

        public bool IsSynchronized => true;

        public object SyncRoot => lockCollection;

        public void CopyTo(Array array, int index)
        {
            var lockTaken = false;
            try
            {
                // The ref flag becomes true only once the monitor is held, so the finally block
                // exits only a lock that was actually taken.
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                {
                    ((System.Collections.ICollection)items).CopyTo(array, index);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        public void CopyTo(A[] array, int index)
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                { items.CopyTo(array, index); }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        /// <summary>
        /// Only the creation of the enumerator is locked, and the walk itself runs after the
        /// monitor is released. Holding SyncRoot across the loop keeps other threads' adds and
        /// takes out until it ends.
        /// </summary>
        public IEnumerator<A> GetEnumerator()
        {

            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                { return items.GetEnumerator(); }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        /// <summary>
        /// A snapshot copied under the lock, head first, so later changes to the list do not reach
        /// the returned array.
        /// </summary>
        public A[] ToArray()
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                { return items.ToArray(); }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        /// <summary>
        /// Never refuses an item, so it always returns true.
        /// </summary>
        public bool TryAdd(A item)
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                {
                    var node = items.AddLast(item);
                    return true;
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        /// <summary>
        /// Example: TryAdd(1), TryAdd(2) and then BuildDisk(0) leave the list as 0, 1, 2.
        /// Successive calls then yield 0, 1 and 2, and the next call returns false with item set to
        /// default(A).
        /// </summary>
        public bool TryTake(out A item)
        {
            lock (lockCollection)
            {
                var count = items.Count;
                if (items.Count > 0)
                {
                    item = items.First.Value;
                    items.RemoveFirst();
                    return true;
                }

                item = default(A);
                return false;
            }
        }

        /// <summary>
        /// Puts a ahead of every waiting item, so the next TryTake returns it.
        /// </summary>
        public void BuildDisk(A a)
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                {
                    var node = items.AddFirst(a);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        /// <summary>
        /// Removes the first node equal to a under the default equality comparer and returns false
        /// if no node matches.
        /// </summary>
        public bool fsw(A a)
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                { return items.Remove(a); }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockCollection, ref lockTaken);
                { return items.GetEnumerator(); }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockCollection);
            }
        }
    }
}
