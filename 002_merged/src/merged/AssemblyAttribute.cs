/*
 * Tracks combined progress over any number of attached PluginCollection sources and reports it to
 * subscribers along with four counters. Attaching a source adds its size to the running total and
 * subscribes a handler to its event. Each signed amount the source raises is applied to the shared
 * done count, clamped to that source's size. Every change, from a source or from a public counter
 * method, runs under one lock in the private AttachBitmap(Action). That method then computes a
 * percentage and raises progressChanged.
 */
using System;
using System.Threading;

namespace merged {
    public sealed class AssemblyAttribute : ProcessSettings {
        /// <summary>
        /// Running total of all attached sources' sizes; it starts at 1 so the percentage division
        /// never divides by zero (one source of size 100 gives 101).
        /// </summary>
        private ulong nextLine;
        /// <summary>
        /// Sum of every source's progress, changed only by ConfigLayout while the lock is held.
        /// </summary>
        private ulong lastNode;

        private int attachedCount;
        private int failedCount;
        private int currentLog;
        private int urlInitialized;
        private int addressCount;

        private Action<double, ulong, ulong, string> progressChanged;
        private object syncRoot;

        public AssemblyAttribute() {
            this.nextLine = 1UL;
            // Starts as a no-op so progressChanged has a target before any subscriber is added.
            this.progressChanged = (_0, _1, _2, _3) => {};
            this.syncRoot = new object();
        }

        public void add_AttachBitmap(Action<double, ulong, ulong, string> value) {
            Action<double, ulong, ulong, string> action = this.progressChanged;
            Action  <double, ulong, ulong, string> red;
            // Compare-and-swap loop: if another thread replaced the delegate between the read and
            // the exchange, retry with the newer value so no subscription is lost.
            do {
                red = action;
                Action<double, ulong, ulong, string> von = (Action<double, ulong, ulong, string> )Delegate.Combine(red, value);
                action = Interlocked.CompareExchange<Action<double, ulong, ulong, string>>(ref this.progressChanged, von, red);
            } while (action != red);
        }

        public void remove_AttachBitmap(Action<double, ulong, ulong, string> value) {
            Action<double, ulong, ulong, string> action = this.progressChanged;
            Action  <double, ulong, ulong, string> red;
            // Same retry loop as the add accessor, removing value instead of combining it.
            do {
                red = action;
                Action<double, ulong, ulong, string> von = (Action<double, ulong, ulong, string> )Delegate.Remove(red, value);
                action = Interlocked.CompareExchange<Action<double, ulong, ulong, string>>(ref this.progressChanged, von, red);
            } while (action != red);
        }

        /// <summary>
        /// The returned Action only detaches the handler; the source's size stays in nextLine and
        /// its progress stays in lastNode.
        /// </summary>
        public Action AttachBitmap(PluginCollection overlayLM) {
            ProcessLoader processLoader = new ProcessLoader();
            processLoader.owner = this;
            processLoader.collection = overlayLM;
            this.attachedCount++;
            this.nextLine += processLoader.collection.get_SplitCommand();
            // Per-source progress starts at zero and is kept within 0 to the source's size.
            processLoader.nextLine = 0;
            processLoader.handler = new Action<long>(processLoader.ResolveTextFile);
            processLoader.collection.add_ResolveTextFile(processLoader.handler);
            return new Action(processLoader.ResolveTextFile);
        }

        /// <summary>
        /// A failure bumps failedCount; a success changes no counter and only re-raises the
        /// progress report.
        /// </summary>
        public void ResolveTextFile(bool successful) {
            if (!successful) {
                this.AttachBitmap(new Action(this.AttachBitmap));
                return;
            }
            this.AttachBitmap(delegate() {});
        }

        public void SplitCommand() {
            this.AttachBitmap(new Action(this.PrintDatabase));
        }

        /// <summary>
        /// True raises urlInitialized; false lowers currentLog.
        /// </summary>
        public void EditProject(bool isQueue) {
            Options options = new Options();
            options.owner = this;
            options.nextLine = isQueue;
            this.AttachBitmap(new Action(options.ResolveTextFile));
        }

        public void CheckRegistry() {
            this.AttachBitmap(new Action(this.UncheckSelection));
        }

        public void UncheckPlugin() {
            this.AttachBitmap(new Action(this.CheckMenu));
        }

        /// <summary>
        /// Runs the change under syncRoot, then reports; the Monitor flag ensures Exit runs only if
        /// Enter succeeded, even when action throws.
        /// </summary>
        private void AttachBitmap(Action action) {
            object enter = this.syncRoot;
            bool @checked = false;
            try {
                Monitor.Enter(enter, ref @checked);
                action();
            }
            finally {
                if (@checked) {
                    Monitor.Exit(enter);
                }
            }
            // Example: lastNode 50 and nextLine 101 give 49.5; Math.Min caps the result at 100.
            double percent = Math.Min(100d, 100d * this.lastNode / this.nextLine);
            object[] array = new object[4];
            array[0] = this.failedCount;
            array[1] = this.currentLog;
            array[2] = this.addressCount;
            array[3] = this.urlInitialized;
            // The message fills the format string from MenuScope with failedCount, currentLog,
            // addressCount and urlInitialized, in that order.
            this.progressChanged(percent, this.lastNode, this.nextLine, string.Format(MenuScope.ResolveTextFile(35317), array));
        }

        private void AttachBitmap() {
            this.failedCount++;
        }

        private void PrintDatabase() {
            this.currentLog++;
        }

        private void UncheckSelection() {
            this.addressCount++;
        }

        private void CheckMenu() {
            this.addressCount--;
        }

        /// <summary>
        /// Per-source state: the source, its own progress, and the subscribed handler needed later
        /// to unsubscribe.
        /// </summary>
        private sealed class ProcessLoader {
            public ulong nextLine;
            public PluginCollection collection;
            public Action<long> handler;
            public AssemblyAttribute owner;
            public ProcessLoader() {}
            /// <summary>
            /// Each amount the source raises is wrapped in a ConfigLayout and applied under the
            /// owner's lock.
            /// </summary>
            internal void ResolveTextFile(long @long) {
                ConfigLayout configLayout = new ConfigLayout();
                configLayout.loader = this;
                configLayout.nextLine = @long;
                this.owner.AttachBitmap(new Action(configLayout.ResolveTextFile));
            }

            internal void ResolveTextFile() {
                this.collection.remove_ResolveTextFile(this.handler);
            }
        }

        private sealed class ConfigLayout {
            public long nextLine;
            public AssemblyAttribute.ProcessLoader loader;
            public ConfigLayout() {}
            internal void ResolveTextFile() {
                // Math.Abs throws OverflowException for long.MinValue.
                ulong num = (ulong) Math.Abs(this.nextLine);
                if (this.nextLine >= 0L) {
                    // Example: size 100, progress 90, amount +20 gives 110 > 100, so lastNode
                    // grows by only 10 and progress becomes 100.
                    if (this.loader.nextLine + num > this.loader.collection.get_SplitCommand()) {
                        this.loader.owner.lastNode += this.loader.collection.get_SplitCommand() - this.loader.nextLine;
                        this.loader.nextLine = this.loader.collection.get_SplitCommand();
                        return;
                    }
                    this.loader.nextLine = this.loader.nextLine + num;
                    this.loader.owner.lastNode += num;
                    return;
                }
                // Example: progress 20, amount -30 gives 30 > 20, so lastNode drops by only 20 and
                // progress becomes 0.
                if (num > this.loader.nextLine) {
                    this.loader.owner.lastNode -= this.loader.nextLine;
                    this.loader.nextLine = 0uL;
                    return;
                }
                this.loader.nextLine -= num;
                this.loader.owner.lastNode -= num;
            }
        }

        private sealed class Options {
            public bool nextLine;
            public AssemblyAttribute owner;
            public Options() {}
            internal void ResolveTextFile() {
                if (this.nextLine) {
                    this.owner.urlInitialized++;
                    return;
                }
                this.owner.currentLog--;
            }
        }
    }
}
