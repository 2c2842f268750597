/*
 * Holds the application's shared static state and runs its start-up and shut-down. Setup
 * initialises ActivityFactory, builds the layout from a factory, maps each data view model tag to
 * icon bytes and fills a FormSite, partly from the command line. It then wires the static services
 * to the layout's views and hooks the main view before calling ActivityFactory.CheckFile. Most
 * static members read idMap, so they depend on setup having run. A pair list that keeps duplicate
 * keys and a stream image loader round it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using System.Reflection;
using norbera.presenter;

namespace merged
{
    public static class DeviceLoader
    {
        public static ContextQueue keywordsID = new ContextQueue();
        public static MethodInvoker InteractionServices = new MethodInvoker();
        public static ControlToken contentType = new ControlToken();
    }

    public static class TextFileContext
    {
        /// <summary>
        /// Dictionary that stores the icon images for DataViewModel types.
        /// </summary>
        public static Dictionary<DVMTagAttribute, byte[]> writer;
        /// <summary>
        /// Set by the layout factory during setup; Platform and the handlers below dereference it.
        /// </summary>
        public static BitmapLayout idMap;
        public static DomainDictionary content;
        public static StoreOptions serializer;
        public static DomainService domainService;

        /// <summary>
        /// These delegates are created the first time they are needed and reused afterwards.
        /// </summary>
        private static ReferenceTree ntextView;
        private static CommandSerializer solutionDir;
        public static readonly int keywordsID = 4;
        public static NodeService nodeService = new NodeService();
        public static StubCollection stubCollection = new StubCollection();
        public static TextFileLoader textFileLoader = new TextFileLoader();

        /// <summary>
        /// Defaults to the OutputColorIdentifier overload that takes a PluginQueue, which just
        /// invokes it.
        /// </summary>
        public static Action<PluginQueue> CheckFile = OutputColorIdentifier;

        public static bool resolver => true;

        /// <summary>
        /// Valid only after setup has assigned idMap.
        /// </summary>
        public static FileTable Platform => idMap.platform;

        /// <summary>
        /// Searches the process's command-line arguments, whose first element is the program path,
        /// and only the first match counts. Example: with [app, -k, v] and key -k, index becomes 2
        /// and values is v; with [app, -k], index 2 equals Count, so values is null but the result
        /// is still true.
        /// </summary>
        private static bool VisualStyleResolverProvider(string key, out string values)
        {
            var args = new List<string>(Environment.GetCommandLineArgs());
            if (args.Contains(key))
            {
                var index = 0;
                for (int i = 0; i < args.Count; i++)
                {
                    if (args[i] == key)
                    {
                        index = i + 1;
                        break;
                    }
                }
                values = index < args.Count ? args[index] : null;
                return true;
            }
            values = null;
            return false;
        }

        /// <summary>
        /// App setup function.
        /// </summary>
        public static void CloseDisk(AspectAttribute attribute, ActivityFactory.PluginToken token, SymbolDictionary<BitmapLayout> layoutFactory, SymbolDictionary<ActivatorQueue> queueFactory)
        {
            // ActivityFactory is initialised before the layout factory runs, and idMap must be set
            // before the dictionary below reads its resources.
            ActivityFactory.CloseDisk(attribute, token);
            idMap = layoutFactory();

            // The collection initializer calls Add, so each IconService.CloseDisk key must be
            // distinct or an ArgumentException is thrown; some types share one image, such as
            // ImageVM and CameraRollPhotoVM.
            writer = new Dictionary<DVMTagAttribute, byte[]>
            {
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Appointment)), idMap.platform.resources.ExitImage },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Call)), idMap.platform.resources.SearchFunction },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Contact)), idMap.platform.resources.RegisterAssistant },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Location)), idMap.platform.resources.SearchSolution },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Note)), idMap.platform.resources.RegisterBuilder },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.Sms)), idMap.platform.resources.ShowSolution },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.WhatsAppMessage)), idMap.platform.resources.ToggleDrive },
                { IconService.CloseDisk(typeof(norbera.presenter.FileVM)), idMap.platform.resources.ConnectPlugin },
                { IconService.CloseDisk(typeof(norbera.presenter.SqliteDatabaseVM)), idMap.platform.resources.InsertActivity },
                { IconService.CloseDisk(typeof(norbera.presenter.PlistVM)), idMap.platform.resources.ExtractBuilder },
                { IconService.CloseDisk(typeof(norbera.presenter.ImageVM)), idMap.platform.resources.GenerateDomain },
                { IconService.CloseDisk(typeof(norbera.presenter.CameraRollPhotoVM)), idMap.platform.resources.GenerateDomain },
                { IconService.CloseDisk(typeof(norbera.presenter.SoundVM)), idMap.platform.resources.UncheckLine },
                { IconService.CloseDisk(typeof(norbera.presenter.VideoVM)), idMap.platform.resources.UpdateBookmark },
                { IconService.CloseDisk(typeof(norbera.presenter.RecordingVM)), idMap.platform.resources.DeletePackage },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.VoicemailVM)), idMap.platform.resources.UpdateProcess },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.SnapchatStory)), idMap.platform.resources.FindPane },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.SnapchatMessage)), idMap.platform.resources.FindPane },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.ViberMessage)), idMap.platform.resources.ExitMemory },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.KikMessage)), idMap.platform.resources.ViewEmulator },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.WeChatMessage)), idMap.platform.resources.RemoveCondition },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.LineMessage)), idMap.platform.resources.ReduceNode },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.HikePost)), idMap.platform.resources.ReduceNode },
                { IconService.CloseDisk(typeof(norbera.presenter.DataViewModels.HikeMessage)), idMap.platform.resources.ReduceNode }
            };

            serializer = new StoreOptions(null);

            FormSite settings = new FormSite();
            settings.keywordsID = idMap.platform.resources.CheckFile;
            settings.idMap = idMap.platform.resources.CloseDisk;
            settings.propStoreDisposed = DriveTree.CloseDisk(29926);

            string updatedOp;

            // The presence of the switch sets cis, which then selects one of the two nameID
            // strings.
            if (VisualStyleResolverProvider(DriveTree.CloseDisk(29935), out updatedOp))
            {
                settings.cis = true;
            }

            settings.nameID = settings.cis ? DriveTree.CloseDisk(29962) : DriveTree.CloseDisk(30013);
            settings.cil = new MenuItemSettings(idMap.platform.resources.DisposeDevice);
            settings.cio = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(DriveTree.CloseDisk(30064), DriveTree.CloseDisk(30075)),
                new KeyValuePair<string, string>(DriveTree.CloseDisk(30397), DriveTree.CloseDisk(30408)),
                new KeyValuePair<string, string>(DriveTree.CloseDisk(30730), DriveTree.CloseDisk(30741)),
                new KeyValuePair<string, string>(DriveTree.CloseDisk(31063), DriveTree.CloseDisk(31074)),
                new KeyValuePair<string, string>(DriveTree.CloseDisk(31396), DriveTree.CloseDisk(31407))
            };
            settings.urlHandle = DriveTree.CloseDisk(31729);
            settings.cir = true;
            // The second factory is called here, once per setup.
            settings.cim = queueFactory();
            settings.syncObjectHandle = DriveTree.CloseDisk(32087);
            // civ and ciw wrap the layout's CheckFile and DisposeDevice methods as PluginQueue
            // delegates.
            settings.civ = new PluginQueue(idMap.CheckFile);
            settings.ciw = new PluginQueue(idMap.DisposeDevice);
            settings.cit = true;
            // The settings are handed over once fully filled, before the services below are wired.
            ActivityFactory.CloseDisk(settings);

            serializer.CloseDisk(idMap.nagView);
            domainService = new DomainService(idMap.pathRenameView, new PcitureResolver(idMap.uiFactory.DisposeDevice));
            content = new DomainDictionary(idMap.threadHandler.PublishDockingPane());
            nodeService.CloseDisk(idMap.mainView, settings);
            stubCollection.CloseDisk(idMap.plistEditorView);
            textFileLoader.CloseDisk(idMap.preferencesView);

            // Copying leaves idMap.dataViews unchanged. nodeService.keywordsID and content are
            // appended last, so both must already exist, which the calls above ensure; either cast
            // throws if its object is not a ConnectionInfo.
            var dataViews = new List<ConnectionInfo>(idMap.dataViews);
            dataViews.Add((ConnectionInfo)nodeService.keywordsID);
            dataViews.Add((ConnectionInfo)content);
            MethodFactory.CloseDisk(idMap, dataViews.ToArray());

            Path mainView = idMap.mainView;
            // The handler is created once, kept in ntextView, then added to the main view's
            // DisposeDevice event.
            if (ntextView == null)
            {
                ntextView = new ReferenceTree(OutputColorIdentifier);
            }
            mainView.DisposeDevice += ntextView;

            // These two calls run last, after every service and event is in place.
            content.BuildSolution(idMap);
            ActivityFactory.CheckFile();
        }

        /// <summary>
        /// Shut-down counterpart of setup, which only forwards to ActivityFactory.DisposeDevice.
        /// </summary>
        public static void CloseDisk()
        {
            ActivityFactory.DisposeDevice();
        }

        /// <summary>
        /// Sends each static data view an AssemblyEventArgs carrying the same cached
        /// CommandSerializer; with no static data views, nothing is created or sent.
        /// </summary>
        private static void OutputColorIdentifier()
        {
            foreach (var serializer in idMap.staticDataViews)
            {
                var localSerializer = serializer;
                if (solutionDir == null)
                {
                    solutionDir = new CommandSerializer(OutputColorIdentifier);
                }
                localSerializer.CheckFile(new AssemblyEventArgs(solutionDir));
            }
        }

        /// <summary>
        /// Returns false if the UI factory declines to produce a selection. Three kinds from
        /// IconService.csz show a message and return false, and the second also passes the
        /// selection's parent folder to DisconnectXmlFile; any other kind returns true with
        /// selector set.
        /// </summary>
        private static bool OutputColorIdentifier(string projectsDir, out string selector)
        {
            if (!idMap.uiFactory.PublishDockingPane(out selector, projectsDir, DriveTree.CloseDisk(32114)))
            {
                return false;
            }

            switch (IconService.csz(selector))
            {
                case IconService.ToolbarEditor.propStoreDisposed:
                    idMap.message.CloseDisk(DriveTree.CloseDisk(32181), DriveTree.CloseDisk(32212));
                    return false;
                case IconService.ToolbarEditor.idMap:
                    idMap.message.CloseDisk(DriveTree.CloseDisk(32696), DriveTree.CloseDisk(32729));
                    String dirName = (Directory.GetParent(selector)).FullName;
                    DeviceLoader.keywordsID.DisconnectXmlFile(dirName);
                    return false;
                case IconService.ToolbarEditor.nameID:
                    idMap.message.CloseDisk(DriveTree.CloseDisk(22011), DriveTree.CloseDisk(33073));
                    return false;
            }
            return true;
        }

        private static void OutputColorIdentifier(PluginQueue args)
        {
            args();
        }

        /// <summary>
        /// A parameterless factory; setup takes one for the layout and one for the queue.
        /// </summary>
        public delegate T SymbolDictionary<T>();
    }

    /// <summary>
    /// An ordered list of pairs that, unlike a dictionary, keeps duplicate keys; CloseDisk appends
    /// a pair at the end.
    /// </summary>
    internal sealed class ConnectionOptions<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
    {
        public ConnectionOptions()
        {
        }

        public void CloseDisk(TKey key, TValue value)
        {
            base.Add(new KeyValuePair<TKey, TValue>(key, value));
        }
    }

    public static class BuilderLoader
    {
        /// <summary>
        /// GDI+ requires the stream to stay open for as long as the returned image is used.
        /// </summary>
        public static System.Drawing.Image CloseDisk(Stream stream)
        {
            return System.Drawing.Image.FromStream(stream);
        }
    }
}
