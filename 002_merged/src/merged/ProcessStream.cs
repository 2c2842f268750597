/*
 * Serves a tree of entries from a TextFileTree to the presenter. The nested DialogQueue resolves
 * paths either to entry wrappers or to streams from an optional back_resolve delegate, and
 * ProcessStream turns those lookups into ConditionSet results and JSON listings. The constructor
 * gives the base class a DialogQueue built over the EditorType's lastTimer. TestBuilder,
 * DisposePackage and NavigateDisk all read that same lastTimer through FreeDevice. UpdateMethod
 * binds a view model type to each section key, and the per-section overrides fall back to the base
 * class for any section they do not handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using norbera.presenter.Data;
using norbera.presenter.DataViewModels;

namespace merged
{
    internal sealed class ProcessStream : BuilderContext
    {
        public ProcessStream(EditorType Methods) : base(Methods, new DialogQueue(Methods.lastTimer))
        {
        }

        #region Revert
        /// <summary>
        /// Lookup layer over one TextFileTree; when back_resolve is set, it is consulted before the
        /// tree's own entries.
        /// </summary>
        sealed class DialogQueue : AddinDictionary
        {
            readonly TextFileTree userDataID;
            public DialogQueue(TextFileTree stack)
            {
                userDataID = stack;
            }

            public Func<string, object> back_resolve { get => previousWindow; set => previousWindow = value; }

            /// <summary>
            /// Clears subcmd when ConnectControl finds no domain on the first entry, so the static
            /// PublishResource is then called with an empty subcommand.
            /// </summary>
            public byte[] SplitNetwork(string subcmd, string path)
            {
                if (!ConnectControl())
                    subcmd = "";

                return TextFileTree.PublishResource(subcmd, path, null);
            }

            /// <summary>
            /// Tree keys are matched in lowercase, so the tree lookup uses lower while back_resolve
            /// receives the path exactly as given.
            /// </summary>
            public DomainInfo Sort(string path)
            {
                string lower = path.ToLower();
                if (back_resolve != null) {
                    // The first stream only proves that back_resolve can supply this path, so it
                    // is disposed at once. The LineStack instead gets a factory that calls
                    // back_resolve again whenever it needs a new stream.
                    var obj = back_resolve(path) as System.IO.Stream;

                    if (obj != null) {
                        obj.Dispose();
                        return new LineStack(new ProjectStack(() => back_resolve(path) as System.IO.Stream), path);
                    }
                }

                // Only ClientOptions entries are wrapped; a key holding another OptionsHelper
                // type, or a missing key, falls through to null.
                if (
                    (
                        (
                            userDataID.userDataID.UncheckEditor(lower)
                            && userDataID.userDataID[lower] is ClientOptions
                        )
                    )
                )
                return new PathConverter((ClientOptions)userDataID.userDataID[lower]);

                return null;
            }

            /// <summary>
            /// Applies the same empty-subcommand rule as SplitNetwork, joins the parts with the
            /// tree's logInstance, then resolves the result through the single-argument Sort.
            /// </summary>
            public DomainInfo Sort(string subcmd, string path)
            {
                if (!ConnectControl())
                    subcmd = "";

                return Sort(TextFileTree.JoinCommand(subcmd, path, userDataID.logInstance));
            }

            /// <summary>
            /// True when the first queued entry has a non-empty userDataHandle; First throws on an
            /// empty queue, so this requires at least one entry.
            /// </summary>
            bool ConnectControl() => (userDataID.userDataID.UncheckQueue.First().userDataHandle != "");
            /// <summary>
            /// Exposes a ClientOptions entry as a DomainInfo; every property except
            /// PythonManifestHashStore reads through to the entry.
            /// </summary>
            public sealed class PathConverter : DomainInfo
            {
                public readonly ClientOptions lineSet;
                string rootAddress;

                public PathConverter(ClientOptions entry)
                {
                    lineSet = entry;
                }

                public Task<System.IO.Stream> DeployProcess(CancellationToken cancel)
                {
                    return lineSet.DisableGroup(cancel);
                }

                public string Domain { get => lineSet.userDataHandle; }
                public string Path { get => lineSet.urlInitialized; }
                public string BatchBuildStream { get => lineSet.ViewMenu; }
                public DateTime DeleteBuilder { get => lineSet.parentReason; }
                public string PythonManifestHashStore { get => rootAddress; set => rootAddress = value; }

                /// <summary>
                /// Blocks until ResolvePane finishes; a failure surfaces from Wait as an exception,
                /// otherwise the result is always true.
                /// </summary>
                public bool ResolveProject(string path, CancellationToken cancel)
                {
                    lineSet.ResolvePane(path, cancel).Wait();
                    return true;
                }
            }


            Func<string, object> previousWindow;
            /// <summary>
            /// Lazily yields one PathConverter per ClientOptions entry, in queue order, and skips
            /// every other entry type.
            /// </summary>
            public IEnumerable<DomainInfo> ClearOutline()
            {
                foreach (var item in userDataID.userDataID.UncheckQueue.Where(c => c is ClientOptions)
                                     .Select(c => c as ClientOptions))
                    yield return new PathConverter(item);
            }
        }
        protected override LineToken UncheckQueue() => LineToken.urlInitialized;
        /// <summary>
        /// Binds each view model type to the section key that DisposePackage, NavigateDisk and the
        /// base class use to serve it.
        /// </summary>
        protected override void UpdateMethod()
        {
            childOutput.JoinSelection<FileVM>(OptionsEventArgs.idHandle);
            childOutput.JoinSelection<DirectoryVM>(OptionsEventArgs.managerAvailable);
            childOutput.JoinSelection<RestrictionsPinVM>(OptionsEventArgs.outputEnabled);
            childOutput.JoinSelection<Appointment>(OptionsEventArgs.queryHandle);
            childOutput.JoinSelection<Contact>(OptionsEventArgs.optionsInitialized);
            childOutput.JoinSelection<Call>(OptionsEventArgs.idToken);
            childOutput.JoinSelection<KikMessage>(OptionsEventArgs.parentReason);
            childOutput.JoinSelection<Location>(OptionsEventArgs.lastContainer);
            childOutput.JoinSelection<Note>(OptionsEventArgs.fontAvailable);
            childOutput.JoinSelection<SnapchatMessage>(OptionsEventArgs.propStoreDisposed);
            childOutput.JoinSelection<ViberMessage>(OptionsEventArgs.childId);
            childOutput.JoinSelection<VoicemailVM>(OptionsEventArgs.dataAvailable);
            childOutput.JoinSelection<WeChatMessage>(OptionsEventArgs.lineSet);
            childOutput.JoinSelection<WhatsAppMessage>(OptionsEventArgs.containerCollection);
            childOutput.JoinSelection<LineMessage>(OptionsEventArgs.userDataLength);
            childOutput.JoinSelection<Sms>(OptionsEventArgs.previousWindow);
            childOutput.JoinSelection<HikeMessage>(OptionsEventArgs.logInstance);
            childOutput.JoinSelection<TinderMessage>(OptionsEventArgs.dataList);
            childOutput.JoinSelection<ImageVM>(OptionsEventArgs.valuesLength);
            childOutput.JoinSelection<VideoVM>(OptionsEventArgs.previousFont);
            childOutput.JoinSelection<RecordingVM>(OptionsEventArgs.lastTimer);
            childOutput.JoinSelection<AppData>(OptionsEventArgs.rootAddress);
            childOutput.JoinSelection<WatchData>(OptionsEventArgs.activeWindow);
            childOutput.JoinSelection<BrowserHistory>(OptionsEventArgs.pathToken);
        }

        /// <summary>
        /// Null when urlInitialized is not an EditorType; the overrides below require it to be one.
        /// </summary>
        protected EditorType FreeDevice => urlInitialized as EditorType;

        public override ConditionSet TestBuilder(string path)
        {
            OptionsHelper rh = null;
            
            // An exact-case match in the tree wins. Only on a miss does the code fall back to
            // userDataHandle.Sort, whose result may be a PathConverter or a stream-backed
            // LineStack.
            if (FreeDevice.lastTimer.userDataID.UncheckEditor(path))
                rh = FreeDevice.lastTimer.userDataID[path];
            else
            { 
                var info = userDataHandle.Sort(path);

                if (info is DialogQueue.PathConverter c)
                    rh = c.lineSet;
                else if (info is LineStack ls)
                    return ls.ReduceEmulator(urlInitialized.attributes);
            }

            // ClientOptions entries get a ServerLoader, which adds size, mode and stream access;
            // any other entry gets a plain ResourceHelper, and a miss returns null.
            if (rh is ClientOptions rhcd)
                return new ServerLoader(rhcd, urlInitialized.attributes);
            else if (rh != null)
                return new ResourceHelper(rh, urlInitialized.attributes);
            else
                return null;
        }

        public override IEnumerable<JObject> DisposePackage (string section, bool is_authority, CancellationToken cancel)
        {
            // These results are lazy queries over the tree, serialized item by item with
            // JObject.FromObject.
            if (section == OptionsEventArgs.idHandle)
                return FreeDevice.lastTimer.userDataID.UncheckQueue.Where(cr => cr is ClientOptions).Select(cr => new ConnectionProvider<string>(cr.ViewMenu)).Select(JObject.FromObject);
            else if (section == OptionsEventArgs.managerAvailable)
                return FreeDevice.lastTimer.userDataID.UncheckQueue.Where(cr => cr is ActionType).Select(cr => new VectorOptions<string>(cr.ViewMenu)).Select(JObject.FromObject);
            else if (section == OptionsEventArgs.outputEnabled)
            {
                // An empty title with a null path yields no rows. Any other combination, including
                // an empty title with a non-null path, yields one object holding both values.
                var title = FreeDevice.lastTimer.SplitCommand(out var path);

                if (title == "" && path == null)
                    return new JObject[0];
                return new JObject [] { new JObject(new JProperty(MemoryDesigner.PublishResource(59115), title), new JProperty(MemoryDesigner.PublishResource(1496), path)) };
            }
            
            return base.DisposePackage(section, is_authority, cancel);
        }

        public override int NavigateDisk(string section, bool is_authority, CancellationToken cancel)
        {
            
            // For the first two sections, the counts match the rows DisposePackage returns; the
            // third section reports 1 only when RegisterDisk returns MenuItemList.idHandle.
            if (section == OptionsEventArgs.idHandle)
                return FreeDevice.lastTimer.userDataID.UncheckQueue.Where(cr => cr is ClientOptions).Count();
            else if (section == OptionsEventArgs.managerAvailable)
                return FreeDevice.lastTimer.userDataID.UncheckQueue.Where(cr => cr is ActionType).Count();
            else if (section == OptionsEventArgs.outputEnabled)
            {
                if (FreeDevice.lastTimer.RegisterDisk() == MenuItemList.idHandle)
                    return 1;
                return 0;
            }
            return base.NavigateDisk(section, is_authority, cancel);
        }
        #endregion
    }
}
