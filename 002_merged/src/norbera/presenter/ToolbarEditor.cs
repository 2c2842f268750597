/*
 * Turns each item of type A that a device lists into an editor paired with a per-item view of that
 * same device. The static factory returns a lazy sequence whose explicit state machine reads every
 * A item once, indexes it by Id, and then, one item per step, builds a ToolboxAttribute that wraps
 * the device and registers listing and count providers. Those providers cover the item's related
 * files, the same files re-read as property lists, databases and pictures, and, for a
 * BookmarkSettings device, records from its feeds and data files. ToolboxAttribute answers
 * listings and counts per tag by combining its providers, and re-raises the wrapped device's
 * propStoreDisposed notifications to its own subscribers. Each yielded editor keeps a subscription
 * on the device until its BuildDisk() is called.
 */
using System;
using System.Collections.Generic;
using norbera.presenter.DataViewModels;
using System.Linq;
using Newtonsoft.Json;
using System.Threading;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using merged;
using FileTable = merged.SolutionQueue;

namespace norbera.presenter
{
    public sealed partial class ToolbarEditor<A> : DatabaseProvider<A> where A : norbera.presenter.DataViewModel, norbera.presenter.DeviceTree
    {

        /// <summary>
        /// The per-item wrapper built by the enumerator; ToggleRegistry exposes it and BuildDisk()
        /// releases it.
        /// </summary>
        private readonly ToolboxAttribute lockCollection;
        private A infoValue;

        /// <summary>
        /// Only the enumerator creates editors, and the wrapper passed in already has all its
        /// providers registered.
        /// </summary>
        private ToolbarEditor(A renderContext, ToolboxAttribute itemActionContext) {
            info       = renderContext;
            lockCollection = itemActionContext;
        }

        /// <summary>
        /// Callers that list or count through this property see the item's registered providers
        /// rather than the raw device.
        /// </summary>
        public CommandType ToggleRegistry
        {
            get
            {
                return lockCollection;
            }
        }
        public A info
        {
            get
            {
                return infoValue;
            }
            private set
            {
                infoValue = value;
            }
        }

        /// <summary>
        /// Unsubscribes the wrapper from the device's propStoreDisposed event; until this runs, the
        /// device keeps a reference to the wrapper, and the wrapper keeps re-raising the device's
        /// notifications.
        /// </summary>
        public void BuildDisk() {
            lockCollection.Dispose();
        }

        /// <summary>
        ///   <para>Factory method for creating a <see cref="T:ToolbarEditor`1"/></para>
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ToolbarEditor<A>> BuildDisk(CommandType hmdeviceManager, DirectoryFactory iptgroupDeviceManager= DirectoryFactory.urlInitialized) {
            // State -2 marks a sequence not yet enumerated, so nothing is read from the device
            // until GetEnumerator and the first MoveNext; every new enumeration reads the device
            // again.
            DiskService editors = new DiskService(-2);
            editors.deviceParameter = hmdeviceManager;
            editors.attributesParameter = iptgroupDeviceManager;
            return editors;
        }


        /// <summary>
        /// A CommandType over another CommandType: listings and counts come from providers
        /// registered per tag, while ListTextFile, OrderReference and ListEditor pass straight to
        /// the wrapped device.
        /// </summary>
        private sealed class ToolboxAttribute : CommandType, IDisposable
        {
            /// <summary>
            /// Types whose tags have providers here, filled by the UpdateToolbar overloads; each
            /// type is added once.
            /// </summary>
            public readonly HashSet<Type> registeredTypes = new HashSet<Type>();
            private readonly CommandType lockCollection;
            private readonly FileTable changeHandler;
            private HashSet<DVMTagAttribute> registeredTags = new HashSet<DVMTagAttribute>();

            /// <summary>
            /// Per tag, the providers whose sequences BatchBuildStream concatenates in registration
            /// order.
            /// </summary>
            private Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>> itemProviders = new Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>>();
            /// <summary>
            /// Per tag, the count providers that DisposeMemory combines; each registration adds one
            /// entry here and one in itemProviders.
            /// </summary>
            private Dictionary<DVMTagAttribute, List<Func<int>>> countProviders = new Dictionary<DVMTagAttribute, List<Func<int>>>();
            /// <summary>
            /// Combined with the wrapped device's attributes by bitwise OR in the attributes
            /// property.
            /// </summary>
            public DirectoryFactory extraAttributes;

            private string sourceNameValue;

            /// <summary>
            /// userDataList starts as a no-op so forwarding never invokes null when nobody has
            /// subscribed; the subscription made here lasts until Dispose.
            /// </summary>
            public ToolboxAttribute(CommandType renderContext) {
                userDataList = (a, b) => { };
                changeHandler        = UpdateToolbar;
                lockCollection              = renderContext;
                lockCollection.propStoreDisposed += changeHandler;
            }
            private FileTable userDataList;

            /// <summary>
            /// Removes only the device subscription; registered providers stay usable.
            /// </summary>
            public void Dispose() {
                lockCollection.propStoreDisposed -= changeHandler;
            }

            public DirectoryFactory attributes
            {
                get
                {
                    return lockCollection.attributes | extraAttributes;
                }
            }

            public AspectDesigner ListTextFile
            {
                get
                {
                    return lockCollection.ListTextFile;
                }
            }
            public string sourceName
            {
                get
                {
                    return sourceNameValue;
                }

                set
                {
                    sourceNameValue = value;
                }
            }

            /// <summary>
            /// Lock-free accessors: each pass reads the current delegate, builds the combined or
            /// reduced one, and publishes it with CompareExchange only if nobody changed the field
            /// meanwhile, retrying otherwise.
            /// </summary>
            public event FileTable propStoreDisposed
            {
                add { 
                    FileTable userDataList1 = userDataList;
                    FileTable renderContext;
                    do {
                        renderContext = userDataList1;
                        FileTable itemActionContext = ( FileTable)Delegate.Combine(renderContext, value);
                        userDataList1 = System.Threading.Interlocked.CompareExchange<FileTable>(ref userDataList, itemActionContext, renderContext);
                    } while (userDataList1 != renderContext);
                }
                remove {
                    FileTable userDataList1 = this.userDataList;
                    FileTable renderContext;
                    do {
                        renderContext = userDataList1;
                        FileTable itemActionContext = ( FileTable)Delegate.Remove(renderContext, value);
                        userDataList1 = System.Threading.Interlocked.CompareExchange<FileTable>(ref userDataList, itemActionContext, renderContext);
                    } while (userDataList1 != renderContext);
                }
            }


            /// <summary>
            /// Combines all count providers for the tag: any provider that throws makes the result
            /// -4, otherwise any -2 makes it -2, otherwise positive counts are summed. For example
            /// 3, 0 and 5 give 8; 3, -2 and 5 give -2; a throw beside a -2 gives -4. An
            /// unregistered tag gives 0.
            /// </summary>
            public int DisposeMemory(DVMTagAttribute hmdeviceManager, CancellationToken ct) {
                if (!countProviders.ContainsKey(hmdeviceManager))
                    return 0;
                int[] iptgroupDeviceManager = countProviders[hmdeviceManager].Select(ccc => {
                    try
                    {
                        return ccc();
                    }
                    catch
                    {
                        // A provider's exception is turned into -4 here instead of escaping, so
                        // one failing source cannot abort the others.
                        return -4;
                    }
                }).ToArray();

                if (iptgroupDeviceManager.Any(ccc1 => ccc1 == -4))
                    return -4;

                if (iptgroupDeviceManager.Any(ccc1 => ccc1 == -2))
                    return -2;
                // Negative values other than -2 and -4 are dropped, so 3 and -1 give 3.
                return iptgroupDeviceManager.Where(ccc1 => ccc1 > 0).Sum();
            }

            /// <summary>
            /// Each provider is invoked once here to get its sequence; those sequences may be
            /// deferred, so device reads can happen only when the caller enumerates. An
            /// unregistered tag yields an empty sequence.
            /// </summary>
            public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute hmdeviceManager, CancellationToken ct) {
                return itemProviders.ContainsKey(hmdeviceManager) ? itemProviders[hmdeviceManager].Aggregate(Enumerable.Empty<DataViewModel>(),
                           (ccc, ddd) => ccc.Concat(ddd())) : Enumerable.Empty<DataViewModel>();
            }

            /// <summary>
            /// Returns the live set, so tags registered later also appear to a caller still holding
            /// it.
            /// </summary>
            public IEnumerable<DVMTagAttribute> ReduceEmulator() {
                return registeredTags;
            }

            public bool OrderReference(DVMTagAttribute hmdeviceManager) {
                return lockCollection.OrderReference(hmdeviceManager);
            }

            public void ListEditor(DVMTagAttribute hmdeviceManager) {
                lockCollection.ListEditor(hmdeviceManager);
            }

            /// <summary>
            /// Lists FileVM items of the device converted by descendantDeviceManager, keeping those
            /// whose lowercased manifest hash is in manifestHashes and whose path ends with one of
            /// the suffixes. The filter runs on the converted item, and EndsWith here is
            /// case-sensitive, so ".plist" matches "a/Info.plist" but not "a/Info.PLIST".
            /// </summary>
            public void UpdateToolbar(Type hmdeviceManager, IEnumerable<string> argsDeviceManager, Func<DataViewModel, DataViewModel> descendantDeviceManager, HashSet<string> manifestHashes) {
                Func<DataViewModel, bool> filter = item => {
                    FileVM fpwTag = item as FileVM;
                    if (manifestHashes.Contains(fpwTag.native.ManifestHash.ToLower()))
                    {
                        return argsDeviceManager.Any(suffix => fpwTag.native.itemPath.EndsWith(suffix));
                    }
                    return false;
                };
                UpdateToolbar(typeof(FileVM), hmdeviceManager, descendantDeviceManager, filter);
            }


            /// <summary>
            /// Registers a view of the source type's items under the target type's tag: each item
            /// is converted, then optionally filtered. Repeating a call with the same types adds a
            /// second provider, so the items would be listed twice.
            /// </summary>
            public void UpdateToolbar(Type hmdeviceManager, Type iptgroupDeviceManager, Func<DataViewModel, DataViewModel> descendantDeviceManager, Func<DataViewModel, bool> filter= null, Func<int> countProvider= null) {
                DVMTagAttribute sourceTag = merged.ActionLoader.JoinCommand(hmdeviceManager);
                DVMTagAttribute targetTag = merged.ActionLoader.JoinCommand(iptgroupDeviceManager);
                if (!registeredTags.Contains(targetTag))
                    registeredTags.Add(targetTag);
                if (!registeredTypes.Contains(iptgroupDeviceManager))
                    registeredTypes.Add(iptgroupDeviceManager);
                if (!itemProviders.ContainsKey(targetTag))
                    itemProviders[targetTag] = new List<Func<IEnumerable<DataViewModel>>>();
                if (!countProviders.ContainsKey(targetTag))
                    countProviders[targetTag] = new List<Func<int>>();

                // Nothing is cached; every call reads the source listing from the wrapped device
                // again.
                Func<IEnumerable<DataViewModel>> provider = () => {
                    IEnumerable<DataViewModel> ddd = lockCollection.BatchBuildStream(sourceTag, CancellationToken.None).Select(descendantDeviceManager);
                    return filter == null ? ddd : ddd.Where(filter);
                };
                itemProviders[targetTag].Add(provider);
                // Without a filter the count is the device's own count for the source tag; with
                // one, it counts this wrapper's whole listing for the target tag, which includes
                // every provider registered under that tag.
                countProviders[targetTag].Add(countProvider ?? (() => filter == null
                    ? lockCollection.DisposeMemory(sourceTag, CancellationToken.None)
                    : BatchBuildStream(targetTag, CancellationToken.None).Count()));
            }

            /// <summary>
            /// Registers a listing under the type's own tag. A supplied getFilesDeviceManager
            /// replaces the default device read entirely, and then filter is not used for the
            /// listing.
            /// </summary>
            public void UpdateToolbar(Type hmdeviceManager, Func<DataViewModel, bool> filter = null, Func<int> countProvider = null, Func<IEnumerable<DataViewModel>> getFilesDeviceManager = null) {
                DVMTagAttribute sourceTag = merged.ActionLoader.JoinCommand(hmdeviceManager);

                if (!registeredTags.Contains(sourceTag))
                    registeredTags.Add(sourceTag);
                if (!registeredTypes.Contains(hmdeviceManager))
                    registeredTypes.Add(hmdeviceManager);
                if (!itemProviders.ContainsKey(sourceTag))
                    itemProviders[sourceTag] = new List<Func<IEnumerable<DataViewModel>>>();
                if (!countProviders.ContainsKey(sourceTag))
                    countProviders[sourceTag] = new List<Func<int>>();

                itemProviders[sourceTag].Add(getFilesDeviceManager ?? (() => {
                    IEnumerable<DataViewModel> ddd = lockCollection.BatchBuildStream(sourceTag, CancellationToken.None);
                    return filter == null ? ddd : ddd.Where(filter);
                }));
                countProviders[sourceTag].Add(countProvider ?? (() => filter == null
               ? lockCollection.DisposeMemory(sourceTag, CancellationToken.None)
               : BatchBuildStream(sourceTag, CancellationToken.None).Count()));
            }

            /// <summary>
            /// Target of the device subscription; passes each notification on to this wrapper's
            /// subscribers with the same arguments.
            /// </summary>
            private void UpdateToolbar(bool torb, DVMTagAttribute ccc) {
                userDataList(torb, ccc);
            }
        }
        private sealed partial class DiskService : IEnumerable<ToolbarEditor<A>>, IEnumerable, IEnumerator<ToolbarEditor<A>>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Besides the states named on MoveNext, -2 marks an enumerable whose GetEnumerator has
            /// not yet been called.
            /// </summary>
            private int state;
            private ToolbarEditor<A> current;
            /// <summary>
            /// Lets the first GetEnumerator on the creating thread reuse this object instead of
            /// allocating another.
            /// </summary>
            private int initialThreadId;
            private CommandType device;
            public CommandType deviceParameter;
            private ToolbarEditor<A>.ToolboxList toolboxList;
            private DirectoryFactory attributes;
            public DirectoryFactory attributesParameter;

            private Type currentType;
            private Type targetType;
            private Type cancelHandle;
            private Type activeColor;
            private Dictionary<string, A>.Enumerator entryEnumerator;

            public DiskService(int initialState) {
                state = initialState;
                initialThreadId = System.Environment.CurrentManagedThreadId;
            }

            /// <summary>
            /// Only a started, unfinished iteration holds the dictionary enumerator, so other
            /// states need no cleanup.
            /// </summary>
            void IDisposable.Dispose() {
                if (state == -3 || state == 1)
                    GenerateConfig();
            }

            private void GenerateConfig() {
                // Set before releasing, so any later MoveNext returns false.
                state = -1;
                entryEnumerator.Dispose();
            }

            /// <summary>
            /// The iterator's body (rewritten: the decompiled one was lost). The items of type A
            /// are read from the device once, on the first call, and kept by Id; each call then
            /// yields one item with a wrapper of the device that lists what belongs to the item:
            /// its related files (matched by lowercased manifest hash, also read as property
            /// lists, databases and pictures) and, when the device is a record source, the records
            /// its related feeds and data name. State 0 starts, -3 runs, 1 has yielded, -1 is done.
            /// </summary>
            bool IEnumerator.MoveNext() {
                try {
                    switch (state) {
                    case 0:
                        // Kept at -1 during setup, so a failure while reading leaves the
                        // enumerator finished and Dispose has nothing to release.
                        state = -1;
                        currentType = typeof(FileVM);
                        targetType = typeof(PlistVM);
                        cancelHandle = typeof(SqliteDatabaseVM);
                        activeColor = typeof(ImageVM);
                        toolboxList = new ToolbarEditor<A>.ToolboxList();
                        toolboxList.emulator = device;
                        toolboxList.tag = merged.ActionLoader.JoinCommand(typeof(A));
                        // This only builds the query; the foreach below runs it, so the whole
                        // listing is read before the first item is yielded.
                        toolboxList.ToggleRegistry();
                        // A later item with the same Id replaces the earlier one.
                        toolboxList.itemsById = new Dictionary<string, A>();
                        foreach (A item in toolboxList.lockCollection)
                            toolboxList.itemsById[(ItemConverters.getId ?? (ItemConverters.getId = ItemConverters.lockCollection.GetId))(item)] = item;
                        entryEnumerator = toolboxList.itemsById.GetEnumerator();
                        state = -3;
                        break;
                    case 1:
                        state = -3;
                        break;
                    default:
                        return false;
                    }

                    if (entryEnumerator.MoveNext()) {
                        KeyValuePair<string, A> entry = entryEnumerator.Current;
                        // A one-element array, so the SelectMany lookups below produce just this
                        // entry's related strings.
                        string[] id = new[] { entry.Key };
                        Assembly owner = new Assembly();
                        owner.toolboxList = toolboxList;
                        // Related files are lowercased here and manifest hashes are lowercased in
                        // Assembly.ToggleRegistry, so "AB12" listed here matches a file whose hash
                        // is "ab12".
                        owner.lockCollection = new HashSet<string>(id.SelectMany(toolboxList.relatedFilesLookup ?? (toolboxList.relatedFilesLookup = toolboxList.ToggleRegistry))
                            .Select(ItemConverters.toLower ?? (ItemConverters.toLower = ItemConverters.lockCollection.ToggleRegistry)));
                        // A new wrapper per item, each subscribed to the device until the yielded
                        // editor's BuildDisk() runs.
                        owner.toolbox = new ToolboxAttribute(device);
                        owner.toolbox.extraAttributes = attributes;
                        owner.toolbox.sourceName = device.sourceName;
                        // FileVM listing narrowed to this item's files; the next three also need a
                        // matching extension, so a matched file at "x/photo.heic" appears under
                        // FileVM and ImageVM only.
                        owner.toolbox.UpdateToolbar(currentType, owner.ToggleRegistry);
                        owner.toolbox.UpdateToolbar(targetType, new[] { ".plist" }, ItemConverters.toPlist ?? (ItemConverters.toPlist = ItemConverters.lockCollection.BuildDisk), owner.lockCollection);
                        owner.toolbox.UpdateToolbar(cancelHandle, new[] { ".sqlite", ".sqlitedb", ".db" }, ItemConverters.userDataList ?? (ItemConverters.userDataList = ItemConverters.lockCollection.RemoveDomain), owner.lockCollection);
                        owner.toolbox.UpdateToolbar(activeColor, new[] { ".jpg", ".jpeg", ".png", ".heic" }, ItemConverters.cancelHandle ?? (ItemConverters.cancelHandle = ItemConverters.lockCollection.EditMenuItem), owner.lockCollection);

                        // Feeds and data are written "kind:flag" and "kind:path", the kind being
                        // a record type's alias; entries of unknown kinds are skipped.
                        owner.viewManager = device as BookmarkSettings;
                        if (owner.viewManager != null) {
                            foreach (string feed in id.SelectMany(toolboxList.userDataList ?? (toolboxList.userDataList = toolboxList.BuildDisk))) {
                                // Splitting into at most two parts keeps any further colons in the
                                // second part: "kind:a:b" gives "kind" and "a:b"; text without a
                                // colon gives one part and is skipped.
                                string[] parts = feed.Split(new[] { ':' }, 2);
                                if (parts.Length < 2 || !AspectEventArgs.childOutput.JoinCommand(parts[0]))
                                    continue;
                                AspectManager aspect = new AspectManager();
                                aspect.lockCollection = parts;
                                aspect.owner = owner;
                                GroupConverter group = new GroupConverter();
                                group.lockCollection = aspect.ToggleRegistry;
                                group.tag = merged.ActionLoader.JoinCommand(AspectEventArgs.childOutput[parts[0]]);
                                group.aspect = aspect;
                                // Registered under the record type's tag with no filter;
                                // GroupConverter supplies both the count and the items.
                                owner.toolbox.UpdateToolbar(AspectEventArgs.childOutput[parts[0]], null, group.ToggleRegistry, group.ExitDockingPane);
                            }
                            foreach (string data in id.SelectMany(toolboxList.cancelHandle ?? (toolboxList.cancelHandle = toolboxList.RemoveDomain))) {
                                string[] parts = data.Split(new[] { ':' }, 2);
                                if (parts.Length < 2 || !AspectEventArgs.childOutput.JoinCommand(parts[0]))
                                    continue;
                                StubStack stack = new StubStack();
                                // Only the path is kept; the kind just selects the record type and
                                // its tag.
                                stack.lockCollection = parts[1];
                                stack.owner = owner;
                                ActivatorSet activator = new ActivatorSet();
                                activator.lockCollection = stack.ToggleRegistry;
                                activator.tag = merged.ActionLoader.JoinCommand(AspectEventArgs.childOutput[parts[0]]);
                                activator.stack = stack;
                                owner.toolbox.UpdateToolbar(AspectEventArgs.childOutput[parts[0]], null, activator.ToggleRegistry, activator.ExitDockingPane);
                            }
                        }

                        // current is replaced on every successful step; the previous editor is not
                        // disposed here.
                        current = new ToolbarEditor<A>(entry.Value, owner.toolbox);
                        state = 1;
                        return true;
                    }

                    // Exhausted: release the dictionary enumerator and mark the iteration done.
                    GenerateConfig();
                    entryEnumerator = default(Dictionary<string, A>.Enumerator);
                    return false;
                } catch {
                    // A failure while running disposes the dictionary enumerator, as the
                    // compiler's fault block does.
                    ((IDisposable)this).Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Returns the last yielded editor, or null before the first successful MoveNext.
            /// </summary>
            ToolbarEditor<A> IEnumerator<ToolbarEditor<A>>.Current
            {
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// A new enumeration needs a new GetEnumerator call, which reads the device again.
            /// </summary>
            void IEnumerator.Reset() {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// The first call on the creating thread returns this object with state 0; a second
            /// call, or one from another thread, gets a fresh DiskService(0), so two enumerations
            /// never share state.
            /// </summary>
            IEnumerator<ToolbarEditor<A>> IEnumerable<ToolbarEditor<A>>.GetEnumerator() {
                DiskService enumerator;
                if (state == -2 && initialThreadId == System.Environment.CurrentManagedThreadId) {
                    state = 0;
                    enumerator = this;
                } else {
                    enumerator = new DiskService(0);
                }
                enumerator.device = deviceParameter;
                enumerator.attributes = attributesParameter;
                return enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator() {
                return ((IEnumerable<ToolbarEditor<A>>)this).GetEnumerator();
            }
        }
        /// <summary>
        /// Shared state for one enumeration: the device, the tag of A, the items indexed by Id, and
        /// cached lookup delegates.
        /// </summary>
        private sealed class ToolboxList
        {
            public IEnumerable<A> lockCollection;
            public CommandType emulator;
            public DVMTagAttribute tag;
            public Dictionary<string, A> itemsById;
            public Func<string, System.Collections.Generic.IEnumerable<string>> relatedFilesLookup;
            public Func<string, System.Collections.Generic.IEnumerable<string>> userDataList;
            public Func<string, System.Collections.Generic.IEnumerable<string>> cancelHandle;


            /// <summary>
            /// Items of the tag that are not of type A are dropped by the as-cast and null check.
            /// </summary>
            internal void ToggleRegistry() {
                this.lockCollection = from ddd in emulator.BatchBuildStream(tag, CancellationToken.None) select ddd as A into ccc
                                      where ccc != null
                                      select ccc;
            }

            /// <summary>
            /// Lookups by Id return an empty sequence for an unknown Id, so SelectMany simply
            /// contributes nothing.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<string> ToggleRegistry(string hmdeviceManager) {
                return itemsById.ContainsKey(hmdeviceManager) ? itemsById[hmdeviceManager].RelatedFiles : Enumerable.Empty<string>();

            }

            internal System.Collections.Generic.IEnumerable<string> BuildDisk(string hmdeviceManager) {
                return itemsById.ContainsKey(hmdeviceManager) ? itemsById[hmdeviceManager].RelatedFeeds : Enumerable.Empty<string>();
            }

            internal System.Collections.Generic.IEnumerable<string> RemoveDomain(string hmdeviceManager) {
                return itemsById.ContainsKey(hmdeviceManager) ? itemsById[hmdeviceManager].RelatedData : Enumerable.Empty<string>();
            }
        }
        /// <summary>
        /// Per-item context shared by every provider registered on that item's wrapper.
        /// </summary>
        private sealed class Assembly
        {
            public HashSet<string> lockCollection;
            public BookmarkSettings viewManager;
            public ToolboxAttribute toolbox;
            public ToolboxList toolboxList;


            public Assembly() {
            }


            /// <summary>
            /// Expects a FileVM; true when its lowercased manifest hash is among the item's related
            /// files.
            /// </summary>
            internal bool ToggleRegistry(DataViewModel gooDeviceManager) {
                return lockCollection.Contains((gooDeviceManager as FileVM).native.ManifestHash.ToLower());
            }
        }
        /// <summary>
        /// Holds a feed entry split into kind and flag name, plus a filter cached on first use.
        /// </summary>
        private sealed class AspectManager
        {
            public string[] lockCollection;
            public Assembly owner;
            public Func<JObject, bool> filter;

            internal IEnumerable<JObject> ToggleRegistry() {
                // Records of the kind are re-read on every call.
                IEnumerable<JObject> records = owner.viewManager.ReduceProcess(lockCollection[0], false, CancellationToken.None);
                return records.Where(filter ?? (filter = ToggleRegistry));
            }

            /// <summary>
            /// Only a JSON boolean true passes: with flag "isActive", true passes while a missing
            /// value, null, the string "true" or 1 do not.
            /// </summary>
            internal bool ToggleRegistry(JObject record) {
                JToken flag = record[lockCollection[1]];
                if (flag != null && flag.Type == JTokenType.Boolean)
                    return flag.Value<bool>();
                return false;
            }
        }

        /// <summary>
        /// Exposes one feed as a count and as a listing under the record type's tag.
        /// </summary>
        private sealed class GroupConverter
        {
            public Func<IEnumerable<JObject>> lockCollection;
            public DVMTagAttribute tag;
            public AspectManager aspect;

            /// <summary>
            /// Each count re-reads the records and applies the flag filter.
            /// </summary>
            internal int ToggleRegistry() {
                return this.lockCollection().Count();
            }

            internal IEnumerable<DataViewModel> ExitDockingPane() {
                // Listing lookups made by ViewMenu go through the per-item wrapper, so nested
                // listings see this item's providers.
                return AspectEventArgs.ViewMenu(aspect.owner.viewManager.UnregisterStore, lockCollection(), tag, new BuilderLayout(aspect.owner.viewManager.Sort), (t, b, ct) => aspect.owner.toolbox.BatchBuildStream(t, ct), aspect.owner.toolboxList.emulator.attributes, CancellationToken.None);
            }
        }
        private sealed class StubStack
        {
            public string lockCollection;
            public Assembly owner;

            internal System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JObject> ToggleRegistry() {
                // Blocks on Result until OpenServer completes; a failing task surfaces as an
                // AggregateException, and content that is not a JSON array makes JArray.Parse
                // throw.
                JArray records = JArray.Parse(ResourceDictionary.ToggleRegistry(owner.viewManager.Sort(lockCollection).OpenServer(CancellationToken.None).Result)) ?? new JArray();
                // Non-object elements are dropped; each call reads and parses the file again.
                return records.Where(ccc => ccc is JObject).Cast<JObject>().ToArray();
            }
        }
        /// <summary>
        /// Exposes one data file as a count and as a listing, in the same way GroupConverter does
        /// for feeds.
        /// </summary>
        private sealed class ActivatorSet
        {
            public Func<IEnumerable<JObject>> lockCollection;
            public DVMTagAttribute tag;
            public StubStack stack;

            internal int ToggleRegistry() {
                return this.lockCollection().Count();
            }

            internal IEnumerable<DataViewModel> ExitDockingPane() {
                return AspectEventArgs.ViewMenu(stack.owner.viewManager.UnregisterStore, lockCollection(), tag, new BuilderLayout(stack.owner.viewManager.Sort), (t, b, ct) => stack.owner.toolbox.BatchBuildStream(t, ct), stack.owner.toolboxList.emulator.attributes, CancellationToken.None);
            }
        }
        /// <summary>
        /// A single instance whose methods back the static delegate fields, which MoveNext fills on
        /// first use.
        /// </summary>
        private sealed class ItemConverters
        {
            public static readonly ItemConverters lockCollection = new ItemConverters();
            public static Func<DataViewModel, A> toItem;
            public static Func<A, bool> isItem;
            public static Func<A, string> getId;
            public static Func<string, string> toLower;
            public static Func<JToken, bool> isObject;
            public static Func<DataViewModel, DataViewModel> toPlist;
            public static Func<DataViewModel, DataViewModel> userDataList;
            public static Func<DataViewModel, DataViewModel> cancelHandle;

            internal A ToggleRegistry(DataViewModel item) {
                return item as A;
            }

            internal bool ToggleRegistry(A item) {
                return item != null;
            }

            internal string GetId(A item) {
                return item.Id;
            }

            internal string ToggleRegistry(string value) {
                return value.ToLower();
            }

            internal bool ToggleRegistry(JToken token) {
                return token is JObject;
            }

            /// <summary>
            /// Each converter expects a FileVM and wraps the same native file in a new view model
            /// of the target kind.
            /// </summary>
            internal DataViewModel BuildDisk(DataViewModel item) {
                return new PlistVM((item as FileVM).native);
            }

            internal DataViewModel RemoveDomain(DataViewModel item) {
                return new SqliteDatabaseVM((item as FileVM).native);
            }

            internal DataViewModel EditMenuItem(DataViewModel item) {
                return new ImageVM((item as FileVM).native);
            }
        }
    }
}
