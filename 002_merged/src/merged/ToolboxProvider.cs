/*
 * Coordinates background work for a details view: it cancels and replaces the running job, sums
 * file sizes, picks a description text, maps an input string to a PageLoader value and rebuilds a
 * menu from editors on a worker thread. The static fields hold state shared between runs: the
 * current token source, the unit whose propStoreDisposed event is subscribed, its handler, the
 * editor list and the current canceller. Separate lock objects guard them. The menu path runs from
 * the public three-argument overload, through the private overload, to PaneHelper.ToggleRegistry
 * on threadHandler. That method reports progress through ReferenceSet delegates, which become
 * no-ops once a newer run replaces currentRun.
 */
namespace merged {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using norbera.presenter;
    using norbera.presenter.DataViewModels;

    internal static class ToolboxProvider {
        /// <summary>
        /// Token source for the job started by the five-argument overload; each call cancels it and
        /// replaces it under lockCollection, so only the newest job keeps a live token.
        /// </summary>
        static CancellationTokenSource stopDbWorker = null;

        /// <summary>
        /// The unit currently subscribed through localePos; both are kept together so the handler
        /// can be removed from that same unit before another is attached.
        /// </summary>
        static CommandType databaseContext = null;
        static SolutionQueue localePos = null;
        /// <summary>
        /// Editors from the last menu run; the next run calls BuildDisk on each before replacing
        /// the list.
        /// </summary>
        static IEnumerable<ToolbarEditor<AppData>> editors = null;

        static object lockCollection = new object();
        static object userDataList = new object();
        /// <summary>
        /// Starts with a no-op callback so the first run can call DeleteBitmap on it without a null
        /// check.
        /// </summary>
        static MemoryDictionary currentRun = new MemoryDictionary(new ContextEventArgs(() => { }));
        static object cancelHandle = new object();

        public static string ToggleRegistry(DetailsVM detailsVM, string textOverview) {
            // A non-null result from RemoveSelection takes precedence over both fallbacks.
            string resultedText  = ResourceDictionary.RemoveSelection(textOverview);

            if (resultedText != null) {
                return resultedText;
            }

            // Falls back to the description from the general details
            if (detailsVM != null && detailsVM.AllDetails?.ContainsKey("Allgemeine Daten") == true) {
                if (detailsVM.AllDetails["Allgemeine Daten"].ContainsKey("Beschreibung")) {
                    string allgemeineText = detailsVM.AllDetails["Allgemeine Daten"]["Beschreibung"].Value.ToString();
                    // This placeholder counts as no entry, so the method falls through to
                    // textOverview.
                    if (allgemeineText != "<Kein Eintrag im geladenen Datensatz vorhanden>") {
                        return allgemeineText;
                    }
                }
            }
            return textOverview;
        }

        /// <summary>
        /// Adds up fileSize over every item that BatchBuildStream yields for the FileVM tag, with
        /// no cancellation; an empty stream gives 0.
        /// </summary>
        public static ulong ToggleRegistry(this CommandType unit) {
            ulong fileSize = 0L;

            foreach(DataViewModel file in unit.BatchBuildStream(ActionLoader.JoinCommand(typeof(FileVM)), CancellationToken.None)) {
                // The cast throws InvalidCastException if the stream yields anything other than a
                // FileVM.
                fileSize += ((FileVM)file).fileSize;
            }

            return fileSize;
        }

        public static void ToggleRegistry(CommandType files, AddinLayout mainWindow, DetailsVM detailsVM, string amount, Action<CancellationToken> action) {
            XmlFileResolver variables = new XmlFileResolver();
            variables.action = action;

            // Cancels the previous run before starting a new one.
            lock(lockCollection) {
                if (stopDbWorker != null) {
                    stopDbWorker.Cancel();
                    stopDbWorker.Dispose();
                }
                stopDbWorker = new CancellationTokenSource();
                variables.token = stopDbWorker.Token;
            }

            // For a StartSource only FreeEmulator is set, but the previous job has already been
            // cancelled, so this call just stops the earlier work.
            if (files is FileSite.StartSource) {
                mainWindow.mainView.FreeEmulator = NetworkLayout.lockCollection;
                return;
            }

            ResourceDictionary.nextWrapper = "";
            // Logs amount, device type and firmware as one joined string before the details are
            // shown and the action is queued with the new token.
            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(12268), PartitionFactory.ToggleRegistry(12291), amount + PartitionFactory.ToggleRegistry(12318) + detailsVM.DeviceType + PartitionFactory.ToggleRegistry(12318) + detailsVM.Firmware, -1);
            mainWindow.mainView.AllocateEditor(detailsVM);
            mainWindow.mainView.FreeEmulator = NetworkLayout.userDataList;
            DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(variables.ToggleRegistry), variables.token);
        }

        public static PageLoader ToggleRegistry(string inputString) {
            // The checks run in order and the first match wins, so input containing both the first
            // and third substrings returns managerAvailable; a null input throws
            // NullReferenceException.
            if(inputString.ToString().Contains(PartitionFactory.ToggleRegistry(12325))) {
                return PageLoader.managerAvailable;
            }
            if(inputString.ToString().Contains(PartitionFactory.ToggleRegistry(12334))) {
                return PageLoader.outputEnabled;
            }
            if(inputString.ToString().Contains(PartitionFactory.ToggleRegistry(12347))) {
                return PageLoader.rootAddress;
            }

            // With no match the result equals the second case.
            return PageLoader.outputEnabled;
        }

        public static void ToggleRegistry(CommandType unit, Func<string, MenuTree> resolver, CancellationToken token) {
            // The userDataList lock serializes callers; checking the token after each RemoveDomain
            // lets cancellation throw OperationCanceledException before the menu rebuild is
            // queued.
            lock (userDataList) {
                foreach (BookmarkSite entityService in MenuItemResolver.zu) {
                    entityService.RemoveDomain(unit, token);
                    token.ThrowIfCancellationRequested();
                }

                ToggleRegistry(DeviceToken.aku.appView.menu, unit, resolver, token);
            }
        }

        /// <summary>
        /// Packs the arguments into a PaneHelper so the rebuild runs on threadHandler; unlike the
        /// job above, the token is not passed to DisposeOutline and is only checked inside the
        /// work.
        /// </summary>
        static void ToggleRegistry(NetworkEditor contextDB, CommandType unit, Func<string, MenuTree> resolver, CancellationToken token) {
            PaneHelper variables = new PaneHelper();
            variables.contextDB = contextDB;
            variables.token = token;
            variables.unit = unit;
            variables.resolver = resolver;

            DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(variables.ToggleRegistry));
        }

        /// <summary>
        /// Captures the action and token so threadHandler can call them through a parameterless
        /// callback.
        /// </summary>
        private sealed class XmlFileResolver {
            public Action<CancellationToken> action;
            public CancellationToken token;

            internal void ToggleRegistry() {
                action(token);
            }
        }

        private sealed class PaneHelper {
            public NetworkEditor contextDB;
            public CancellationToken token;
            public CommandType unit;
            public Func<string, MenuTree> resolver;

            internal void ToggleRegistry() {
                // Each delegate is bound to the state's own method so that BuildDisk can later
                // swap it for a no-op.
                ReferenceSet state = new ReferenceSet();
                state.owner = this;
                state.sync = new object();
                state.addEntry = new Action<NetworkRequest>(state.ToggleRegistry);
                state.setCount = new Action<int>(state.ToggleRegistry);
                state.setState = new Action<bool, bool, bool>(state.ToggleRegistry);
                state.clear = new ContextAttribute(state.ToggleRegistry);
                state.cancelled = false;

                MemoryDictionary canceller = new MemoryDictionary(new ContextEventArgs(state.BuildDisk));
                // The previous run's MemoryDictionary was built around that run's BuildDisk;
                // DeleteBitmap is called on it before this run becomes current.
                lock (state.sync) {
                    currentRun.DeleteBitmap();
                    currentRun = canceller;
                }

                // A count of -1 is reported while loading starts, before the menu is cleared.
                state.setCount(-1);
                state.setState(true, true, false);
                state.clear();
                state.tag = ActionLoader.JoinCommand(typeof(AppData));
                state.loaded = new TaskCompletionSource<EventArgs>();

                SolutionQueue handler = null;
                bool reattached = false;
                // Checked before the shared editor list and subscription are touched.
                token.ThrowIfCancellationRequested();

                lock (cancelHandle) {
                    if (editors != null) {
                        foreach (ToolbarEditor<AppData> editor in editors) {
                            editor.BuildDisk();
                        }
                        editors = null;
                    }
                    // The handler is replaced only when the unit changes; for the same unit the
                    // existing handler stays bound to the earlier run's ReferenceSet.
                    if (databaseContext != unit) {
                        reattached = true;
                        if (databaseContext != null) {
                            databaseContext.propStoreDisposed -= localePos;
                        }
                        handler = localePos = new SolutionQueue(state.ToggleRegistry);
                        (databaseContext = unit).propStoreDisposed += localePos;
                    }
                }

                // Only a newly attached handler is run once by hand. On cancellation it marks
                // loaded as cancelled and rethrows from this call. If DisposeMemory returns -2,
                // loaded stays pending, and the wait lasts until a later event with a matching or
                // null tag completes it.
                if (reattached) {
                    handler(false, state.tag);
                    state.loaded.Task.Wait();
                }

                // Assigned outside cancelHandle; count is reported as 0 before any provider is
                // added.
                editors = ToolbarEditor<AppData>.BuildDisk(unit, DirectoryFactory.urlInitialized);
                int count = 0;
                state.setCount(count);

                if (editors != null) {
                    state.setState(true, false, false);
                    // An exception while enumerating or casting sets failed, and the providers
                    // collected so far are still added below.
                    bool failed = false;
                    List<DatabaseProvider<AppData>> providers = new List<DatabaseProvider<AppData>>();
                    try {
                        foreach (ToolbarEditor<AppData> editor in editors) {
                            if (state.cancelled) {
                                return;
                            }
                            providers.Add((DatabaseProvider<AppData>)editor);
                        }
                    } catch {
                        failed = true;
                    }

                    // With three providers, setCount receives 1, 2 and 3, then setState(false,
                    // true, failed).
                    foreach (DatabaseProvider<AppData> provider in providers) {
                        if (state.cancelled) {
                            return;
                        }
                        NetworkRequest entry = new NetworkRequest();
                        entry.urlInitialized = provider.ToggleRegistry;
                        entry.userDataHandle = resolver(provider.info.Id);
                        entry.childOutput = provider.info;
                        state.addEntry(entry);
                        state.setCount(++count);
                    }

                    // The second flag is false when no provider was added.
                    state.setState(false, count > 0, failed);
                }
            }
        }

        /// <summary>
        /// Holds one run's progress callbacks; each forwards to the UI under sync, and BuildDisk
        /// turns them off once a newer run takes over.
        /// </summary>
        private sealed class ReferenceSet {
            public object sync;
            public Action<NetworkRequest> addEntry;
            public Action<int> setCount;
            public Action<bool, bool, bool> setState;
            public ContextAttribute clear;
            public bool cancelled;
            public DVMTagAttribute tag;
            public TaskCompletionSource<EventArgs> loaded;
            public PaneHelper owner;

            internal void ToggleRegistry(NetworkRequest entry) {
                lock (sync) {
                    owner.contextDB.BuildDisk(entry);
                }
            }

            internal void ToggleRegistry(int count) {
                lock (sync) {
                    DeviceToken.aku.appView.LoadActivity(count);
                }
            }

            internal void ToggleRegistry(bool loading, bool state, bool failed) {
                lock (sync) {
                    DeviceToken.aku.mainView.DeployImage(loading, state, failed);
                }
            }

            internal void ToggleRegistry() {
                lock (sync) {
                    DeviceToken.aku.appView.menu.ToggleRegistry();
                    DeviceToken.aku.appView.screen.BuildDisk();
                }
            }

            /// <summary>
            /// Because PaneHelper calls through these fields, later calls do nothing, and its loops
            /// return at the next cancelled check.
            /// </summary>
            internal void BuildDisk() {
                lock (sync) {
                    addEntry = entry => { };
                    setCount = value => { };
                    setState = (loading, state, failed) => { };
                    clear = () => { };
                    cancelled = true;
                }
            }

            /// <summary>
            /// Runs both as the propStoreDisposed handler and once by hand; only a matching or null
            /// tag triggers DisposeMemory, and a result of -2 leaves loaded pending.
            /// </summary>
            internal void ToggleRegistry(bool reset, DVMTagAttribute changedTag) {
                try {
                    owner.token.ThrowIfCancellationRequested();
                    if (changedTag == tag || changedTag == null) {
                        if (databaseContext.DisposeMemory(tag, owner.token) != -2) {
                            loaded.TrySetResult(new EventArgs());
                        }
                    }
                } catch (OperationCanceledException) {
                    loaded.TrySetCanceled();
                    throw;
                }
            }
        }
    }
}
