/*
 * Base class for a view that loads JSON objects from named sources through an ActionOptions client
 * and turns them into PackageList entries. A subclass supplies the source names, the tag map and
 * the conversion, and must call the protected UpdateToolbar setup method, which builds the nested
 * MenuItemList and its PackageTree. Until then most public members fall back to defaults. Change
 * notifications travel from MenuItemList.Changed through the private UpdateToolbar overload to
 * BuildDisk subscribers, each carrying a loading flag and a tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using Newtonsoft.Json.Linq;
using ClientService;
using merged;
using FileTable = System.Action<bool, norbera.presenter.DVMTagAttribute>;

namespace draranor.mdt.client
{
    public abstract class WindowTree : norbera.EmulatorSet, norbera.ViewManager
    {
        private MenuItemList lockCollection;

        public readonly string ahg;

        public ActionOptions client { get; private set; }
        public ActionSerializer backup { get; private set; }
        public FormCollection device { get; private set; }

        /// <summary>
        /// Throws NullReferenceException if read before the setup call has assigned backup.
        /// </summary>
        public string get_UpdateToolbar() { return backup.activeColor; }

        /// <summary>
        /// MenuItemList's constructor reads EditForm and attributes from this object, so a subclass
        /// must have them ready before calling; the last step tells BuildDisk subscribers that
        /// loading is false, with no tag.
        /// </summary>
        protected void UpdateToolbar(ActionOptions a, ActionSerializer b, FormCollection d)
        {
            client = a;
            backup = b;
            device = d;
            lockCollection = new MenuItemList(this);
            lockCollection.Changed += UpdateToolbar;
            SplitQueue(lockCollection.packageTree);

            changedHandler(false, null);
        }

        public norbera.ComponentTable attributes { get; set; }
        public norbera.MenuItemInfo config { get; set; }

        /// <summary>
        /// A new DialogFactory is created on every read.
        /// </summary>
        public norbera.StubEditor ToggleRegistry { get { return new DialogFactory(); } }

        private FileTable changedHandler;

        protected WindowTree(string a)
        {
            // Starting with a no-op handler keeps changedHandler non-null, so it can be invoked
            // without a null check even after every subscriber has been removed.
            changedHandler = (loading, tag) => { };

            ahg = a;
            attributes = norbera.ComponentTable.previousMessage;
            config = norbera.MenuItemInfo.lockCollection;
        }

        public event FileTable BuildDisk
        {
            add
            {
                // Same lock-free compare-exchange loop as in MenuItemList.Changed: it retries
                // until the swap sees the delegate it read.
                FileTable current = changedHandler;
                FileTable previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked
                        .CompareExchange(
                            ref changedHandler,
                            (FileTable)Delegate.Combine(previous, value),
                            previous);
                }
                while (!ReferenceEquals(current, previous));
            }
            remove
            {
                FileTable current = changedHandler;
                FileTable previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(
                            ref changedHandler,
                            (FileTable)Delegate.Remove(previous, value),
                            previous);
                }
                while (!ReferenceEquals(current, previous));
            }
        }

        public int EditMenuItem(DVMTagAttribute a, CancellationToken b)
        {
            // -2 tells the caller that setup has not run yet.
            if (lockCollection == null) return -2;

            return lockCollection.ToggleRegistry(a, b);
        }

        public bool RemoveSelection(DVMTagAttribute a)
        {
            // The result does not depend on the tag; it comes from a fixed settings list and a
            // string fetched from PartitionFactory.
            return DeviceToken.alb.BuildDisk(ActivitySettings.userDataList, PartitionFactory.ToggleRegistry(20286), false);
        }

        public IEnumerable<DataViewModel> ExitDockingPane(
            DVMTagAttribute a, CancellationToken b)
        {
            // Unlike the null-guarded members, this throws NullReferenceException before setup.
            return lockCollection.packageTree.fio(a,b);
        }

        public IEnumerable<norbera.presenter.DVMTagAttribute> GenerateConfig()
        {
            // Yields an empty sequence when setup has not run or the tree returns no tags.
            return lockCollection?.packageTree?.ToggleRegistry()?.Select(merged.ActionLoader.JoinCommand) ??
                Enumerable.Empty<DVMTagAttribute>();
        }

        public void UpdateToolbar()
        {
            // Passes null to the tree; does nothing before setup.
            lockCollection?.packageTree.ToggleRegistry(null);
        }

        public void SaveAction(DVMTagAttribute a)
        {
            if (lockCollection == null) return;

            // The tag goes to the tree first, then to the settings, and only after both are
            // subscribers notified with loading false.
            lockCollection.packageTree.ToggleRegistry(a);
            lockCollection.settings.ToggleRegistry(a);

            changedHandler(false, a);
        }

        public norbera.presenter.PackageList EnableStore(string a)
        {
            // MenuItemList finds or creates the package; this throws before setup.
            return lockCollection.ToggleRegistry(a);
        }

        public IEnumerable<JObject> ReplaceConfig(string a, CancellationToken b)
        {
            // Blocks until the objects are loaded.
            return lockCollection.ToggleRegistry(a, b);
        }

        private void UpdateToolbar(bool a, DVMTagAttribute b)
        {
            // Target of MenuItemList.Changed; it forwards each change to the BuildDisk
            // subscribers.
            changedHandler(a, b);
        }

        abstract public Dictionary<DVMTagAttribute, Plugin> EditForm { get; }
        /// <summary>
        /// Names of the sources whose objects are cached and searched when a package is looked up
        /// by name.
        /// </summary>
        abstract protected string[] InsertProject();
        /// <summary>
        /// Converts one loaded object of source p0 into the packages it contains.
        /// </summary>
        abstract protected IEnumerable<PackageList> CopyPage(
            string p0, JObject p1);
        abstract protected void SplitQueue(PackageTree p0);
        abstract public string sourceName { get; }

        /// <summary>
        /// Owns the per-view caches and the PackageTree; a new one is created on each setup call.
        /// </summary>
        private sealed class MenuItemList
        {
            public Dictionary<DVMTagAttribute, int> lockCollection = new Dictionary<DVMTagAttribute, int>();

            private WindowTree owner;
            private FileTable changedHandler = (loading, tag) => { };
            public readonly norbera.DatabaseSettings settings = new norbera.DatabaseSettings();
            /// <summary>
            /// Maps a source name to a map from manifest hash to package, plus a fallback bucket
            /// for names that no source provides.
            /// </summary>
            private readonly Dictionary<string, Dictionary<string, norbera.presenter.PackageList>> packagesBySource = new Dictionary<string, Dictionary<string, norbera.presenter.PackageList>>();
            /// <summary>
            /// Objects loaded from sources listed by InsertProject; other sources are fetched again
            /// on each call.
            /// </summary>
            private readonly Dictionary<string, JObject[]> objectCache = new Dictionary<string, JObject[]>();
            public readonly PackageTree packageTree;
            public MenuItemList(WindowTree a)
            {
                owner = a;
                // EditForm and attributes are read here only once, so later changes to
                // owner.attributes don't reach the tree.
                packageTree = new PackageTree(a.EditForm, new BookmarkContext(ToggleRegistry),
                    new OutlineSite(ToggleRegistry), new EmulatorInfo(CountObjects), a.attributes);
            }

            public event FileTable Changed
            {
                add
                {
                    FileTable current = changedHandler;
                    FileTable previous;
                    do
                    {
                        previous = current;
                        current = System.Threading.Interlocked
                            .CompareExchange(
                                ref changedHandler,
                                (FileTable)Delegate.Combine(previous, value),
                                previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove
                {
                    FileTable current = changedHandler;
                    FileTable previous;
                    do
                    {
                        previous = current;
                        current = System.Threading.Interlocked
                            .CompareExchange(
                                ref changedHandler,
                                (FileTable)Delegate.Remove(previous, value),
                                previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            public int ToggleRegistry(DVMTagAttribute a, CancellationToken b)
            {
                return settings.ToggleRegistry(a, packageTree.ToggleRegistry, ToggleRegistry, b);
            }

            public PackageList ToggleRegistry(
                string a)
            {
                // Keys are copied so the same snapshot can exclude already loaded sources later,
                // while the dictionary is being filled.
                var keys = packagesBySource.Keys.ToArray();
                foreach (var key in keys)
                    if (packagesBySource[key].ContainsKey(a))
                        return packagesBySource[key][a];

                {
                    // Loads the remaining sources one at a time, blocking, and stops at the first
                    // that contains the name. For example, with sources x and y where only x is
                    // loaded, a miss in x loads y, and y stays cached for later lookups.
                    foreach (var i in owner.InsertProject().Except(keys))
                    {
                        packagesBySource[i] =
                            ToggleRegistry(i, System.Threading.CancellationToken.None)
                            .SelectMany(item => owner.CopyPage(i, item))
                            .ToDictionary(package => package.get_ManifestHash(), package => package);

                        if (packagesBySource[i].ContainsKey(a)) return packagesBySource[i][a];
                    }
                }

                // A name found nowhere gets a ViewAttribute stored in the fallback bucket, so the
                // next lookup of that name returns the same instance from the first loop.
                if (!packagesBySource.ContainsKey(PartitionFactory.ToggleRegistry(20311)))
                    packagesBySource[PartitionFactory.ToggleRegistry(20311)] =
                        new Dictionary<string, PackageList>();

                return packagesBySource[PartitionFactory.ToggleRegistry(20311)][a] = new norbera.presenter.ViewAttribute(a, owner);
            }

            public IEnumerable<JObject> ToggleRegistry(
                string a, CancellationToken b)
            {
                // Blocks on the load; a failed load surfaces as an AggregateException.
                return LoadObjectsAsync(a).Result.ToArray();
            }

            private Task<IEnumerable<JObject>> LoadObjectsAsync(string a)
            {

                Func<Task<IEnumerable<JObject>>> load = () =>
                    owner.client.ToggleRegistry(owner.device.ezp, a);
                // Sources listed by InsertProject are loaded synchronously once and then served
                // from objectCache, and the task returned is already complete.
                if (owner.InsertProject().Contains(a))
                {
                    var completion = new TaskCompletionSource<IEnumerable<JObject>>();

                    try
                    {
                        if (!objectCache.ContainsKey(a))
                            objectCache[a] = load().Result.ToArray();

                        completion.SetResult(objectCache[a]);
                    }
                    catch (Exception e)
                    {
                        // The exception from Result is stored in the task rather than thrown, so
                        // callers see a faulted task, as on the uncached path.
                        completion.TrySetException(e);
                    }
                    return completion.Task;
                }
                else
                {
                    return load();
                }
            }

            private Task<int> CountObjectsAsync(string a)
            {
                return LoadObjectsAsync(a).ContinueWith(task =>
                {
                    if (task.IsFaulted)
                    {
                        BookmarkCollection.ToggleRegistry(PartitionFactory.ToggleRegistry(20324) + a + PartitionFactory.ToggleRegistry(20389) + task.Exception.ToString(), BookmarkCollection.ActivityDictionary.cancelHandle, null);
                        // -4 tells the caller that the count could not be obtained; the failure is
                        // only logged.
                        return -4;
                    }
                    return task.Result.Count();
                });
            }

            public int CountObjects(string a, CancellationToken b)
            {
                // Cached sources are counted by loading their objects.
                if (owner.InsertProject().Contains(a))
                {
                    return CountObjectsAsync(a).Result;
                }
                // Other sources first ask the client for a count. If that fails, the method logs
                // and falls back to loading and counting the objects, which can itself yield -4.
                // For example, a failed count request followed by a successful load of 7 objects
                // gives 7.
                return owner.client.fsu(owner.device.ezp, a)
                    .ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            BookmarkCollection.ToggleRegistry(PartitionFactory.ToggleRegistry(20424) + a + PartitionFactory.ToggleRegistry(20473) + task.Exception.ToString() + PartitionFactory.ToggleRegistry(20476), BookmarkCollection.ActivityDictionary.cancelHandle, null);
                            return CountObjectsAsync(a).Result;
                        }
                        return task.Result;
                    })
                    .Result;
            }

            /// <summary>
            /// Raises Changed, which WindowTree subscribes to during its setup method.
            /// </summary>
            private void ToggleRegistry(bool a, DVMTagAttribute b) { changedHandler(a, b); }
        }
    }
}
