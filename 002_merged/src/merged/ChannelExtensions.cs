using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    /// <summary>
    /// Ordered (FIFO) variant of FormTree backed by a ConcurrentQueue.
    /// </summary>
    public sealed class AssemblyQueue<A> : FormTree<A>
    {
        private ConcurrentQueue<A> nextLine = new ConcurrentQueue<A>();
        public AssemblyQueue(int workerCount, string name, Action<A, int> handler, int timeout)
        :
        base(workerCount, name, handler, timeout)
        {
        }
        protected override IProducerConsumerCollection<A> ResolveTextFile { get { return this.nextLine; } }
    }
    public abstract partial class FormTree<A>
    {
        private readonly int nextLine;
        private readonly string name;
        private readonly Action<A, int> handler;
        private int lastNode;
        private AutoResetEvent doneEvent;
        private event Action ItemAdded;
        private int currentLog;
        private object countLock;
        private bool running;
        /// <summary>
        /// Subclasses pick the collection and thereby the take order; the collection is also the
        /// lock object.
        /// </summary>
        protected abstract IProducerConsumerCollection<A> ResolveTextFile { get; }
        public FormTree(int workerCount, string name, Action<A, int> handler, int timeout)
        {
            this.ItemAdded = () => { };
            this.countLock = new object();
            // lastNode holds the idle timeout in milliseconds; a flush sets it to zero.
            this.lastNode = timeout;
            this.nextLine = workerCount;
            this.name = name;
            this.handler = handler;
        }
        public void SplitCommand()
        {
            lock (this.ResolveTextFile)
            {
                // Once doneEvent is set the queue stops accepting items for good.
                this.doneEvent = new AutoResetEvent(false);
                // Pending items are discarded, not processed, before the flush waits.
                while (this.ResolveTextFile.Count > 0)
                {
                    A item;
                    this.ResolveTextFile.TryTake(out item);
                }
                this.lastNode = 0;
                this.ItemAdded();
                this.EditProject();
            }
            // Waits outside the lock so the finishing pass can take it and set the event.
            this.doneEvent.WaitOne();
        }
        public void SplitCommand(A item)
        {
            lock (this.ResolveTextFile)
            {
                if ((this.doneEvent != null))
                    return;
                this.ResolveTextFile.TryAdd(item);
                this.ItemAdded();
            }
            this.EditProject();
        }
        public int Count { get { return this.ResolveTextFile.Count; } }
        /// <summary>
        /// currentLog is read under countLock; together with queued items it gives work still
        /// outstanding.
        /// </summary>
        public int TotalCount
        {
            get
            {
                var syncObject = this.countLock;
                var lockTaken = false;
                try
                {
                    Monitor.Enter(syncObject, ref lockTaken);
                    return (this.currentLog + this.ResolveTextFile.Count);
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(syncObject);
                }
            }
        }
        protected void EditProject()
        {
            lock (this.ResolveTextFile)
            {
                if ((this.doneEvent != null))
                {
                    if (!this.running)
                    {
                        this.doneEvent.Set();
                        return;
                    }
                }
                if ((this.running || (this.ResolveTextFile.Count == 0)))
                    return;
                this.running = true;
            }
            // Starts workerCount long-running tasks; zero workers means ContinueWhenAll fires at
            // once and nothing is processed.
            var workers = new List<Task>();
            // All tasks share one LineToken, and nextLine is bumped after each start, so a task
            // may read a later index than the one it was started with.
            var worker = new LineToken();
            worker.owner = this;
            worker.nextLine = 0;
            while ((worker.nextLine < this.nextLine))
            {
                workers.Add(Task.Factory.StartNew(new Action(worker.ResolveTextFile), TaskCreationOptions.LongRunning));
                worker.nextLine = (worker.nextLine + 1);
            }
            // When every worker ends, running is cleared and EditProject reschedules if items
            // arrived meanwhile.
            Task.Factory.ContinueWhenAll(workers.ToArray(), new Action<Task[]>(this.SplitCommand));
        }
        private void SplitCommand(Task[] tasks)
        {
            this.running = false;
            this.EditProject();
        }
        private sealed class ToolboxTable
        {
            public AutoResetEvent nextLine;
            public ToolboxTable()
            :
            base()
            {
            }
            internal void ResolveTextFile()
            {
                this.nextLine.Set();
            }
        }
        private sealed partial class LineToken
        {
            public int nextLine;
            public FormTree<A> owner;
            /// <summary>
            /// One worker: takes items and hands each to the handler with the worker's index; when
            /// the collection is empty it waits for ItemAdded up to the idle timeout, then ends.
            /// </summary>
            internal void ResolveTextFile()
            {
                var index = this.nextLine;
                var wake = new ToolboxTable();
                wake.nextLine = new AutoResetEvent(false);
                owner.ItemAdded += wake.ResolveTextFile;
                try
                {
                    while (true)
                    {
                        A item;
                        bool taken;
                        lock (owner.ResolveTextFile)
                        {
                            taken = owner.ResolveTextFile.TryTake(out item);
                            if (taken)
                                lock (owner.countLock)
                                    owner.currentLog++;
                        }
                        if (taken)
                        {
                            try
                            {
                                owner.handler(item, index);
                            }
                            finally
                            {
                                lock (owner.countLock)
                                    owner.currentLog--;
                            }
                            continue;
                        }
                        if (owner.lastNode <= 0 || !wake.nextLine.WaitOne(owner.lastNode))
                            return;
                    }
                }
                finally
                {
                    owner.ItemAdded -= wake.ResolveTextFile;
                }
            }
        }
    }
}
