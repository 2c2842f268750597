using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using norbera.presenter;
using DataViewModels = norbera.presenter.DataViewModels;
using Data = norbera.presenter.Data;

namespace merged
{
internal sealed class AssistantList
{
    private readonly BookmarkToken variableHandle;
    private readonly ComponentToken component;
    public readonly ConditionTree azp;

    // Constructors
    public AssistantList(ComponentToken a)
    {
        this.component = a;
        variableHandle = new BookmarkToken(a.aei);
        // The three delegates let the tree ask this class to open a file, list items as JSON and
        // count items for a category key.
        azp = new ConditionTree(DriveResolver.uriList, new RegistryProvider(FormatMenuItem), new BuilderSerializer(fbm), new TreeNodeLayout(fbn), a.attributes);
        // Each view-model type is tied to its category key here; the tree looks up these keys when
        // it builds, counts or lists a category.
        azp.FormatMenuItem<DataViewModels.FileVM>(VectorStack.eoi);
        azp.FormatMenuItem<DataViewModels.DirectoryVM>(VectorStack.uriList);
        azp.FormatMenuItem<DataViewModels.RestrictionsPinVM>(VectorStack.versionInstance);
        azp.FormatMenuItem<DataViewModels.Appointment>(VectorStack.variableMap);
        azp.FormatMenuItem<DataViewModels.Contact>(VectorStack.lineID);
        azp.FormatMenuItem<DataViewModels.Call>(VectorStack.syncObjectToken);
        azp.FormatMenuItem<DataViewModels.KikMessage>(VectorStack.versionSet);
        azp.FormatMenuItem<DataViewModels.Location>(VectorStack.outputCount);
        azp.FormatMenuItem<DataViewModels.Note>(VectorStack.nextOutput);
        azp.FormatMenuItem<DataViewModels.SnapchatMessage>(VectorStack.outputEnabled);
        azp.FormatMenuItem<DataViewModels.ViberMessage>(VectorStack.userDataInitialized);
        azp.FormatMenuItem<DataViewModels.VoicemailVM>(VectorStack.namesPosition);
        azp.FormatMenuItem<DataViewModels.WeChatMessage>(VectorStack.variableEnabled);
        azp.FormatMenuItem<DataViewModels.WhatsAppMessage>(VectorStack.keywordsHeader);
        azp.FormatMenuItem<DataViewModels.LineMessage>(VectorStack.idAvailable);
        azp.FormatMenuItem<DataViewModels.Sms>(VectorStack.fontInstance);
        azp.FormatMenuItem<DataViewModels.HikeMessage>(VectorStack.cancelEnabled);
        azp.FormatMenuItem<DataViewModels.TinderMessage>(VectorStack.childSyncObject);
        azp.FormatMenuItem<DataViewModels.ImageVM>(VectorStack.messagePosition);
        azp.FormatMenuItem<DataViewModels.VideoVM>(VectorStack.lineList);
        azp.FormatMenuItem<DataViewModels.RecordingVM>(VectorStack.versionEnabled);
        azp.FormatMenuItem<DataViewModels.AppData>(VectorStack.fontAvailable);
        azp.FormatMenuItem<Data.WatchData>(VectorStack.values);
        azp.FormatMenuItem<DataViewModels.BrowserHistory>(VectorStack.rootData);
    }

    // Methods
    [SpecialName]
    public IEnumerable<Type> get_FormatMenuItem()
    {
        return azp.FormatMenuItem();
    }

    public BitmapManager FormatMenuItem(string a)
    {
        ToolbarList toolbarList = null;
        // Paths already in the manifest win; the resolver is only tried for paths the manifest
        // doesn't hold.
        if (component.aei.ecg.fjp(a))
        {
            toolbarList = component.aei.ecg.get_FormatMenuItem(a);
        }
        else
        {
            FunctionStream functionStream = variableHandle.BuildControl(a);
            if (functionStream is BookmarkToken.DockingPaneService)
            {
                toolbarList = (functionStream as BookmarkToken.DockingPaneService).variableHandle;
            }
            else if (functionStream is BookmarkToken.ServerInfo)
            {
                // A resolver-backed stream becomes its own file object and skips the
                // DatabaseLoader/NodeStack wrapping below.
                return (functionStream as BookmarkToken.ServerInfo).SplitImage(component.attributes);
            }
        }
        if (toolbarList is DatabaseLoader)
        {
            return new MemoryStack(toolbarList as DatabaseLoader, component.attributes);
        }
        if (toolbarList != null)
        {
            return new NodeStack(toolbarList, component.attributes);
        }
        // Null when neither the manifest nor the resolver knows the path.
        return null;
    }

    /// <summary>
    /// Files, directories and the restrictions pin are read straight from the manifest; every other
    /// key goes through the VectorStack.eoh factory table, which throws for a key it lacks.
    /// </summary>
    public IEnumerable<JObject> fbm(string a)
    {
        if (a == VectorStack.eoi)
        {
            return component.aei.ecg.get_FormatMenuItem()
                .Where(c => c is DatabaseLoader)
                .Select(c => new MethodCollection<string>(c.get_ConnectLine()))
                .Select(methodCollection => JObject.FromObject(methodCollection));
        }
        if (a == VectorStack.uriList)
        {
            return component.aei.ecg.get_FormatMenuItem()
                .Where(c => c is MethodInfo)
                .Select(c => new PartitionTable<string>(c.get_ConnectLine()))
                .Select(ct => JObject.FromObject(ct));
        }
        if (a == VectorStack.versionInstance)
        {
            string text;
            string text2 = component.aei.FormatMenuItem(out text);
            // No pin value and a matching message in the out text means the category is empty, so
            // an empty array is returned.
            if (text2 == null && text.Contains(WindowSite.FormatMenuItem(58633)))
            {
                return new JObject[0];
            }
            return new JObject[]
            {
                new JObject(new object[]
                {
                    new JProperty(WindowSite.FormatMenuItem(58668), text2),
                    new JProperty(WindowSite.FormatMenuItem(1480), text)
                })
            };
        }
        // The deleted-data flag is read again on each call, so a change in the main view takes
        // effect the next time a category is listed.
        return VectorStack.eoh[a](this.variableHandle, LookForDeletedData).fmb();
    }

    /// <summary>
    /// Counts must match what fbm lists for the same key, so the same three special cases come
    /// first.
    /// </summary>
    public int fbn(string a)
    {
        if (a == VectorStack.eoi)
        {
            return component.aei.ecg.get_FormatMenuItem().Count(c => c is DatabaseLoader);
        }
        if (a == VectorStack.uriList)
        {
            return component.aei.ecg.get_FormatMenuItem().Count(c => c is MethodInfo);
        }
        if (a == VectorStack.versionInstance)
        {
            // The pin counts as one item only when the lookup returns that exact status, otherwise
            // zero.
            return (component.aei.FormatMenuItem() == NetworkContext.fontAvailable) ? 1 : 0;
        }
        int num = 0;
        string text;
        // The count runs inside SymbolType.FormatMenuItem; when that returns false the result is
        // the sentinel -4, not an item count.
        if (!SymbolType.FormatMenuItem(new LineLayout(delegate ()
        {
            num = VectorStack.eoh[a](this.variableHandle, LookForDeletedData).FormatMenuItem();
        }), a, null, WindowSite.FormatMenuItem(58675), out text))
        {
            num = -4;
        }
        return num;
    }

    public int FormatMenuItem(DVMTagAttribute a)
    {
        return azp.fcw(a);
    }

    public IEnumerable<DataViewModel> fbo(DVMTagAttribute a)
    {
        return azp.fcx(a);
    }

    /// <summary>
    /// False when no app instance exists yet, so counting or listing before the main view is up
    /// never searches for deleted data.
    /// </summary>
    private static bool LookForDeletedData()
    {
        var instance = ActivatorResolver.akj;
        if (instance == null)
        {
            return false;
        }
        return instance.get_mainView().get_lookForDeletedData();
    }

    // Nested Types
    private sealed class BookmarkToken : AddinFactory
    {
        private readonly BookmarkStream variableHandle;
        private Func<string, object> resolver;

        // Constructors
        public BookmarkToken(BookmarkStream a)
        {
            variableHandle = a;
        }

        // Properties
        public Func<string, object> back_resolve
        {
            get
            {
                return resolver;
            }
            set
            {
                resolver = value;
            }
        }

        // Methods
        public byte[] GenerateDockingPane(string a, string b)
        {
            // With an empty domain on the first manifest entry, the domain is blanked so the
            // lookup uses the path alone.
            if (!IncreaseServer())
            {
                a = "";
            }
            return PaneInfo.FormatMenuItem(a, b, null);
        }

        public FunctionStream BuildControl(string a)
        {
            // Manifest lookups use the lowercased path; the resolver gets the path as the caller
            // gave it.
            string text = a.ToLower();
            if (back_resolve != null)
            {
                object obj = back_resolve(a);
                // The probe stream only shows that the path resolves; it is disposed and the
                // resolver is called again on each later open.
                if (obj is Stream)
                {
                    ((Stream)obj).Dispose();
                    return new ServerInfo(new ResourceHelper(() => back_resolve(a) as Stream), a);
                }
            }
            if (variableHandle.ecg.fjp(text) && variableHandle.ecg.get_FormatMenuItem(text) is DatabaseLoader)
            {
                return new DockingPaneService(variableHandle.ecg.get_FormatMenuItem(text) as DatabaseLoader);
            }
            return null;
        }

        public FunctionStream BuildControl(string a, string b)
        {
            if (!IncreaseServer())
            {
                a = "";
            }
            return BuildControl(PaneInfo.fgw(a, b, variableHandle.cancelEnabled));
        }

        private bool IncreaseServer()
        {
            // First throws when the manifest is empty.
            return variableHandle.ecg.get_FormatMenuItem().First<ToolbarList>().uriList != "";
        }

        public IEnumerable<FunctionStream> ExtractDeployment()
        {
            IEnumerable<DatabaseLoader> loaders = variableHandle.ecg.get_FormatMenuItem()
                .Where(c => c is DatabaseLoader)
                .Select(c => c as DatabaseLoader);
            // Lazy: the manifest is read only when the caller enumerates, and again on each
            // enumeration.
            foreach (DatabaseLoader loader in loaders)
            {
                yield return new DockingPaneService(loader);
            }
        }

        // Nested Types
        public sealed class ResourceHelper : ClientSet
        {
            private readonly Func<Stream> variableHandle;

            // Constructors
            public ResourceHelper(Func<Stream> a)
            {
                variableHandle = a;
            }

            // Methods
            public async Task<Stream> FormatMenuItem()
            {
                Stream stream = variableHandle();
                if (stream == null)
                {
                    return null;
                }
                // A ContextLayout wrapper gives back its inner stream; a StubSite inner value is
                // awaited first. Any other inner value returns the wrapper itself.
                if (stream is ContextLayout)
                {
                    ContextLayout layout = stream as ContextLayout;
                    if (layout.@file is StubSite)
                    {
                        return await (layout.@file as StubSite).variableHandle;
                    }
                    if (layout.@file is Stream)
                    {
                        return layout.@file as Stream;
                    }
                }
                return stream;
            }

            public void ConnectLine(ulong a)
            {
            }
        }

        public sealed class DockingPaneDesigner : DockingPaneHelper, BitmapManager
        {
            private readonly BookmarkToken.ServerInfo variableHandle;
            private readonly StubList attributes;

            // Constructors
            public DockingPaneDesigner(BookmarkToken.ServerInfo a, StubList b)
            {
                variableHandle = a;
                attributes = b;
            }

            // Properties
            public string PathOnDisk
            {
                get
                {
                    // Resolver-backed files carry no manifest metadata, so path, name, item path
                    // and domain all return the same fixed string.
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            public StubList Attributes
            {
                get
                {
                    return attributes;
                }
            }

            public DateTime lastModified
            {
                get
                {
                    // No stored timestamp exists for these files, so the current time is reported.
                    return DateTime.Now;
                }
            }

            public string name
            {
                get
                {
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            public string itemPath
            {
                get
                {
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            public string domain
            {
                get
                {
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            public string ManifestHash
            {
                get
                {
                    return variableHandle.variableHandle;
                }
            }

            // Methods
            public Task<Stream> FormatAction(CancellationToken a)
            {
                return variableHandle.FormatMenuItem;
            }

            public Task IncreaseServer(string a, CancellationToken b)
            {
                // The task is created but not started; the caller has to call Start, or awaiting
                // it never completes.
                return new Task(() => variableHandle.ToggleDockingPane(a));
            }
        }

        public sealed class ServerInfo : FunctionStream
        {
            public readonly string variableHandle;
            private ResourceHelper resourceHelper;

            // Constructors
            public ServerInfo(ResourceHelper a, string b)
            {
                resourceHelper = a;
                variableHandle = b;
            }

            // Properties
            public Task<Stream> FormatMenuItem
            {
                get
                {
                    return resourceHelper.FormatMenuItem();
                }
            }

            public string Domain
            {
                get
                {
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            public DateTime ConnectLine
            {
                get
                {
                    return DateTime.Now;
                }
            }

            public string Path
            {
                get
                {
                    return WindowSite.FormatMenuItem(6056);
                }
            }

            // Methods
            public DockingPaneDesigner SplitImage(StubList a)
            {
                return new DockingPaneDesigner(this, a);
            }

            public bool ToggleDockingPane(string a)
            {
                bool result;
                try
                {
                    // Blocks on the async open; opening or copying faults surface only as false.
                    Stream result2 = resourceHelper.FormatMenuItem().Result;
                    // OpenWrite doesn't truncate, so an existing longer file keeps its old
                    // trailing bytes.
                    using (System.IO.FileStream fileStream = File.OpenWrite(a))
                    {
                        result2.CopyTo(fileStream);
                    }
                }
                catch
                {
                    result = false;
                    return result;
                }
                result = true;
                return result;
            }
        }

        public sealed class DockingPaneService : FunctionStream
        {
            public readonly DatabaseLoader variableHandle;
            private string pythonManifestHashStore;

            // Constructors
            public DockingPaneService(DatabaseLoader a)
            {
                variableHandle = a;
            }

            // Properties
            public Task<Stream> FormatMenuItem
            {
                get
                {
                    return variableHandle.ConnectLine(CancellationToken.None);
                }
            }

            public string Domain
            {
                get
                {
                    // The DatabaseLoader is read through its ToolbarList base fields for domain
                    // and path.
                    return ((ToolbarList)variableHandle).uriList;
                }
            }

            public DateTime ConnectLine
            {
                get
                {
                    return variableHandle.dzb;
                }
            }

            public string Path
            {
                get
                {
                    return ((ToolbarList)variableHandle).variableHandle;
                }
            }

            public string PythonManifestHashStore
            {
                get
                {
                    return pythonManifestHashStore;
                }
                set
                {
                    pythonManifestHashStore = value;
                }
            }

            // Methods
            [SpecialName]
            public string get_SplitImage()
            {
                return ((ToolbarList)variableHandle).get_ConnectLine();
            }

            public bool ToggleDockingPane(string a)
            {
                // Waits for the export to finish; true is returned on success, and any failure
                // throws out of Wait instead of giving false.
                variableHandle.ConnectLine(a, CancellationToken.None).Wait();
                return true;
            }
        }
    }
}
}
