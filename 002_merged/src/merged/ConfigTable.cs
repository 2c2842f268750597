using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    /// <summary>
    /// Batches keyed items for a single background processor; after the flush overload runs,
    /// further adds are ignored.
    /// </summary>
    public sealed class ConfigTable<A, T1>
    {
        private readonly Action<ConcurrentDictionary<A, T1>> nextLine;
        private ConcurrentDictionary<A, T1> items;
        private int timeout;
        private event Action ItemAdded;
        private AutoResetEvent doneEvent;
        private bool running;
        /// <summary>
        /// timeout is in milliseconds and is how long the worker waits for a new item once the
        /// dictionary is empty.
        /// </summary>
        public ConfigTable(Action<ConcurrentDictionary<A, T1>> processor, int timeout)
        {
            this.items = new ConcurrentDictionary<A, T1>();
            this.ItemAdded = () => { };
            this.nextLine = processor;
            this.timeout = timeout;
        }
        public void ResolveTextFile()
        {
            // The dictionary doubles as the lock object, so add, flush and scheduling all
            // serialize on it.
            var syncObject = this.items;
            var lockTaken = false;
            try
            {
                Monitor.Enter(syncObject, ref lockTaken);
                // Setting doneEvent marks the table as flushing; the add overload checks it and
                // drops items from then on.
                this.doneEvent = new AutoResetEvent(false);
                this.items.Clear();
                // With a zero timeout the worker exits as soon as it finds the dictionary empty
                // instead of lingering.
                this.timeout = 0;
                // Wakes a worker waiting on its signal so it sees the new timeout at once.
                this.ItemAdded();
                this.SplitCommand();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(syncObject);
            }
            // Waits outside the lock, because the finishing worker must take the lock in
            // SplitCommand to set the event.
            this.doneEvent.WaitOne();
        }
        public void ResolveTextFile(A key, T1 value)
        {
            lock (this.items)
            {
                if (this.doneEvent != null)
                    return;
                this.items.TryAdd(key, value);
                this.ItemAdded();
            }
            // Scheduling runs after the lock is released; SplitCommand takes the lock again
            // itself.
            this.SplitCommand();
        }
        public int Count { get { return this.items.Count; } }
        /// <summary>
        /// At most one worker runs at a time; running is only cleared by the continuation.
        /// </summary>
        private void SplitCommand()
        {
            lock (this.items)
            {
                if (this.doneEvent != null)
                {
                    // During a flush, completion is signalled only once no worker is running.
                    if (!this.running)
                    {
                        this.doneEvent.Set();
                        return;
                    }
                }
                if ((this.running) || (this.items.IsEmpty))
                    return;
                this.running = true;
            }
            // The continuation clears running and reschedules, so items added after the worker
            // exits still get processed.
            Task.Factory.StartNew(this.EditProject).ContinueWith(new Action<Task>(this.ResolveTextFile));
        }
        private void EditProject()
        {
            var signal = new AutoResetEvent(false);
            Action onAdded = () => signal.Set();
            this.ItemAdded += onAdded;
            while (true)
            {
                // The processor gets the whole dictionary and is expected to remove what it
                // handles; the loop continues while items remain.
                this.nextLine(this.items);
                if ((this.Count == 0))
                {
                    // Reset before the second Count check, so an add landing between the two
                    // checks still wakes the wait below.
                    signal.Reset();
                    if (this.Count == 0)
                        if ((!signal.WaitOne(this.timeout)))
                            break;
                }
            }
            this.ItemAdded -= onAdded;
        }
        private void ResolveTextFile(Task task)
        {
            this.running = false;
            this.SplitCommand();
        }
    }
}
