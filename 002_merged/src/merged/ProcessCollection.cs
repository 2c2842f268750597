/*
 * Drives the loading of app data from a DockingPaneList into the UI, and holds a few helpers that
 * format values for display. A load first notifies every resolver in FunctionContext.yd, then
 * queues a TextFileCollection on the shared thread handler. That worker cancels the previous load,
 * waits until the pane reports app data, and then turns each entry into a ContextStream. As it
 * goes, it reports items, progress and state through delegates that a cancel swaps for empty NoOp
 * handlers. A separate path selects a pane for display, and its queued callback runs only while
 * that pane is still the active one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged {
    internal static class ProcessCollection {
        
        private static object callbackLock = new object();
        
        /// <summary>
        /// The pane most recently passed to the selection method. Queued SolutionSerializer work
        /// compares itself against it to find out whether it has been superseded.
        /// </summary>
        private static DockingPaneList activePane = null;
        
        private static object loadLock = new object();
        
        /// <summary>
        /// Starts out wrapping an empty NoOp handler, so the first load has a harmless previous
        /// load to cancel.
        /// </summary>
        private static CommandStream currentLoad = new CommandStream(new NetworkContext(ProcessCollection.NoOp.Instance.SplitCommand));
        
        /// <summary>
        /// Sums fileSize over the pane's FileVM entries. Three files of 100, 200 and 300 bytes give
        /// 600, and a pane with no files gives 0.
        /// </summary>
        public static ulong ResolveTextFile(this DockingPaneList pane) {
            ulong total = 0;
            foreach (FileVM file in pane.UncheckPlugin(AspectSite.ResolveTextFile(typeof(FileVM)))) {
                total = (total + file.fileSize);
            }
            return total;
        }
        
        /// <summary>
        /// Selects a pane for display. The ConfigLoader.nextLine pane only sets ConnectStore and
        /// never runs the callback. Any other pane logs its device type and firmware, loads the
        /// details into the view, and queues the callback.
        /// </summary>
        public static void ResolveTextFile(DockingPaneList pane, MenuItemScope scope, DetailsVM details, string prefix, NetworkContext callback) {
            ProcessCollection.SolutionSerializer state = new ProcessCollection.SolutionSerializer();
            state.pane = pane;
            state.callback = callback;
            // Set before the queued work runs, so a later call replaces it and the earlier
            // callback is skipped.
            activePane = state.pane;
            if ((state.pane == ConfigLoader.nextLine)) {
                scope.mainView.ConnectStore = BuilderProvider.nextLine;
                return;
            }
            // Cleared before the log call that comes next.
            DriveCollection.lastNode = "";
            NetworkEditor.dgy.SplitCommand(MenuScope.ResolveTextFile(8620), MenuScope.ResolveTextFile(8643), ((((prefix + MenuScope.ResolveTextFile(8670)) 
                            + details.DeviceType) 
                            + (MenuScope.ResolveTextFile(8670) + details.Firmware))), -1);
            scope.mainView.LoadDirectory(details);
            // The callback does not run here. It runs later on the thread handler, and only if
            // this pane is still active at that point.
            DialogEventArgs.ajw.threadHandler.EditProject(new NetworkContext(state.ResolveTextFile));
        }
        
        /// <summary>
        /// The substrings are checked in order and the first match wins. Text that matches none
        /// falls back to outputCount, the same value as the second check. A null text throws.
        /// </summary>
        public static ToolbarDesigner ResolveTextFile(string text) {
            if (text.ToString().Contains(MenuScope.ResolveTextFile(8677))) {
                return ToolbarDesigner.propStorePosition;
            }
            if (text.ToString().Contains(MenuScope.ResolveTextFile(8686))) {
                return ToolbarDesigner.outputCount;
            }
            if (text.ToString().Contains(MenuScope.ResolveTextFile(8699))) {
                return ToolbarDesigner.messageMap;
            }
            return ToolbarDesigner.outputCount;
        }
        
        /// <summary>
        /// Starts loading app data from the pane. FunctionContext.ResolveTextFile(scope, resolvers)
        /// must have run first, because both yd and AppView are read here.
        /// </summary>
        public static void ResolveTextFile(DockingPaneList pane, Func<string, SymbolToken> resolveStore) {
            // The lock covers only notifying the resolvers and queuing the work. The load itself
            // runs later, outside this lock.
            lock (ProcessCollection.loadLock) {
                foreach (ServerResolver resolver in FunctionContext.yd) {
                    resolver.EditProject(pane);
                }
                ProcessCollection.ResolveTextFile(FunctionContext.AppView.menu, pane, resolveStore);
            }
        }
        
        private static void ResolveTextFile(BookmarkSettings menu, DockingPaneList pane, Func<string, SymbolToken> resolveStore) {
            ProcessCollection.TextFileCollection loader = new ProcessCollection.TextFileCollection();
            loader.menu = menu;
            loader.pane = pane;
            loader.resolveStore = resolveStore;
            DialogEventArgs.ajw.threadHandler.EditProject(new NetworkContext(loader.ResolveTextFile));
        }
        
        /// <summary>
        /// Holds a pane and its callback until the thread handler runs them.
        /// </summary>
        private sealed class SolutionSerializer {
            
            public DockingPaneList pane;
            
            public NetworkContext callback;
            
            internal void ResolveTextFile() {
                // If another pane has been selected since this work was queued, the work does
                // nothing.
                if ((ProcessCollection.activePane != this.pane)) {
                    return;
                }
                // The shared lock stops the callbacks of two selections from running at the same
                // time.
                lock (ProcessCollection.callbackLock) {
                    this.callback();
                }
            }
        }
        
        /// <summary>
        /// State for a single load. The delegate fields start out pointing at this helper's methods
        /// and are swapped for empty ones when the load is cancelled.
        /// </summary>
        private sealed class AddinHelper {
            
            public object syncRoot;
            
            public Action<ContextStream> onItem;
            
            public Action<int> onProgress;
            
            public Action<bool, bool, bool> onState;
            
            public FunctionEventArgs onReset;
            
            /// <summary>
            /// Checked by the loader between items, so a cancel stops the loop at the next item.
            /// </summary>
            public bool cancelled;
            
            public DVMTagAttribute appTag;
            
            public TaskCompletionSource<EventArgs> ready;
            
            public ProcessCollection.TextFileCollection owner;
            
            internal void ResolveTextFile(ContextStream context) {
                lock (this.syncRoot) {
                    this.owner.menu.SplitCommand(context);
                }
            }
            
            internal void ResolveTextFile(int count) {
                lock (this.syncRoot) {
                    FunctionContext.AppView.ResolveTextFile(count);
                }
            }
            
            internal void ResolveTextFile(bool a, bool b, bool d) {
                lock (this.syncRoot) {
                    DialogEventArgs.ajw.mainView.FindCommand(a, b, d);
                }
            }
            
            internal void ResolveTextFile() {
                lock (this.syncRoot) {
                    FunctionContext.AppView.menu.ResolveTextFile();
                    FunctionContext.AppView.screen.SplitCommand();
                }
            }
            
            /// <summary>
            /// Cancels the load. From this point on, every call through the delegate fields lands
            /// in a NoOp method. The NoOp delegates are created once and then reused by later
            /// cancels.
            /// </summary>
            internal void SplitCommand() {
                lock (this.syncRoot) {
                    this.onItem = ProcessCollection.NoOp.itemHandler ?? (ProcessCollection.NoOp.itemHandler = new Action<ContextStream>(ProcessCollection.NoOp.Instance.ResolveTextFile));
                    this.onProgress = ProcessCollection.NoOp.progressHandler ?? (ProcessCollection.NoOp.progressHandler = new Action<int>(ProcessCollection.NoOp.Instance.ResolveTextFile));
                    this.onState = ProcessCollection.NoOp.stateHandler ?? (ProcessCollection.NoOp.stateHandler = new Action<bool, bool, bool>(ProcessCollection.NoOp.Instance.ResolveTextFile));
                    this.onReset = ProcessCollection.NoOp.resetHandler ?? (ProcessCollection.NoOp.resetHandler = new FunctionEventArgs(ProcessCollection.NoOp.Instance.ResolveTextFile));
                    this.cancelled = true;
                }
            }
            
            /// <summary>
            /// Handler for the pane's SplitCommand event. It accepts a matching tag or a null tag,
            /// and completes ready unless the pane reports -2 for appTag. TrySetResult makes any
            /// later event have no effect.
            /// </summary>
            internal void ResolveTextFile(bool a, DVMTagAttribute tag) {
                if (((tag == this.appTag) 
                            || (tag == null))) {
                    if ((this.owner.pane.EditProject(this.appTag) != -2)) {
                        bool completed = this.ready.TrySetResult(new EventArgs());
                    }
                }
            }
        }
        
        private sealed class TextFileCollection {
            
            public BookmarkSettings menu;
            
            public DockingPaneList pane;
            
            public Func<string, SymbolToken> resolveStore;
            
            /// <summary>
            /// Runs on the thread handler. It blocks on ready until the pane's data can be read, so
            /// it must not run on a thread that the pane needs in order to raise its event.
            /// </summary>
            internal void ResolveTextFile() {
                ProcessCollection.AddinHelper helper = new ProcessCollection.AddinHelper();
                helper.owner = this;
                helper.syncRoot = new object();
                helper.onItem = new Action<ContextStream>(helper.ResolveTextFile);
                helper.onProgress = new Action<int>(helper.ResolveTextFile);
                helper.onState = new Action<bool, bool, bool>(helper.ResolveTextFile);
                helper.onReset = new FunctionEventArgs(helper.ResolveTextFile);
                helper.cancelled = false;
                // The CommandStream wraps this load's cancel method, and the next load will call
                // it.
                CommandStream load = new CommandStream(new NetworkContext(helper.SplitCommand));
                lock (helper.syncRoot) {
                    // Calls ResolveTextFile on the previous load's CommandStream, then records
                    // this load as the current one.
                    ProcessCollection.currentLoad.ResolveTextFile();
                    ProcessCollection.currentLoad = load;
                }
                // Progress starts at -1 and moves to 0 once the data can be read.
                helper.onProgress(-1);
                helper.onState(true, true, false);
                helper.onReset();
                helper.appTag = AspectSite.ResolveTextFile(typeof(AppData));
                helper.ready = new TaskCompletionSource<EventArgs>();
                // The handler is subscribed first and then called once directly, so the wait also
                // ends when the data was already present before the subscription.
                SolutionQueue handler = new SolutionQueue(helper.ResolveTextFile);
                this.pane.SplitCommand += handler;
                handler(false, helper.appTag);
                helper.ready.Task.Wait();
                IEnumerable<IconCollection<AppData>> found = IconCollection<AppData>.ResolveTextFile(this.pane, PathManager.nextLine);
                int count = 0;
                helper.onProgress(count);
                // A null result ends the load with progress 0 and no final state call.
                if ((found != null)) {
                    helper.onState(true, false, false);
                    bool failed = false;
                    List<DeploymentList<AppData>> items = new List<DeploymentList<AppData>>();
                    try {
                        // Everything is copied into a list first. If the enumeration or a cast
                        // throws, the entries gathered up to that point are still delivered and
                        // failed is set to true.
                        foreach (IconCollection<AppData> entry in found) {
                            // A cancel returns at once, and the final onState call is skipped.
                            if (helper.cancelled) {
                                return;
                            }
                            items.Add((DeploymentList<AppData>)entry);
                        }
                    }
                    catch {
                        failed = true;
                    }
                    // Example: if the enumeration throws after two entries, progress goes 1, then
                    // 2, and the final state is (false, true, true).
                    foreach (DeploymentList<AppData> item in items) {
                        if (helper.cancelled) {
                            return;
                        }
                        ContextStream context = new ContextStream();
                        context.nextLine = item.source;
                        // The store comes from the caller's resolveStore, looked up by the entry's
                        // Id.
                        context.aob = this.resolveStore(item.info.Id);
                        context.aoc = item.info;
                        helper.onItem(context);
                        helper.onProgress((count = (count + 1)));
                    }
                    // The second flag is true when at least one item was delivered. The third flag
                    // is true when collection stopped early because of an exception.
                    helper.onState(false, (count > 0), failed);
                }
            }
        }
        
        /// <summary>
        /// Empty handlers installed by a cancel. Their static delegate fields fill in on the first
        /// cancel.
        /// </summary>
        [Serializable]
        private sealed class NoOp {
            
            public static readonly ProcessCollection.NoOp Instance = new ProcessCollection.NoOp();
            
            public static Action<ContextStream> itemHandler;
            
            public static Action<int> progressHandler;
            
            public static Action<bool, bool, bool> stateHandler;
            
            public static FunctionEventArgs resetHandler;
            
            internal void ResolveTextFile(ContextStream a) {
            }
            
            internal void ResolveTextFile(int a) {
            }
            
            internal void ResolveTextFile(bool a, bool b, bool d) {
            }
            
            internal void ResolveTextFile() {
            }
            
            internal void SplitCommand() {
            }
        }
    }
    
    /// <summary>
    /// Holds helper methods for string conversion.
    /// </summary>
    public sealed class Editor {
        
        /// <summary>
        /// Converts the specified value to string.
        /// </summary>
        /// <param name="format">Format to use when converting the object.</param>
        /// <param name="value">Object to convert.</param>
        public static string ResolveTextFile(string format, object value) {
            // A null value gives null, whatever the format is.
            if ((value == null)) {
                return null;
            }

            // The value is unboxed only if it is a DateTime. Otherwise date holds the default,
            // which the branch below never reads.
            DateTime date = ((value as DateTime?) ?? default(DateTime));
            if ((value is DateTime)) {
                // Special case DateTime.MinValue.
                if ((date == DateTime.MinValue)) {
                    return MenuScope.ResolveTextFile(5405);
                }
                // The check against the first suffix runs first, which selects the short time
                // form. A null format throws here.
                if (format.EndsWith(MenuScope.ResolveTextFile(11277))) {
                    return date.ToShortTimeString();
                }
                if (format.EndsWith(MenuScope.ResolveTextFile(11286))) {
                    return date.ToShortDateString();
                }
                return date.ToString();
            }

            // A ulong is formatted by DriveCollection.ecb instead of by ToString.
            if ((value is ulong)) {
                return DriveCollection.ecb(((ulong)(value)));
            }

            return value.ToString();
        }
    }
}
