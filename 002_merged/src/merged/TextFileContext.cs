/*
 * Base class for a pool of threadCount long-running tasks that drain a producer-consumer
 * collection supplied by a subclass, calling processFunc on each item with arg's hash code. Adding
 * locks the collection, raises itemsChanged, and starts the pool if it is idle. When every task
 * has found the collection empty, a continuation clears running and reschedules if items arrived
 * in the meantime. BuildDisk() discards the queued items and blocks until no pool is running,
 * after which adds are ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    /* Processes items in the collection with multiple background threads by a processFunc.
    ** This class is thread safe.
    */
    internal abstract class TextFileContext<T>
    {
        private readonly int threadCount;
        private readonly string arg;
        private readonly System.Action<T, int> processFunc;
        private int waitMs;
        private AutoResetEvent stopEvent;

        private event Action itemsChanged;
        private int processedCount;
        private object countLock;
        private bool running;
        /// <summary>
        /// The returned object is also the lock for the scheduling and stop state, so a subclass
        /// has to return the same instance every time.
        /// </summary>
        protected abstract IProducerConsumerCollection<T> ToggleRegistry { get; }

        public TextFileContext(int threadCount, string arg, System.Action<T, int> processFunc, int time)
        {
            itemsChanged += () => { };

            countLock = new object();
            waitMs = time;
            this.threadCount = threadCount;
            this.arg = arg;
            this.processFunc = processFunc;
        }

        public void BuildDisk()
        {
            lock (ToggleRegistry)
            {
                stopEvent = new AutoResetEvent(false);
                // IProducerConsumerCollection lacks Clear().
                while (ToggleRegistry.Count > 0)
                {
                    T _;
                    var result = ToggleRegistry.TryTake(out _);
                }
                waitMs = 0;
                itemsChanged();
                RemoveDomain();
            }

            // The wait happens outside the lock so the running pool's continuation can take the
            // lock and set the event.
            stopEvent.WaitOne();
        }

        public void BuildDisk(T msg)
        {
            lock (ToggleRegistry)
            {
                if (stopEvent != null)
                {
                    // Reject additions when the task is about to complete.
                    return;
                }
                var result = ToggleRegistry.TryAdd(msg);
                itemsChanged();
            }
            RemoveDomain();
        }

        public int get_BuildDisk()
        {
            return ToggleRegistry.Count;
        }

        public int get_RemoveDomain()
        {
            lock (countLock)
            {
                // An item already taken but not yet counted is in neither term, so the total can
                // briefly be one lower for each busy task.
                return processedCount + ToggleRegistry.Count;
            }
        }

        protected void RemoveDomain()
        {
            lock (ToggleRegistry)
            {
                if (stopEvent != null)
                {
                    if (!running)
                    {
                        stopEvent.Set();
                    }
                    return;
                }
                // If a task exits while another thread adds an item, running is still true and
                // this returns; the continuation's call back into this method then starts a new
                // pool for that item.
                if (running || ToggleRegistry.Count == 0)
                {
                    // Another task is already running or nothing to schedule.
                    return;
                }
                running = true;
            }

            var tasks = new List<Task>();
            for (int i = 0; i < threadCount; i++)
            {
                tasks.Add(System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    T item;
                    // Each task stops as soon as TryTake fails, so tasks can finish at different
                    // times while others are still processing.
                    while (ToggleRegistry.TryTake(out item))
                    {
                        processFunc(item, arg.GetHashCode());
                        lock (countLock)
                        {
                            processedCount++;
                        }
                    }
                }, TaskCreationOptions.LongRunning));
            }

            var cont = System.Threading.Tasks.Task.Factory.ContinueWhenAll(tasks.ToArray(), 
                                                            (result) =>
            {
                // Start again if new data exists.
                running = false;
                RemoveDomain();
            });
        }
    }
}
