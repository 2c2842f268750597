/*
 * Builds a tree of BackupItemVM nodes from the directory and file view models that a CommandType
 * set supplies, and hangs each domain's items under a chain of nodes for that domain. RemoveDomain
 * subscribes to the set's change event and, on a first load, hands a fetch-and-rebuild to
 * EditorOptions.ThreadHandler. The rebuild clears every lookup map and creates the domain chains.
 * It then attaches directories in repeated passes and attaches files, building placeholder folders
 * for anything whose parent never appears. The maps axx, axy, axz, nodesByPath, userDataList and
 * cancelHandle are rebuilt together under rebuildLock, and the finished node list goes to the
 * plugin context, so ReduceAssistant must run before any load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace merged
{
    public class ComponentResolver : BookmarkSite, LineProvider
    {
        

        /// <summary>
        /// Set by ReduceAssistant; the loading path and every rebuild call into it, so it must be
        /// set before RemoveDomain loads a set.
        /// </summary>
        private PluginInvoker context;

        

        /// <summary>
        /// ayc and ayd are both taken from element 0 of what PathSet.CloseEditor returns for the
        /// set, once per successful load.
        /// </summary>
        protected OutlineInvoker ayc;

        protected OutlineInvoker ayd;

        /// <summary>
        /// The set currently subscribed to; its event is unhooked from changeHandler before a new
        /// set is hooked.
        /// </summary>
        protected CommandType ayf;

        /// <summary>
        /// Becomes true only after both DisposeMemory checks pass; a StartSource set resets it so
        /// the next ordinary set reloads.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Kept so that the exact same delegate instance can be removed from the previous set's
        /// event.
        /// </summary>
        private SolutionQueue changeHandler;

        /// <summary>
        /// Lazily built set of lowercased manifest hashes of selected files; set to null whenever a
        /// created item raises PropertyChanged.
        /// </summary>
        private HashSet<string> selectedHashes;

        /// <summary>
        /// Child node to parent node, filled only when both ends are non-null.
        /// </summary>
        protected Dictionary<norbera.presenter.BackupItemVM, norbera.presenter.BackupItemVM> axx = new Dictionary<norbera.presenter.BackupItemVM, norbera.presenter.BackupItemVM>();

        /// <summary>
        /// Parent node to its children in registration order; the reverse direction of axx.
        /// </summary>
        protected Dictionary<norbera.presenter.BackupItemVM, List<norbera.presenter.BackupItemVM>> axy = new Dictionary<norbera.presenter.BackupItemVM, List<norbera.presenter.BackupItemVM>>();

        /// <summary>
        /// Node to the view model it stands for; domain-chain nodes map to null unless the rebuild
        /// later gives a domain leaf a source.
        /// </summary>
        protected Dictionary<norbera.presenter.BackupItemVM, norbera.presenter.DataViewModels.FSBase> axz = new Dictionary<norbera.presenter.BackupItemVM, norbera.presenter.DataViewModels.FSBase>();

        /// <summary>
        /// Keys come from the four-argument AllocateDisk (domain, separator, path); holds placed
        /// directories, files and placeholder folders.
        /// </summary>
        private Dictionary<string, norbera.presenter.BackupItemVM> nodesByPath = new Dictionary<string, norbera.presenter.BackupItemVM>();

        /// <summary>
        /// Domain string to the last node of its domain chain, which is the parent of that domain's
        /// top-level items.
        /// </summary>
        private Dictionary<string, norbera.presenter.BackupItemVM> userDataList = new Dictionary<string, norbera.presenter.BackupItemVM>();

        

        /// <summary>
        /// Joined prefixes of a domain's parts to their chain node, so domains with the same
        /// leading parts share those nodes.
        /// </summary>
        private Dictionary<string, norbera.presenter.BackupItemVM> cancelHandle = new Dictionary<string, norbera.presenter.BackupItemVM>();
        

        /// <summary>
        /// Every registered node in registration order; EnableFile passes exactly this list on.
        /// </summary>
        private List<SolutionInfo> nodes = new List<SolutionInfo>();

        /// <summary>
        /// Guards subscription and loading; the map rebuild is guarded separately by rebuildLock.
        /// </summary>
        private object syncRoot = new object();    

        /// <summary>
        /// Cached tags, compared by == against incoming change tags and used to fetch items from
        /// the set.
        /// </summary>
        private norbera.presenter.DVMTagAttribute directoryTag = ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.DirectoryVM));

        private norbera.presenter.DVMTagAttribute fileTag = ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.FileVM));

        private object rebuildLock = new object();

        public virtual void ReduceAssistant(PluginInvoker pluginContext)
        {
            context = pluginContext;
        }

        /// <summary>
        /// userDataHandle is used as a dictionary key, so it must be non-null; the node joins nodes
        /// even when it has no parent.
        /// </summary>
        private void AllocateDisk(SolutionInfo node, norbera.presenter.DataViewModels.FSBase source)
        {
            if (node == null)
            {
                throw new ArgumentNullException();
            }
            if (node.urlInitialized != null && node.userDataHandle != null)
            {
                if (!axy.ContainsKey(node.urlInitialized))
                {
                    axy[node.urlInitialized] = new List<norbera.presenter.BackupItemVM>();
                }
                axy[node.urlInitialized].Add(node.userDataHandle);
                axx[node.userDataHandle] = node.urlInitialized;
            }
            nodes.Add(node);
            axz[node.userDataHandle] = source;
        }

        /// <summary>
        /// Each call replaces the subscription, but the actual fetch only runs when the set is not
        /// a StartSource and nothing is loaded yet.
        /// </summary>
        public virtual void RemoveDomain(CommandType set, CancellationToken token)
        {
            SelectionStack state = new SelectionStack();
            state.lockCollection = this;
            state.emulatorSet = set;
            state.token = token;
            if (set is FileSite.StartSource)
            {
                loaded = false;
            }
            // Checked again inside the lock because the token may be cancelled while this thread
            // waits for syncRoot.
            token.ThrowIfCancellationRequested();
            lock (syncRoot)
            {
                token.ThrowIfCancellationRequested();
                if (ayf != null)
                {
                    // Without this, the previous set would keep triggering reloads of this
                    // resolver.
                    ayf.propStoreDisposed -= changeHandler;
                }
                changeHandler = new SolutionQueue(state.ToggleRegistry);
                set.propStoreDisposed += changeHandler;
                ayf = set;
                // Nothing more is done for the start-up source or a set that is already loaded.
                // The set is still subscribed.
                if (set is FileSite.StartSource || loaded)
                {
                    return;
                }
                // Paired with ViewMenu(false) at the end of the posted rebuild.
                context.ViewMenu(true);
                // Empty input clears all maps and publishes an empty node list before the real
                // data arrives.
                AllocateDisk(new List<norbera.presenter.DataViewModels.DirectoryVM>(), new List<norbera.presenter.DataViewModels.FileVM>(), token);
                // A negative count for either tag stops here with loaded still false, so a later
                // call tries the load again.
                if (set.DisposeMemory(directoryTag, token) < 0 || set.DisposeMemory(fileTag, token) < 0)
                {
                    return;
                }
                loaded = true;
                ayc = PathSet.CloseEditor(set, PathStream.DisposePackage)[0];
                ayd = PathSet.CloseEditor(set, PathStream.NavigateDisk)[0];
                // Posts the parameterless SelectionStack.ToggleRegistry, which fetches both kinds
                // of items and runs the rebuild under rebuildLock rather than syncRoot.
                EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(state.ToggleRegistry), token);
            }
        }

        /// <summary>
        /// Everything is cleared first, so no node from an earlier load survives. Domain chains
        /// come first so that directory roots can find their domain leaf. Directories come next,
        /// then files, whose parents are by then in nodesByPath.
        /// </summary>
        private void AllocateDisk(IList<norbera.presenter.DataViewModels.DirectoryVM> directories, IList<norbera.presenter.DataViewModels.FileVM> files, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            lock (rebuildLock)
            {
                token.ThrowIfCancellationRequested();
                context.CloseComponent();
                axx.Clear();
                axy.Clear();
                nodesByPath.Clear();
                nodes.Clear();
                userDataList.Clear();
                axz.Clear();
                cancelHandle.Clear();
                // Creates the domain chains and returns a copy that the next overload can sort and
                // shrink without changing the caller's list.
                List<norbera.presenter.DataViewModels.DirectoryVM> sortedDirectories = AllocateDisk(directories);
                AllocateDisk(sortedDirectories);
                AllocateDisk(files);
                token.ThrowIfCancellationRequested();
                // A domain leaf still without a source (no directory with an empty itemPath for
                // that domain) gets a synthetic DirectoryVM with that domain and an empty path,
                // and is flagged error.
                foreach (KeyValuePair<string, norbera.presenter.BackupItemVM> entry in userDataList)
                {
                    if (axz.ContainsKey(entry.Value))
                    {
                        if (axz[entry.Value] != null)
                        {
                            continue;
                        }
                    }
                    axz[entry.Value] = new norbera.presenter.DataViewModels.DirectoryVM(new FunctionLoader
                    {
                        domain = entry.Key,
                        itemPath = ""
                    });
                    entry.Value.error = true;
                }
                // Copies selection from each source onto its node; null sources, such as inner
                // domain-chain nodes, are skipped.
                foreach (KeyValuePair<norbera.presenter.BackupItemVM, norbera.presenter.DataViewModels.FSBase> pair in axz)
                {
                    if (pair.Value != null)
                    {
                        pair.Key.selected = pair.Value.selected;
                    }
                }
                token.ThrowIfCancellationRequested();
                EnableFile(nodes);
            }
        }

        protected virtual void EnableFile(List<SolutionInfo> items)
        {
            context.ExitGroup(items.ToArray());
        }

        /// <summary>
        /// When the sort runs, nodes holds only the DiskLoader entries just created, so they end up
        /// ordered by depth and then display name.
        /// </summary>
        private List<norbera.presenter.DataViewModels.DirectoryVM> AllocateDisk(IEnumerable<norbera.presenter.DataViewModels.DirectoryVM> directories)
        {
            List<norbera.presenter.DataViewModels.DirectoryVM> result = new List<norbera.presenter.DataViewModels.DirectoryVM>();
            foreach (norbera.presenter.DataViewModels.DirectoryVM directory in directories)
            {
                if (!userDataList.ContainsKey(directory.domain))
                {
                    AllocateDisk(directory.domain);
                }
                result.Add(directory);
            }
            nodes.Sort(SortHelpers.Instance.CompareNodes);
            return result;
        }

        private void AllocateDisk(List<norbera.presenter.DataViewModels.DirectoryVM> directories)
        {
            // Each pass attaches the directories whose parent key is already in nodesByPath, and a
            // pass that removes nothing ends the loop. Example: three directories where a child
            // sorts before its parent: pass one attaches two (count 3 to 1), pass two attaches the
            // child (1 to 0).
            directories.Sort(SortHelpers.Instance.CompareDirectories);
            int previousCount = 0;
            while (directories.Count > 0 && directories.Count != previousCount)
            {
                previousCount = directories.Count;
                for (int index = 0; index < directories.Count; index++)
                {
                    if (TryAttach(directories[index]))
                    {
                        // Stepping the index back keeps the loop on the element that slid into
                        // this slot.
                        directories.RemoveAt(index--);
                    }
                }
            }
            // These never found a parent, so they are placed with placeholder folders instead.
            foreach (norbera.presenter.DataViewModels.DirectoryVM directory in directories)
            {
                AllocateDisk(directory);
            }
        }

        /// <summary>
        /// Files get a single attach pass, not repeated passes; the ones left over get placeholder
        /// folders.
        /// </summary>
        private void AllocateDisk(IEnumerable<norbera.presenter.DataViewModels.FileVM> files)
        {
            List<norbera.presenter.DataViewModels.FileVM> sortedFiles = new List<norbera.presenter.DataViewModels.FileVM>();
            foreach (norbera.presenter.DataViewModels.FileVM file in files)
            {
                sortedFiles.Add(file);
            }
            sortedFiles.Sort(SortHelpers.Instance.CompareFiles);
            for (int index = 0; index < sortedFiles.Count; index++)
            {
                if (TryAttach(sortedFiles[index]))
                {
                    sortedFiles.RemoveAt(index--);
                }
            }
            foreach (norbera.presenter.DataViewModels.FileVM file in sortedFiles)
            {
                AllocateDisk(file);
            }
        }

        /// <summary>
        /// Places an item whose parent was not found. Example: itemPath "/a/b/c" gives segments a,
        /// b, c. Depth 0 builds the path "a" plus separator, and depth 1 builds "a", separator,
        /// "b", separator. Each missing key gets a folder flagged error, and c is attached under
        /// the b folder.
        /// </summary>
        private void AllocateDisk(norbera.presenter.DataViewModels.FSBase source)
        {
            if (!userDataList.ContainsKey(source.domain))
            {
                AllocateDisk(source.domain);
            }
            norbera.presenter.BackupItemVM parent = userDataList[source.domain];
            // Trimming the leading '/' keeps the first segment from being empty; Split always
            // yields at least one segment.
            string[] segments = source.itemPath.TrimStart('/').Split('/');
            string key, parentKey;
            for (int depth = 0; depth < segments.Length - 1; depth++)
            {
                string path = "";
                for (int part = 0; part <= depth; part++)
                {
                    // The separator follows every segment, so a placeholder's key ends with it,
                    // while its synthetic DirectoryVM gets the path with any trailing '/' trimmed.
                    path = path + segments[part] + PartitionFactory.ToggleRegistry(7960);
                }
                AllocateDisk(source.domain, path, out key, out parentKey);
                if (!nodesByPath.ContainsKey(key))
                {
                    norbera.presenter.BackupItemVM folder = new norbera.presenter.BackupItemVM
                    {
                        error = true,
                        DisplayName = segments[depth],
                        type = NetworkOptions.fontAvailable
                    };
                    nodesByPath[key] = folder;
                    SolutionInfo node = new SolutionInfo
                    {
                        urlInitialized = parent,
                        userDataHandle = folder
                    };
                    AllocateDisk(node, new norbera.presenter.DataViewModels.DirectoryVM(new FunctionLoader
                    {
                        domain = source.domain,
                        itemPath = path.TrimEnd('/')
                    }));
                }
                // A folder already at that key, placeholder or real, is reused as the parent.
                parent = nodesByPath[key];
            }
            AllocateDisk(source.domain, source.itemPath, out key, out parentKey);
            // The new item overwrites whatever nodesByPath held at its key.
            AllocateDisk(new SolutionInfo
            {
                urlInitialized = parent,
                userDataHandle = (nodesByPath[key] = CreateItem(source))
            }, source);
        }

        /// <summary>
        /// parentKey uses the parent path that PartitionType.ToggleRegistry splits out, with
        /// trailing '/' trimmed, while key uses the raw path. A parent is therefore matched only
        /// when its own itemPath has no trailing '/'.
        /// </summary>
        private void AllocateDisk(string domain, string path, out string key, out string parentKey)
        {
            key = domain + PartitionFactory.ToggleRegistry(21288) + path;
            string parentPath, leafName, rest;
            PartitionType.ToggleRegistry(path, out parentPath, out leafName, out rest);
            parentKey = domain + PartitionFactory.ToggleRegistry(21288) + parentPath.TrimEnd('/');
        }

        /// <summary>
        /// True only for the file or directory tag; fresh tags are computed here rather than
        /// reusing the cached fields.
        /// </summary>
        public bool BuildDisk(norbera.presenter.DVMTagAttribute tag)
        {
            if (!(tag == ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.FileVM))))
            {
                return tag == ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.DirectoryVM));
            }
            return true;
        }

        /// <summary>
        /// Returns the cached set until some item's PropertyChanged clears it; because hashes are
        /// lowercased, two files whose hashes differ only in case count once.
        /// </summary>
        [SpecialName]
        public HashSet<string> get_AllocateDisk()
        {
            if (selectedHashes != null)
            {
                return selectedHashes;
            }
            HashSet<string> hashes = new HashSet<string>(axz.Values
                .Where(SortHelpers.Instance.IsSelectedFile)
                .Select(SortHelpers.Instance.ManifestHashOf));
            selectedHashes = hashes;
            return hashes;
        }

        /// <summary>
        /// The NodeConverter keeps source and item together, so that any PropertyChanged on the
        /// item writes item.selected back to the source and drops the hash cache. Files get type
        /// versionInstance, and anything else gets fontAvailable.
        /// </summary>
        private norbera.presenter.BackupItemVM CreateItem(norbera.presenter.DataViewModels.FSBase source)
        {
            NodeConverter binding = new NodeConverter();
            binding.lockCollection = source;
            binding.owner = this;
            binding.item = new norbera.presenter.BackupItemVM
            {
                DisplayName = binding.lockCollection.name,
                type = binding.lockCollection is norbera.presenter.DataViewModels.FileVM ? NetworkOptions.versionInstance : NetworkOptions.fontAvailable
            };
            binding.item.PropertyChanged += binding.ToggleRegistry;
            return binding.item;
        }

        /// <summary>
        /// An empty itemPath marks a domain root: the domain leaf is reused instead of creating a
        /// node, so userDataList must already hold that domain. Returns false when the parent key
        /// is not yet present, leaving the item for a later pass.
        /// </summary>
        private bool TryAttach(norbera.presenter.DataViewModels.FSBase source)
        {
            string parentKey;
            string key;
            AllocateDisk(source.domain, source.itemPath, out key, out parentKey);
            norbera.presenter.BackupItemVM item = null;
            if (source.itemPath == "")
            {
                item = userDataList[source.domain];
                axz[item] = source;
            }
            else if (nodesByPath.ContainsKey(parentKey))
            {
                item = CreateItem(source);
                AllocateDisk(new SolutionInfo
                {
                    urlInitialized = nodesByPath[parentKey],
                    userDataHandle = item
                }, source);
            }
            if (item != null)
            {
                nodesByPath[key] = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: if ContextManager.fhy yields parts p, q, r, the prefixes p, then p+sep+q, then
        /// all three get DiskLoader nodes at depths 0, 1, 2. Only the last has type uriList. A
        /// second domain with parts p, q, s reuses two nodes and adds one.
        /// </summary>
        private void AllocateDisk(string domain)
        {
            string[] parts = ContextManager.fhy(domain, false);
            norbera.presenter.BackupItemVM parent = null;
            for (int index = 0; index < parts.Length; index++)
            {
                string part = parts[index];
                string path = string.Join(PartitionFactory.ToggleRegistry(7960), parts.Take(index + 1));
                norbera.presenter.BackupItemVM current = cancelHandle.ContainsKey(path) ? cancelHandle[path] : null;
                if (current == null)
                {
                    current = new norbera.presenter.BackupItemVM
                    {
                        type = (index == parts.Length - 1) ? NetworkOptions.uriList : NetworkOptions.variableHandle,
                        DisplayName = part
                    };
                    cancelHandle[path] = current;
                    DiskLoader node = new DiskLoader
                    {
                        depth = index
                    };
                    node.urlInitialized = parent;
                    node.userDataHandle = current;
                    // Registered with a null source; only a domain leaf may get a source later in
                    // the rebuild.
                    AllocateDisk(node, null);
                }
                parent = current;
            }
            userDataList[domain] = parent;
        }

        public string ToggleRegistry
        {
            get
            {
                return PartitionFactory.ToggleRegistry(48142);
            }
        }

        /// <summary>
        /// Property bag for the synthetic DirectoryVMs of placeholder folders and source-less
        /// domain leaves; only domain and itemPath are set for those, so name stays null.
        /// </summary>
        private sealed class FunctionLoader : ConditionSet
        {
            private string lockCollection;
            private string userDataList;
            private string cancelHandle;
            private DateTime lastModifiedValue;
            private string activeColor;

            public string name
            {
                get
                {
                    return lockCollection;
                }
                set
                {
                    lockCollection = value;
                }
            }

            public string itemPath
            {
                get
                {
                    return userDataList;
                }
                set
                {
                    userDataList = value;
                }
            }

            public string domain
            {
                get
                {
                    return cancelHandle;
                }
                set
                {
                    cancelHandle = value;
                }
            }

            public DateTime lastModified
            {
                get
                {
                    return lastModifiedValue;
                }
                set
                {
                    lastModifiedValue = value;
                }
            }

            public string ManifestHash
            {
                get
                {
                    return activeColor;
                }
                set
                {
                    activeColor = value;
                }
            }
        }

        /// <summary>
        /// Records a node's depth in its domain chain, which CompareNodes sorts on first.
        /// </summary>
        private sealed class DiskLoader : SolutionInfo
        {
            public int depth;
        }

        /// <summary>
        /// Captures the resolver, set and token of one RemoveDomain call, so its callbacks act on
        /// the set they were created for.
        /// </summary>
        private sealed class SelectionStack
        {
            public ComponentResolver lockCollection;

            public CommandType emulatorSet;

            public CancellationToken token;

            /// <summary>
            /// Runs under syncRoot; Monitor locks are re-entrant, so RemoveDomain taking syncRoot
            /// again on the same thread does not block. The non-short-circuit &amp; evaluates both
            /// operands, which has no effect here.
            /// </summary>
            internal void ToggleRegistry(bool changed, norbera.presenter.DVMTagAttribute tag)
            {
                lock (lockCollection.syncRoot)
                {
                    if (lockCollection.ayf != null & changed)
                    {
                        // A null tag counts as a change to both kinds of items.
                        if (tag == lockCollection.fileTag || (tag == lockCollection.directoryTag || tag == null))
                        {
                            lockCollection.RemoveDomain(emulatorSet, token);
                        }
                    }
                }
            }

            internal void ToggleRegistry()
            {
                // Cast throws InvalidCastException if the set returns an item of another type for
                // a tag.
                List<norbera.presenter.DataViewModels.DirectoryVM> directories = System.Linq.Enumerable.ToList<norbera.presenter.DataViewModels.DirectoryVM>(System.Linq.Enumerable.Cast<norbera.presenter.DataViewModels.DirectoryVM>((System.Collections.IEnumerable)emulatorSet.BatchBuildStream(lockCollection.directoryTag, token)));
                List<norbera.presenter.DataViewModels.FileVM> files = System.Linq.Enumerable.ToList<norbera.presenter.DataViewModels.FileVM>(System.Linq.Enumerable.Cast<norbera.presenter.DataViewModels.FileVM>((System.Collections.IEnumerable)emulatorSet.BatchBuildStream(lockCollection.fileTag, token)));
                lockCollection.AllocateDisk(directories, files, token);
                token.ThrowIfCancellationRequested();
                // Reached only when the rebuild completes without cancellation.
                lockCollection.context.ViewMenu(false);
            }
        }

        private sealed class SortHelpers
        {
            public static readonly SortHelpers Instance = new SortHelpers();

            /// <summary>
            /// Depth decides first, then a culture-sensitive comparison of DisplayName. Example:
            /// depth 0 "p" sorts before depth 1 "a". When right is not a DiskLoader,
            /// int.CompareTo(null) returns 1, and a null left DisplayName gives 0.
            /// </summary>
            internal int CompareNodes(SolutionInfo left, SolutionInfo right)
            {
                DiskLoader leftLoader = left as DiskLoader;
                DiskLoader rightLoader = right as DiskLoader;
                int byDepth = 0;
                if (leftLoader != null)
                {
                    object rightDepth = null;
                    if (rightLoader != null)
                    {
                        rightDepth = rightLoader.depth;
                    }
                    byDepth = leftLoader.depth.CompareTo(rightDepth);
                }
                if (byDepth != 0)
                {
                    return byDepth;
                }
                return left?.userDataHandle?.DisplayName?.CompareTo(right?.userDataHandle?.DisplayName) ?? 0;
            }

            /// <summary>
            /// Culture-sensitive comparison by name; the left name must be non-null.
            /// </summary>
            internal int CompareDirectories(norbera.presenter.DataViewModels.DirectoryVM left, norbera.presenter.DataViewModels.DirectoryVM right)
            {
                return left.name.CompareTo(right.name);
            }

            internal int CompareFiles(norbera.presenter.DataViewModels.FileVM left, norbera.presenter.DataViewModels.FileVM right)
            {
                return left.name.CompareTo(right.name);
            }

            /// <summary>
            /// Only selected files count; directories and null entries from domain nodes return
            /// false, since is yields false for null.
            /// </summary>
            internal bool IsSelectedFile(norbera.presenter.DataViewModels.FSBase item)
            {
                if (item is norbera.presenter.DataViewModels.FileVM)
                {
                    return item.selected;
                }
                return false;
            }

            /// <summary>
            /// Called only after IsSelectedFile has passed, so the cast here never yields null.
            /// </summary>
            internal string ManifestHashOf(norbera.presenter.DataViewModels.FSBase item)
            {
                return (item as norbera.presenter.DataViewModels.FileVM).native.ManifestHash.ToLower();
            }
        }

        private sealed class NodeConverter
        {
            public norbera.presenter.DataViewModels.FSBase lockCollection;

            public norbera.presenter.BackupItemVM item;

            public ComponentResolver owner;

            /// <summary>
            /// Fires for any property name, not only selection, so every change copies selected
            /// back and invalidates the hash cache.
            /// </summary>
            internal void ToggleRegistry(object sender, PropertyChangedEventArgs e)
            {
                lockCollection.selected = item.selected;
                owner.selectedHashes = null;
            }
        }
    }
}
