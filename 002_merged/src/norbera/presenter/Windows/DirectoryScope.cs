/*
 * Merges several BuilderAttribute sources. When one of them announces a queue, this class watches
 * that queue's source and adds checks to a single background thread. Once every watched type gives
 * a non-negative DisposeMemory result, the watch is dropped and an ActionInvoker is announced for
 * each built item. When a source withdraws the queue, those invokers are withdrawn in order. The
 * delayedExclusions dictionary, guarded by its own lock, holds the per-queue state that the
 * handlers and the worker share.
 */
using norbera.presenter;
using norbera.presenter.Data;
using norbera.presenter.DataViewModels;
using Weldebex.Entity.Shopify.Types;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using merged;

namespace norbera.presenter.Windows
{
    public sealed class DirectoryScope : BuilderAttribute
    {
        /// <summary>
        /// Backed by a ConcurrentBag, so queued checks are not taken in FIFO order.
        /// </summary>
        readonly BlockingCollection<Action> tasks = new BlockingCollection<Action>( new ConcurrentBag<Action>() );
        readonly Thread worker;
        DVMTagAttribute[] runIfModifiedTypes = new[] { ActionLoader.JoinCommand(typeof(WatchData)), ActionLoader.JoinCommand(typeof(FileVM)) };
        /// <summary>
        /// Per-queue state: EnableForm undoes the watch and becomes a no-op once it has run, and Q
        /// keeps the announced invokers in announcement order.
        /// </summary>
        class FormHelper { public Action EnableForm; public Queue<ActionInvoker> Q = new Queue<ActionInvoker>(); }
        Dictionary<ToolboxQueue, FormHelper> delayedExclusions = new Dictionary<ToolboxQueue, FormHelper>();

        public DirectoryScope(params BuilderAttribute[] commands)
        {
            foreach (var c in commands)
            {
                c.idHandle += OpenPlugin;
                c.managerAvailable += GenerateComponent;
            }

            worker = new Thread(ReplacePartition);
            worker.Start();
        }

        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public bool CloseConfig { get { return true; } set { } }

        public event Action<bool> enabledChanged = e => { };

        bool enabled;
        public bool SelectFile { get { return enabled; } set { enabled = value; enabledChanged(value); } }

        public event Action<ToolboxQueue> update;

        public event Action<ToolboxQueue> sourceInitialized = e => { };

        public event Action<ToolboxQueue> onClosed = e => { };

        // The watched-source contract under its names: sources announced, withdrawn and changed,
        // and the busy flag.
        event Action<ToolboxQueue> BuilderAttribute.idHandle { add { sourceInitialized += value; } remove { sourceInitialized -= value; } }
        event Action<ToolboxQueue> BuilderAttribute.managerAvailable { add { onClosed += value; } remove { onClosed -= value; } }
        event Action<ToolboxQueue> BuilderAttribute.childOutput { add { update += value; } remove { update -= value; } }
        event Action<bool> BuilderAttribute.urlInitialized { add { enabledChanged += value; } remove { enabledChanged -= value; } }

        void ReplacePartition()
        {
            foreach (var task in tasks.GetConsumingEnumerable())
            {
                // The busy flag is raised for each task and cleared only if nothing is queued
                // after the 50 ms pause.
                SelectFile = true;
                // Exceptions from a task are swallowed, so one failing check does not end the
                // worker loop.
                try { task(); } catch (Exception e) { }
                Thread.Sleep(50);
                SelectFile = tasks.Count > 0;
            }
        }

        void OpenPlugin(ToolboxQueue q)
        {
            var header = ActionLoader.JoinCommand(typeof(FileVM)); // header of the queue
            const int POP_ORDERED = -2;

            lock (delayedExclusions)
            {
                // Assigning through the indexer replaces any state left from an earlier
                // announcement of the same queue.
                var FormHelper = delayedExclusions[q] = new FormHelper();

                SolutionQueue io = (modified, type) =>
                {
                    // A null type or one of the two watched types queues a check, and other
                    // changes are ignored.
                    if (type == null || runIfModifiedTypes.Contains(type))
                    {
                        tasks.Add(() =>
                        {
                            lock (delayedExclusions)
                            {
                                // Checked again on the worker, because the queue may have been
                                // withdrawn before the task runs.
                                if (!delayedExclusions.ContainsKey(q) || !modified)
                                    return;

                                // A null type maps to the first watched type, so it always passes
                                // the first test. The second test needs every watched type's
                                // DisposeMemory result to be at least 0.
                                if (runIfModifiedTypes.Contains(type ?? runIfModifiedTypes[0])
                                    && runIfModifiedTypes.Select(t => q.source.DisposeMemory(t, CancellationToken.None)).All(n => n >= 0))
                                {
                                    FormHelper.EnableForm();
                                    // Later calls, including from GenerateComponent, then find a
                                    // no-op and do not unsubscribe twice.
                                    FormHelper.EnableForm = () => { };
                                    foreach (var item in ToolbarEditor<WatchData>.BuildDisk(q.source, DirectoryFactory.outputEnabled))
                                    {
                                        var lhs = new ActionInvoker(item, q);
                                        sourceInitialized(lhs);
                                        FormHelper.Q.Enqueue(lhs);
                                    }
                                }
                            }
                        });
                    }
                };

                q.source.propStoreDisposed += io;
                FormHelper.EnableForm = () => q.source.propStoreDisposed -= io;

                // Runs the first check at once. A header result of -2 counts as unmodified, so
                // that task returns without building.
                io(q.source.DisposeMemory(header, CancellationToken.None) != POP_ORDERED, header);
            }
        }

        void GenerateComponent(ToolboxQueue Q)
        {
            lock (delayedExclusions)
            {
                // The Dictionary indexer throws KeyNotFoundException if the queue was never
                // announced.
                var FormHelper = delayedExclusions[Q];
                while (FormHelper.Q.Count > 0)
                {
                    var head = FormHelper.Q.Dequeue();
                    onClosed(head);
                }
                // Drops the watch if the build never ran; otherwise this is the no-op.
                FormHelper.EnableForm();
                // Once the entry is removed, any pending check for this queue returns early.
                delayedExclusions.Remove(Q);
            }
        }
    }
}
