/*
 * Wraps a CommandType source so that extra view-model producers and counters can be registered per
 * tag and merged, and the constructor pairs such a wrapper with an item of type A. FileOptions
 * forwards the source's change event and flags, and keeps per-tag lists of item producers and
 * counters. Items from those lists are concatenated, and counts are summed unless a counter
 * reports an error code. Helper classes hold the state for those producers: they filter files by
 * manifest hash and suffix, read JSON arrays into JObjects, and map ids to related strings.
 * DeleteBitmap returns a lazy sequence built by PageTree, and QuoteBookmark detaches a wrapper
 * from its source's event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using Newtonsoft.Json.Linq;

namespace merged
{
    public sealed partial class ProcessSettings<A> : QueueSite<A> where A : DataViewModel, BookmarkToken
    {
        /// <summary>
        /// The wrapper owned by this instance; it stays subscribed to its source's event until
        /// QuoteBookmark disposes it.
        /// </summary>
        private readonly FileOptions urlInitialized;

        /// <summary>
        /// Private, so instances are made only from code inside ProcessSettings.
        /// </summary>
        private ProcessSettings(A item, FileOptions options) {
            info = item;
            urlInitialized = options;
        }

        /// <summary>
        /// Exposes the wrapper through its CommandType interface, so callers see the merged items,
        /// counts and flags rather than the plain source.
        /// </summary>
        public CommandType DisposeOutline {
            get {
                return urlInitialized;
            }
        }

        private A userDataHandle;
        public A info {
            get {
                return userDataHandle;
            }
            private set {
                userDataHandle = value;
            }
        }

        /// <summary>
        /// Unhooks the wrapper from the source's propStoreDisposed event, so source notifications
        /// stop reaching subscribers of DisposeOutline; registered producers still read from the
        /// source.
        /// </summary>
        public void QuoteBookmark() {
            urlInitialized.Dispose();
        }

        /// <summary>
        /// Nothing runs here: PageTree is created in state -2 with the arguments stored, and work
        /// starts only when the result is enumerated. Enumerating it twice gives independent
        /// enumerators, since only the first GetEnumerator on the creating thread reuses this
        /// object.
        /// </summary>
        public static IEnumerable<ProcessSettings<A>> DeleteBitmap(CommandType source, DirectoryFactory flags = DirectoryFactory.urlInitialized) {
            return new PageTree(-2) { managerAvailable = source, userDataLength = flags };
        }

        /// <summary>
        /// Holds one item so PublishResource can be passed as a predicate to Any; the item must be
        /// a FileVM for native to be reachable.
        /// </summary>
        private sealed class ComponentDictionary
        {
            public DataViewModel urlInitialized;

            internal bool PublishResource(string suffix)
            {
                return (urlInitialized as FileVM).native.itemPath.EndsWith(suffix);
            }
        }
        /// <summary>
        /// Decorator around a CommandType. Items, counts and the tag list come from its own per-tag
        /// registries, while OrderReference, ListEditor and ListTextFile pass straight to the
        /// source. Tags must be registered through ShowEditor or AttachFile before they are
        /// queried, because unknown tags yield no items and a count of zero.
        /// </summary>
        private sealed class FileOptions : CommandType, IDisposable {
            private readonly CommandType activeLog;
            private readonly SolutionQueue lockMap;
            /// <summary>
            /// Every target type registered through either ShowEditor overload, without duplicates.
            /// </summary>
            public readonly HashSet<Type> currentId;
            /// <summary>
            /// Tags with at least one registration; ReduceEmulator returns this set as it is.
            /// </summary>
            private HashSet<DVMTagAttribute> firstHandler;
            /// <summary>
            /// Per-tag item producers in registration order; BatchBuildStream concatenates their
            /// output.
            /// </summary>
            private Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>> lineSet;
            /// <summary>
            /// Per-tag counters kept alongside lineSet; DisposeMemory combines them.
            /// </summary>
            private Dictionary<DVMTagAttribute, List<Func<int>>> containerCollection;
            /// <summary>
            /// Extra flags ORed into the source's attributes.
            /// </summary>
            public DirectoryFactory pathCollection;
            private string lastContainer;

            /// <summary>
            /// Stateless singleton whose methods back delegates cached in static fields, so each
            /// delegate is built once on first use and then reused by every FileOptions. The
            /// sentinels are -4 for a counter that threw and -2, which DisposeMemory passes through
            /// as its own result.
            /// </summary>
            [System.Serializable]
            internal sealed class CountFunctions
            {
                public static readonly CountFunctions urlInitialized = new CountFunctions();
                /// <summary>
                /// Shared no-op handler that seeds each wrapper's event, so EnableMenuItem can
                /// raise it without a null check even when nobody else has subscribed.
                /// </summary>
                public static SolutionQueue userDataHandle;
                public static Func<Func<int>, int> childOutput;
                public static Func<int, bool> idHandle;
                public static Func<int, bool> managerAvailable;
                public static Func<int, bool> outputEnabled;
                public static Func<IEnumerable<DataViewModel>, Func<IEnumerable<DataViewModel>>, IEnumerable<DataViewModel>> rootAddress;

                internal void LoadActivity(bool flag, DVMTagAttribute tag)
                {
                }

                /// <summary>
                /// Turns any exception from a counter into -4, so one failing counter never aborts
                /// DisposeMemory.
                /// </summary>
                internal int UncheckQueue(Func<int> counter)
                {
                    try { return counter(); }
                    catch { return -4; }
                }

                internal bool UpdateMethod(int count)
                {
                    return count == -4;
                }

                internal bool TestBuilder(int count)
                {
                    return count == -2;
                }

                internal bool DisposePackage(int count)
                {
                    return count > 0;
                }

                /// <summary>
                /// next is called as soon as this runs, so inside Aggregate every producer is
                /// invoked when BatchBuildStream runs, while the sequences themselves are joined
                /// lazily.
                /// </summary>
                internal IEnumerable<DataViewModel> NavigateDisk(IEnumerable<DataViewModel> items, Func<IEnumerable<DataViewModel>> next)
                {
                    return items.Concat(next());
                }
            }

            /// <summary>
            /// Filter for AttachFile: an item passes only when its lowercased ManifestHash is in
            /// urlInitialized and its itemPath ends with one of the suffixes in userDataHandle.
            /// Only the item's hash is lowercased, so an entry such as "AB12" never matches unless
            /// the set uses a case-insensitive comparer.
            /// </summary>
            private sealed class ToolbarInfo
            {
                public IEnumerable<string> userDataHandle;
                public HashSet<String> urlInitialized;

                internal bool DisposeOutline(DataViewModel item)
                {
                    ComponentDictionary match = new ComponentDictionary();
                    match.urlInitialized = item;
                    if (urlInitialized.Contains((match.urlInitialized as FileVM).native.ManifestHash.ToLower()))
                    {
                        return userDataHandle.Any(match.PublishResource);
                    }
                    return false;
                }
            }

            /// <summary>
            /// State of one ShowEditor(sourceType, targetType, ...) registration. userDataHandle is
            /// the source tag read from the wrapped CommandType, and managerAvailable is the target
            /// tag that results are filed under.
            /// </summary>
            private sealed class StreamDictionary
            {
                public FileOptions urlInitialized;
                public DVMTagAttribute userDataHandle;
                public Func<DataViewModel, DataViewModel> childOutput;
                public Func<DataViewModel, bool> idHandle;
                public DVMTagAttribute managerAvailable;

                internal IEnumerable<DataViewModel> AddDomain()
                {
                    // Reads from the wrapped source rather than from this wrapper, so
                    // registrations never feed on each other's output. Each item is mapped through
                    // childOutput, then filtered when a filter is set.
                    IEnumerable<DataViewModel> items = urlInitialized.activeLog.BatchBuildStream(userDataHandle, CancellationToken.None).Select(childOutput);
                    if (idHandle != null)
                    {
                        items = items.Where(idHandle);
                    }
                    return items;
                }

                /// <summary>
                /// Without a filter, the source's own count for the source tag is used as it is.
                /// With a filter, the count comes from enumerating this wrapper's items for the
                /// target tag, which covers every producer registered under that tag.
                /// </summary>
                internal int UncheckEditor()
                {
                    if (idHandle == null)
                    {
                        return urlInitialized.activeLog.DisposeMemory(userDataHandle, CancellationToken.None);
                    }
                    return urlInitialized.BatchBuildStream(managerAvailable, CancellationToken.None).Count();
                }
            }

            /// <summary>
            /// State of one ShowEditor(type, ...) registration, where items are read from the
            /// wrapped source under the same tag they are filed under.
            /// </summary>
            private sealed class NodeStack
            {
                public FileOptions urlInitialized;
                public DVMTagAttribute userDataHandle;
                public Func<DataViewModel, bool> childOutput;

                internal IEnumerable<DataViewModel> QuoteBookmark()
                {
                    IEnumerable<DataViewModel> items = urlInitialized.activeLog.BatchBuildStream(userDataHandle, CancellationToken.None);
                    if (childOutput != null)
                    {
                        items = items.Where(childOutput);
                    }
                    return items;
                }

                /// <summary>
                /// Same counting rule as StreamDictionary.UncheckEditor, with one tag used for both
                /// reading and filing.
                /// </summary>
                internal int DeleteBitmap()
                {
                    if (childOutput == null)
                    {
                        return urlInitialized.activeLog.DisposeMemory(userDataHandle, CancellationToken.None);
                    }
                    return urlInitialized.BatchBuildStream(userDataHandle, CancellationToken.None).Count();
                }
            }

            /// <summary>
            /// Seeds the event with the shared no-op handler, then subscribes lockMap to the inner
            /// source's event so its notifications are raised again here. lockMap holds the same
            /// delegate instance that Dispose later removes.
            /// </summary>
            public FileOptions(CommandType inner) {
                currentId = new HashSet<Type>();
                firstHandler = new HashSet<DVMTagAttribute>();
                lineSet = new Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>>();
                containerCollection = new Dictionary<DVMTagAttribute, List<Func<int>>>();
                propStoreDisposed = CountFunctions.userDataHandle ?? (CountFunctions.userDataHandle = new SolutionQueue(CountFunctions.urlInitialized.LoadActivity));
                lockMap = new SolutionQueue(EnableMenuItem);
                inner.propStoreDisposed += lockMap;
                activeLog = inner;
            }

            public void Dispose() {
                // Removes exactly the lockMap delegate added in the constructor; the registries
                // are left intact.
                activeLog.propStoreDisposed -= lockMap;
            }

            public DirectoryFactory attributes {
                get {
                    return activeLog.attributes | pathCollection;
                }
            }

            public AspectDesigner ListTextFile {
                get {
                    return
                        activeLog.ListTextFile;
                }
            }

            public string sourceName {
                get {
                    return
                        lastContainer;
                }
                set {
                    lastContainer = value;
                }
            }

            public event SolutionQueue propStoreDisposed;

            /// <summary>
            /// Runs every counter for the tag, each wrapped so that an exception yields -4. Any -4
            /// wins, then any -2, and otherwise positive values are summed while zero and other
            /// negatives are ignored. For example, {3, 0, 5} gives 8, {3, -2} gives -2 and {-2, -4}
            /// gives -4. An unregistered tag gives 0, and the token is not used.
            /// </summary>
            public int DisposeMemory(DVMTagAttribute tag, CancellationToken token) {
                if (!containerCollection.ContainsKey(tag))
                    return 0;
                var counts = containerCollection [tag].Select(CountFunctions.childOutput ?? (CountFunctions.childOutput = CountFunctions.urlInitialized.UncheckQueue)).ToArray();
                if (counts.Any(CountFunctions.idHandle ?? (CountFunctions.idHandle = CountFunctions.urlInitialized.UpdateMethod)))
                    return -4;
                if (counts.Any(CountFunctions.managerAvailable ?? (CountFunctions.managerAvailable = CountFunctions.urlInitialized.TestBuilder)))
                    return -2;
                return counts.Where(CountFunctions.outputEnabled ?? (CountFunctions.outputEnabled = CountFunctions.urlInitialized.DisposePackage)).Sum();
            }

            /// <summary>
            /// Returns the output of all producers for the tag, in registration order, one after
            /// another. An unregistered tag gives an empty sequence, and the token is not passed
            /// on.
            /// </summary>
            public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute tag, CancellationToken token) {
                if (!lineSet.ContainsKey(tag))
                    return Enumerable.Empty<DataViewModel>();
                return lineSet [tag].Aggregate(Enumerable.Empty<DataViewModel>(), CountFunctions.rootAddress ?? (CountFunctions.rootAddress = CountFunctions.urlInitialized.NavigateDisk));
            }

            public IEnumerable<DVMTagAttribute> ReduceEmulator() {
                return firstHandler;
            }

            public bool OrderReference(DVMTagAttribute tag) {
                return activeLog.OrderReference(tag);
            }

            public void ListEditor(DVMTagAttribute tag) {
                activeLog.ListEditor(tag);
            }

            /// <summary>
            /// Registers a FileVM-to-targetType conversion whose items are limited by hash and
            /// suffix, following the matching rule in ToolbarInfo.
            /// </summary>
            public void AttachFile(Type targetType, IEnumerable<string> suffixes, Func<DataViewModel, DataViewModel> convert, HashSet<String> hashes) {
                Func<DataViewModel, bool> filter = new ToolbarInfo() { userDataHandle = suffixes, urlInitialized = hashes }.DisposeOutline;
                ShowEditor(typeof(FileVM), targetType, convert, filter);
            }

            /// <summary>
            /// Files a converting producer and its counter under the target type's tag, creating
            /// the tag's lists and recording the tag and type on first use. Repeated calls for the
            /// same target append more producers, so their items are concatenated and their counts
            /// summed. A supplied counter replaces the default count but not the producer.
            /// </summary>
            public void ShowEditor(Type sourceType, Type targetType, Func<DataViewModel, DataViewModel> convert, Func<DataViewModel, bool> filter = null, Func<int> counter = null) {
                var source = new StreamDictionary() { urlInitialized = this, childOutput = convert, idHandle = filter, userDataHandle = sourceType.JoinCommand(), managerAvailable = targetType.JoinCommand() };
                if (!lineSet.ContainsKey(source.managerAvailable))
                    lineSet[source.managerAvailable] = new List<Func<IEnumerable<DataViewModel>>>();
                if (!containerCollection.ContainsKey(source.managerAvailable))
                    containerCollection[source.managerAvailable] = new List<Func<int>>();
                if (!firstHandler.Contains(source.managerAvailable))
                    firstHandler.Add(source.managerAvailable);
                if (!currentId.Contains(targetType))
                    currentId.Add(targetType);
                lineSet [source.managerAvailable].Add(source.AddDomain);
                containerCollection[source.managerAvailable].Add(counter ?? source.UncheckEditor);
            }

            /// <summary>
            /// Files a producer under the type's own tag. A supplied items function replaces the
            /// default read-and-filter of the source, and a supplied counter replaces the default
            /// count; the filter is used only by these defaults.
            /// </summary>
            public void ShowEditor(Type type, Func<DataViewModel, bool> filter = null, Func<int> counter = null, Func<IEnumerable<DataViewModel>> items = null) {
                var node = new NodeStack() { urlInitialized = this, childOutput = filter, userDataHandle = type.JoinCommand() };
                if (!firstHandler.Contains(node.userDataHandle))
                    firstHandler.Add(node.userDataHandle);
                if (!currentId.Contains(type))
                    currentId.Add(type);
                if (!lineSet.ContainsKey(node.userDataHandle))
                    lineSet[node.userDataHandle] = new List<Func<IEnumerable<DataViewModel>>>();
                if (!containerCollection.ContainsKey(node.userDataHandle))
                    containerCollection[node.userDataHandle] = new List<Func<int>>();
                lineSet[node.userDataHandle].Add(items ?? node.QuoteBookmark);
                containerCollection[node.userDataHandle].Add(counter ?? node.DeleteBitmap);
            }

            /// <summary>
            /// Raises the source's notification again, with the same arguments, to this wrapper's
            /// subscribers, including the shared no-op handler.
            /// </summary>
            private void EnableMenuItem(bool flag, DVMTagAttribute tag) {
                propStoreDisposed(flag, tag);
            }
        }

        /// <summary>
        /// Shared context for the JSON-backed producers. It holds the hash set, a BookmarkSettings
        /// that supplies stores, sorting and JSON, the wrapper whose items the loaders return, and
        /// the Assembly whose source gives the flags. The two loader fields cache delegates that
        /// ProjectSettings and FunctionService create on first use.
        /// </summary>
        private sealed class FormTree
        {
            public HashSet<string> urlInitialized;
            public BookmarkSettings userDataHandle;
            public FileOptions childOutput;
            public Assembly idHandle;
            public Func<DVMTagAttribute, bool, CancellationToken, IEnumerable<DataViewModel>> managerAvailable;
            public Func<DVMTagAttribute, bool, CancellationToken, IEnumerable<DataViewModel>> outputEnabled;

            internal bool UncheckEditor(DataViewModel item)
            {
                return urlInitialized.Contains((item as FileVM).native.ManifestHash.ToLower());
            }

            /// <summary>
            /// Both loaders ignore flag and answer from the wrapper's merged items for the tag.
            /// </summary>
            internal IEnumerable<DataViewModel> LoadActivity(DVMTagAttribute tag, bool flag, CancellationToken token)
            {
                return childOutput.BatchBuildStream(tag, token);
            }

            internal IEnumerable<DataViewModel> UncheckQueue(DVMTagAttribute tag, bool flag, CancellationToken token)
            {
                return childOutput.BatchBuildStream(tag, token);
            }
        }

        /// <summary>
        /// Indexes items of type A. LoadActivity reads the tag's items from userDataHandle and
        /// keeps only those that are A, and the three lookups map an id through idHandle to the
        /// item's related files, feeds or data.
        /// </summary>
        private sealed class Assembly
        {
            public IEnumerable<A> urlInitialized;
            public CommandType userDataHandle;
            public DVMTagAttribute childOutput;
            public Dictionary<string, A> idHandle;
            public Func<string, IEnumerable<string>> managerAvailable;
            public Func<string, IEnumerable<string>> outputEnabled;
            public Func<string, IEnumerable<string>> rootAddress;

            internal void LoadActivity()
            {
                IEnumerable<DataViewModel> items = userDataHandle.BatchBuildStream(childOutput, CancellationToken.None);
                // The result is lazy, so the source is queried again each time urlInitialized is
                // enumerated.
                urlInitialized = items
                    .Select(ItemFunctions.userDataHandle ?? (ItemFunctions.userDataHandle = ItemFunctions.urlInitialized.UpdateMethod))
                    .Where(ItemFunctions.childOutput ?? (ItemFunctions.childOutput = ItemFunctions.urlInitialized.TestBuilder));
            }

            /// <summary>
            /// An unknown id gives an empty sequence rather than an exception, and the same holds
            /// for UpdateMethod and TestBuilder.
            /// </summary>
            internal IEnumerable<string> UncheckQueue(string id)
            {
                if (!idHandle.ContainsKey(id))
                {
                    return Enumerable.Empty<string>();
                }

                var files = idHandle [id].RelatedFiles;

                return files;
            }

            internal IEnumerable<string> UpdateMethod(string id)
            {
                if (!idHandle.ContainsKey(id))
                {
                    return Enumerable.Empty<string>();
                }

                var feeds = idHandle [id].RelatedFeeds;
                return feeds;
            }

            internal IEnumerable<string> TestBuilder(string id)
            {
                if (!idHandle.ContainsKey(id))
                {
                    return Enumerable.Empty<string>();
                }

                var data = idHandle [id].RelatedData;

                return data;
            }
        }

        /// <summary>
        /// urlInitialized holds two strings: index 0 is the key passed to ReduceProcess, and index
        /// 1 is the property name tested by the default filter.
        /// </summary>
        private sealed class ServerOptions
        {
            public string[] urlInitialized;
            public FormTree userDataHandle;
            public Func<JObject, bool> childOutput;

            internal IEnumerable<JObject> QuoteBookmark()
            {
                var objects = userDataHandle.userDataHandle.ReduceProcess(urlInitialized[0], false, CancellationToken.None);
                Func<JObject, bool> filter = childOutput;

                if (filter == null)
                {
                    // The default filter is stored back in childOutput, so later calls reuse it.
                    filter = childOutput = DeleteBitmap;
                }

                return objects.Where(filter);
            }

            internal bool DeleteBitmap(JObject obj)
            {
                // Keeps an object only when the named property exists and is the JSON boolean
                // true; a missing property, the string "true" or a number all give false.
                JToken token = obj [urlInitialized[1]];
                if (token == null || token.Type != JTokenType.Boolean)
                {
                    return false;
                }

                return token.Value<bool>();
            }
        }

        /// <summary>
        /// Producer and counter over a JSON list from ServerService. urlInitialized is called
        /// separately by each of them, so counting and producing each read the list again.
        /// </summary>
        private sealed class ProjectSettings
        {
            public Func<IEnumerable<JObject>> urlInitialized;
            public DVMTagAttribute userDataHandle;
            public ServerService childOutput;

            internal int QuoteBookmark()
            {
                return urlInitialized().Count();
            }

            internal IEnumerable<DataViewModel> DeleteBitmap()
            {
                var stores = childOutput.userDataHandle.userDataHandle.UnregisterStore;
                var objects = urlInitialized();
                var tag = userDataHandle;
                var layout = new BuilderLayout(childOutput.userDataHandle.userDataHandle.Sort);
                var loader = childOutput.userDataHandle.outputEnabled;
                if (loader == null)
                {
                    loader = childOutput.userDataHandle.outputEnabled = childOutput.userDataHandle.UncheckQueue;
                }

                // Builds view models from the objects using the source stores, a layout over the
                // Sort lookup, the cached loader and the flags of the Assembly's source.
                return AspectEventArgs.ViewMenu(stores, objects, tag, layout, loader, childOutput.userDataHandle.idHandle.userDataHandle.attributes, CancellationToken.None);
            }
        }

        /// <summary>
        /// Same as ProjectSettings, except that its objects come from ServerOptions and its loader
        /// is FormTree.LoadActivity, cached in managerAvailable.
        /// </summary>
        private sealed class FunctionService
        {
            public Func<IEnumerable<JObject>> urlInitialized;
            public DVMTagAttribute userDataHandle;
            public ServerOptions childOutput;

            internal int QuoteBookmark()
            {
                return urlInitialized().Count();
            }

            internal IEnumerable<DataViewModel> DeleteBitmap()
            {
                var stores = childOutput.userDataHandle.userDataHandle.UnregisterStore;
                var objects = urlInitialized();
                var tag = userDataHandle;
                var layout = new BuilderLayout(childOutput.userDataHandle.userDataHandle.Sort);
                var loader = childOutput.userDataHandle.managerAvailable;
                if (loader == null)
                {
                    loader = childOutput.userDataHandle.managerAvailable = childOutput.userDataHandle.LoadActivity;
                }

                return AspectEventArgs.ViewMenu(stores, objects, tag, layout, loader, childOutput.userDataHandle.idHandle.userDataHandle.attributes, CancellationToken.None);
            }
        }

        private sealed class ServerService
        {
            public string urlInitialized;
            public FormTree userDataHandle;

            internal IEnumerable<JObject> DisposeOutline()
            {
                // Fetches the content named by urlInitialized through Sort and OpenServer, waits
                // for the result and parses it as a JSON array.
                var array = JArray.Parse(AssemblyConverter.UncheckSelection(userDataHandle.userDataHandle.Sort(urlInitialized).OpenServer(CancellationToken.None).Result));

                if (array == null)
                {
                    array = new JArray();
                }

                // Elements that are not objects, such as strings or numbers, are dropped; ToArray
                // fixes the list so that later enumeration does not read it again.
                return array.Where(ItemFunctions.outputEnabled ?? (ItemFunctions.outputEnabled = ItemFunctions.urlInitialized.FreeDevice)).Cast<JObject>().ToArray();
            }
        }

        /// <summary>
        /// Stateless singleton whose methods back the delegates cached in the static fields.
        /// Because it is nested in the generic class, this cache exists separately for each A. The
        /// last three methods wrap a FileVM's native data as a plist, SQLite database or image view
        /// model, and they require items that are FileVM.
        /// </summary>
        [System.Serializable]
        private sealed class ItemFunctions
        {
            public static readonly ItemFunctions urlInitialized = new ItemFunctions();
            public static Func<DataViewModel, A> userDataHandle;
            public static Func<A, bool> childOutput;
            public static Func<A, string> idHandle;
            public static Func<string, string> managerAvailable;
            public static Func<JToken, bool> outputEnabled;
            public static Func<DataViewModel, DataViewModel> rootAddress;
            public static Func<DataViewModel, DataViewModel> userDataLength;
            public static Func<DataViewModel, DataViewModel> parentReason;

            internal A UpdateMethod(DataViewModel item)
            {
                return item as A;
            }

            internal bool TestBuilder(A item)
            {
                return item != null;
            }

            internal string DisposePackage(A item)
            {
                return item.Id;
            }

            internal string NavigateDisk(string text)
            {
                return text.ToLower();
            }

            internal bool FreeDevice(JToken token)
            {
                return token is JObject;
            }

            internal DataViewModel FreeBitmap(DataViewModel item)
            {
                return new PlistVM((item as FileVM).native);
            }

            internal DataViewModel AttachClient(DataViewModel item)
            {
                return new SqliteDatabaseVM((item as FileVM).native);
            }

            internal DataViewModel CloneToolbox(DataViewModel item)
            {
                return new ImageVM((item as FileVM).native);
            }
        }

        private sealed partial class PageTree : IEnumerable<ProcessSettings<A>>, IEnumerable, IEnumerator<ProcessSettings<A>>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Enumeration state: -2 right after DeleteBitmap, 0 once handed out by GetEnumerator
            /// and -1 after CloseConfig; -3 and 1 are the states in which logInstance must be
            /// disposed.
            /// </summary>
            private int urlInitialized;
            private ProcessSettings<A> userDataHandle;
            /// <summary>
            /// Managed thread id of the creator; GetEnumerator reuses this instance only on that
            /// thread.
            /// </summary>
            private int childOutput;
            private CommandType idHandle;
            /// <summary>
            /// managerAvailable and userDataLength hold the arguments given to DeleteBitmap, and
            /// idHandle and rootAddress hold the copies made for each enumerator.
            /// </summary>
            public CommandType managerAvailable;
            private Assembly outputEnabled;
            private DirectoryFactory rootAddress;
            public DirectoryFactory userDataLength;
            private Type parentReason;
            private Type queryHandle;
            private Type idToken;
            private Type optionsInitialized;
            /// <summary>
            /// Enumerator over a Dictionary&lt;string, A&gt;; it is a struct, so CloseConfig
            /// disposes the copy held in this field.
            /// </summary>
            private Dictionary<string, A>.Enumerator logInstance;

            [System.Diagnostics.DebuggerHidden]
            public PageTree(int state)
            {
                urlInitialized = state;
                childOutput = Environment.CurrentManagedThreadId;
            }

            [System.Diagnostics.DebuggerHidden]
            void IDisposable.Dispose()
            {
                int state = urlInitialized;

                // Only states -3 and 1 hold a live dictionary enumerator, so other states need no
                // release.
                if (state == -3 || state == 1)
                {
                    try
                    {
                    }
                    finally
                    {
                        // Placing the call in finally ensures CloseConfig runs and leaves the
                        // state at -1.
                        CloseConfig();
                    }
                }
            }

            private void CloseConfig()
            {
                urlInitialized = -1;
                logInstance.Dispose();
            }

            ProcessSettings<A> IEnumerator<ProcessSettings<A>>.Current {
                [System.Diagnostics.DebuggerHidden]
                get {
                    return userDataHandle;
                }
            }

            [System.Diagnostics.DebuggerHidden]
            void IEnumerator.Reset()
            {
                // The sequence cannot be restarted; calling GetEnumerator again on the
                // DeleteBitmap result gives a fresh enumerator instead.
                throw new NotSupportedException();
            }

            object IEnumerator.Current {
                [System.Diagnostics.DebuggerHidden]
                get {
                    return userDataHandle;
                }
            }

            [System.Diagnostics.DebuggerHidden]
            IEnumerator<ProcessSettings<A>> IEnumerable<ProcessSettings<A>>.GetEnumerator()
            {
                PageTree enumerator;

                // The first request on the creating thread claims this object by moving it from -2
                // to 0. Any later or cross-thread request gets a fresh PageTree, so enumerations
                // never share state.
                if (urlInitialized == -2 && childOutput == Environment.CurrentManagedThreadId)
                {
                    urlInitialized = 0;
                    enumerator = this;
                } else
                {
                enumerator = new PageTree(0);
                }

                // Copies the stored arguments into the enumerator, so each enumeration starts from
                // the values given to DeleteBitmap.
                enumerator.idHandle = managerAvailable;
                enumerator.rootAddress = userDataLength;
                return enumerator;
            }

            [System.Diagnostics.DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                // The non-generic form routes to the generic one, so both follow the same reuse
                // rule.
                return ((IEnumerable<ProcessSettings<A>>)this).GetEnumerator();
            }
        }
    }
}
