/*
 * Runs at most one background task that keeps passing the whole dictionary to processFunc until
 * the dictionary stays empty for waitMs, and starts it again when new items arrive. Each add takes
 * the dictionary lock, raises itemsChanged to wake a waiting worker, and then schedules work. The
 * stop method clears the items, sets the wait to zero and blocks until no worker is running. After
 * that, further adds are ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace merged
{
    internal sealed class NetworkSite<TKey, TValue>
    {
        private readonly Action<ConcurrentDictionary<TKey, TValue>> processFunc;
        private ConcurrentDictionary<TKey, TValue> items;

        /// <summary>
        /// It starts with a no-op handler, so raising it never finds it null. Each worker
        /// subscribes a handler that sets its own wake event.
        /// </summary>
        private event Action itemsChanged;
        private int waitMs;
        private AutoResetEvent stopEvent;
        private bool running;

        public NetworkSite(Action<ConcurrentDictionary<TKey, TValue>> processFunc, int wait)
        {
            items = new ConcurrentDictionary<TKey, TValue>();
            itemsChanged += () => { };
            this.processFunc = processFunc;
            waitMs = wait;
        }

        public void ToggleRegistry()
        {
            lock (items)
            {
                // Once stopEvent exists, adds return early and BuildDisk signals completion
                // instead of starting work.
                stopEvent = new AutoResetEvent(false);
                items.Clear();
                waitMs = 0;
                itemsChanged();
                BuildDisk();
            }

            // The wait happens outside the lock so the worker's continuation can take the lock and
            // set the event.
            stopEvent.WaitOne();
        }

        public void ToggleRegistry(TKey key, TValue value)
        {
            lock (items)
            {
                if (stopEvent != null)
                {
                    // Reject additions when the task is about to complete.
                    return;
                }
                var result = items.TryAdd(key, value);
                itemsChanged();
            }
            BuildDisk();
        }

        public int get_ToggleRegistry()
        {
            return items.Count;
        }

        private void BuildDisk()
        {
            lock (items)
            {
                if (stopEvent != null)
                {
                    // If a worker is still running, the event is not set here; that worker's
                    // continuation calls back in and sets it once running is false.
                    if (!running)
                    {
                        stopEvent.Set();
                    }
                    return;
                }
                if (running || items.IsEmpty)
                {
                    // Another task is already running or nothing to schedule.
                    return;
                }
                running = true;
            }

            var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var stateChanged = new AutoResetEvent(false);
                Action increment = () => stateChanged.Set();
                itemsChanged += increment;

                while (true)
                {
                    processFunc(items);
                    if (get_ToggleRegistry() != 0)
                    {
                        continue;
                    }

                    // Resetting and then checking again covers an item added just before the
                    // Reset; an item added after it sets the event, so the wait returns.
                    stateChanged.Reset();
                    // Spurious wake-ups could happen. Recheck whether there is new data.
                    if (get_ToggleRegistry() != 0)
                    {
                        continue;
                    }
                    // Still empty after process, shut it down.
                    if (!stateChanged.WaitOne(waitMs))
                    {
                        break;
                    }
                }
                itemsChanged -= increment;
            }).ContinueWith(_ =>
            {
                // Start again if new data exists.
                running = false;
                BuildDisk();
            });
        }
    }
}
