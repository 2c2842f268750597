using norbera.presenter;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using merged;
using IconService = merged.IconService;
using MemoryDesigner = merged.MemoryDesigner;
using FileContext = Obneto.FileContext;

namespace XnatExcelImport.BuildClient.Download
{
    /// <summary>
    /// Create instances of this class corresponding to the file/URI types that can be downloaded/read by XNAT.
    /// </summary>
    public abstract class DockingPaneScope : CommandType, BookmarkSettings
    {
        private PartitionScope logMap;

        /// <summary>
        /// The empty delegate lets the event be raised with no subscribers.
        /// </summary>
        public event SolutionQueue propStoreDisposed = delegate { };

        /// <summary>
        /// Parent path that resources in this download can be found at
        /// </summary>
        public readonly string windowCache;

        /// <summary>
        /// Interface to communicate with XNAT.
        /// </summary>
        public OutlineLoader client { get; private set; }

        /// <summary>
        /// Logged in XNAT credentials.
        /// </summary>
        public ConfigContext backup { get; private set; }

        /// <summary>
        /// XNAT session identifier.
        /// </summary>
        public RegistryInvoker device { get; private set; }

        public abstract Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> UnregisterStore { get; }

        public string UncheckPartition => backup.managerAvailable;

        public AspectDesigner ListTextFile => new XmlFileProvider();

        protected DockingPaneScope(string parentPath)
        {
            windowCache = parentPath;
            // Set here because PartitionScope hands owner.attributes to FunctionStream when
            // UnregisterComponent runs.
            attributes = DirectoryFactory.managerAvailable;
        }

        /// <summary>
        /// Accepting every type for every path makes UpdateMethod list each type in turn until one
        /// holds the path.
        /// </summary>
        protected virtual bool CheckConnection(string typeName, string path)
        {
            return true;
        }

        protected void UnregisterComponent(OutlineLoader loader, ConfigContext credentials, RegistryInvoker session)
        {
            // Client, credentials and session must be set before any fetch, since the listing and
            // download delegates read them through the owner when they run.
            client = loader;
            backup = credentials;
            device = session;
            // Calling this again replaces the scope and drops every cached listing and type.
            logMap = new PartitionScope(this);
            // Subscribed before NavigatePane so progress raised during setup already reaches
            // propStoreDisposed.
            logMap.childOutput += BatchBuildCondition;
            NavigatePane(logMap.userDataLength);

            // A null key with done false signals that the scope as a whole was set up.
            propStoreDisposed(false, null);
        }

        private sealed class PartitionScope
        {
            public Dictionary<DVMTagAttribute, int> urlInitialized = new Dictionary<DVMTagAttribute, int>();
            private DockingPaneScope userDataHandle;

            public event SolutionQueue childOutput = delegate { };
            private static string outputEnabled;

            public readonly Partition idHandle;

            /// <summary>
            /// Cached paths on the server, indexed by file extension type.
            /// </summary>
            private readonly Dictionary<string, Dictionary<string, IconService>> managerAvailable;

            private readonly Dictionary<string, JObject[]> rootAddress;
            public readonly FunctionStream userDataLength;

            public PartitionScope(DockingPaneScope owner)
            {
                idHandle = new Partition();
                managerAvailable = new Dictionary<string, Dictionary<string, IconService>>();
                rootAddress = new Dictionary<string, JObject[]>();
                userDataHandle = owner;
                userDataLength = new FunctionStream(owner.UnregisterStore, UpdateMethod, TestBuilder, NavigateDisk, owner.attributes);
            }

            public int UncheckQueue(DVMTagAttribute key, CancellationToken cancellationToken)
            {
                return idHandle.PublishResource(key, userDataLength.FreeDevice, FreeDevice, cancellationToken);
            }

            /// <summary>
            /// Attempt to figure out download type of the file at a URI.
            /// Downloading is expensive, therefore it should be avoided.
            /// </summary>
            /// <param name="path">URI of the file to download</param>
            public IconService UpdateMethod(string path)
            {
                // Check if path is downloaded already?
                string[] cachedTypes = managerAvailable.Keys.ToArray();
                // Every cached type is scanned first, so a path already seen, including one stored
                // under the fallback key below, comes back as the same instance without another
                // server call.
                foreach (string cachedType in cachedTypes)
                {
                    if (managerAvailable[cachedType].ContainsKey(path))
                        return managerAvailable[cachedType][path];
                }

                // Unseen paths.
                foreach (string typeName in userDataHandle.CopyForm().Except(cachedTypes).Where(name => userDataHandle.CheckConnection(name, path)))
                {
                    if (managerAvailable.ContainsKey(typeName) && managerAvailable[typeName].ContainsKey(path))
                        return managerAvailable[typeName][path];
                    IEnumerable<IconService> icons = TestBuilder(typeName, false, CancellationToken.None).SelectMany(json => userDataHandle.BuildIcon(typeName, json));

                    // Entries are keyed by ManifestHash but looked up by path, so a hit needs
                    // ManifestHash to equal the path; with duplicate hashes the last icon wins.
                    var iconsByHash = new Dictionary<string, IconService>();
                    foreach (IconService icon in icons)
                        iconsByHash[icon.ManifestHash] = icon;
                    // The map is stored even when the listing failed or was empty, so this type is
                    // excluded from later calls and is never listed again while this scope lives.
                    managerAvailable[typeName] = iconsByHash;
                    if (managerAvailable[typeName].ContainsKey(path))
                        return managerAvailable[typeName][path];
                }

                // If no part of this uri could be inferred, create a new file.
                if (!managerAvailable.ContainsKey(MemoryDesigner.PublishResource(22099)))
                    managerAvailable[MemoryDesigner.PublishResource(22099)] = new Dictionary<string, IconService>();
                // Paths no type claims are kept under the fixed key from
                // MemoryDesigner.PublishResource(22099), so repeated calls return the same
                // ConfigInvoker.
                Dictionary<string, IconService> uninferred = managerAvailable[MemoryDesigner.PublishResource(22099)];
                var created = new ConfigInvoker(path, userDataHandle);
                uninferred[path] = created;
                return created;
            }

            /// <summary>
            /// Get the json associated with a path.
            /// </summary>
            /// <param name="path">A URI of a resource on the server</param>
            /// <returns>empty, if the json could not be got (or was malformed).</returns>
            public IEnumerable<JObject> TestBuilder(string path, bool ignoreFilter, CancellationToken cancellationToken)
            {
                try
                {
                    return DisposePackage(path).Result.ToArray();
                }
                catch (Exception error)
                {
                    var report = true;

                    // Result wraps failures in AggregateException, so the base exception is taken
                    // to reach the ServerStack status.
                    var serverError = error.GetBaseException() as ServerStack;
                    if (serverError != null)
                    {
                        // An expired session is not reported, but the caller still gets an empty
                        // listing.
                        if (serverError.urlInitialized.urlInitialized == StoreInfo.codes.SESSION_EXPIRED)
                            report = false;
                        error = serverError;
                    }

                    if (report)
                        DialogQueue.FormatMenuItem(error, "");
                    // Callers cannot tell a failed fetch from an empty listing.
                    return new JObject[0];
                }
            }

            /// <summary>
            /// Get the json associated with a path.
            /// </summary>
            /// <param name="path">A URI of a resource on the server</param>
            private Task<IEnumerable<JObject>> DisposePackage(string path)
            {
                Func<Task<IEnumerable<JObject>>> fetch = () => userDataHandle.client.CloseConfig(userDataHandle.device.userDataHandle, path, CancellationToken.None);
                // Only type names from CopyForm are memoized; any other path is fetched from the
                // server on every call.
                if (userDataHandle.CopyForm().Contains(path))
                {
                    var completion = new TaskCompletionSource<IEnumerable<JObject>>();
                    try
                    {
                        if (!rootAddress.ContainsKey(path))
                            rootAddress[path] = fetch().Result.ToArray();
                        completion.SetResult(rootAddress[path]);
                    }
                    catch (Exception error)
                    {
                        completion.TrySetException(error);
                    }
                    return completion.Task;
                }
                return fetch();
            }

            /// <summary>
            /// Download a resource and all sub resources from the URI.
            /// </summary>
            /// <param name="path">A URI of a resource on the server</param>
            /// <param name="ignoreFilter">Ignore the resource config when considering what resources were downloaded.</param>
            /// <param name="cancellationToken">Cancels the download.</param>
            /// <returns>The return code of the download manager.</returns>
            public int NavigateDisk(string path, bool ignoreFilter, CancellationToken cancellationToken)
            {
                // A faulted download becomes return code -4 instead of an exception.
                return userDataHandle.client.SelectFile(userDataHandle.device.userDataHandle, path, cancellationToken).ContinueWith(task => !task.IsFaulted ? task.Result : -4).Result;
            }

            /// <summary>
            /// Progress flows FreeDevice, childOutput, BatchBuildCondition, then propStoreDisposed.
            /// </summary>
            private void FreeDevice(bool done, DVMTagAttribute key)
            {
                childOutput(done, key);
            }
        }

        protected abstract string[] CopyForm();
        protected abstract IEnumerable<IconService> BuildIcon(string p0, JObject p1);

        protected abstract void NavigatePane(FunctionStream p0);

        /// <summary>
        /// Clear all data about the current downloads.
        /// </summary>
        public void TestDockingPane()
        {
            // Does nothing before UnregisterComponent has run.
            if (logMap is not PartitionScope bookmarkInvoker)
                return;
            // A null key clears the state of every download.
            bookmarkInvoker.userDataLength.DisposePackage(null);
        }

        /// <summary>
        /// Clear all data about the current downloads for a single file.
        /// </summary>
        public void ListEditor(DVMTagAttribute key)
        {
            if (logMap is not PartitionScope bookmarkInvoker)
                return;
            bookmarkInvoker.userDataLength.DisposePackage(key);
            bookmarkInvoker.idHandle.JoinCommand(key);
            // Listeners get done false for the cleared key.
            propStoreDisposed(false, key);
        }

        /// <summary>
        /// Requires UnregisterComponent to have run, since logMap is null before that.
        /// </summary>
        public IconService Sort(string path)
        {
            return logMap.UpdateMethod(path);
        }

        /// <summary>
        /// Get information about available sub resources from the URI.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ignoreFilter">Ignore the resource config when considering what resources were downloaded.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>JSON of the directory.</returns>
        public IEnumerable<JObject> ReduceProcess(string path, bool ignoreFilter, CancellationToken cancellationToken)
        {
            return logMap.TestBuilder(path, ignoreFilter, cancellationToken);
        }

        private void BatchBuildCondition(bool done, DVMTagAttribute key)
        {
            propStoreDisposed(done, key);
        }

        public int DisposeMemory(DVMTagAttribute key, CancellationToken cancellationToken)
        {
            // -2 means UnregisterComponent has not run yet.
            if (logMap == null)
                return -2;
            return logMap.UncheckQueue(key, cancellationToken);
        }

        /// <summary>
        /// Return all URIs that this file has downloaded from.
        /// </summary>
        public IEnumerable<DVMTagAttribute> ReduceEmulator()
        {
            // Empty before UnregisterComponent or when no download list exists.
            return logMap?.userDataLength?.AttachClient()?.Select(ActionLoader.JoinCommand) ?? Enumerable.Empty<DVMTagAttribute>();
        }

        /// <summary>
        /// Parent folder of the URI. Not guaranteed to exist.
        /// </summary>
        public DirectoryFactory attributes { get; set; }

        public bool OrderReference(DVMTagAttribute key)
        {
            return DeviceToken.alb.DisposePackage(FileContext.userDataHandle, MemoryDesigner.PublishResource(22074), false);
        }

        public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute key, CancellationToken cancellationToken)
        {
            return logMap.userDataLength.FreeBitmap(key, false, cancellationToken);
        }

        /// <summary>
        /// These formats come deeply embedded and should override the default download folder name to be clearer.
        /// </summary>
        public abstract string sourceName { get; }
    }
}
