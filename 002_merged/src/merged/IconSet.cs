/*
 * Holds process-wide application services in static state so other code can reach them without
 * passing references. NavigateDisk copies callbacks from a settings object and can hook
 * DialogQueue into unhandled-exception and thread-handler events. FreeDevice stores the project
 * object and pulls optional platform services from its injected UI, and FreeBitmap supplies the
 * tracker. Most getters read the stored project object directly, so they need FreeDevice to have
 * run.
 */
using System;
using ProjectFactory = norbera.services.ProjectFactory;
using StoreStack = norbera.services.StoreStack;
using SelectionHelper = norbera.services.SelectionHelper;

namespace merged
{
    public static class IconSet
    {
        private static ProjectFactory urlInitialized;
        private static StoreStack optionsInitialized = null;

        /// <summary>
        /// Starts with an empty handler so ReplacePartition can raise it with no subscribers and no
        /// null check.
        /// </summary>
        public static event ContextEventArgs userDataHandle = () => { };

        public static TextFileFactory ThreadHandler { get; private set; }
        public static Action KillApplication { get; private set; }
        public static Func<string> ErrorUrl { get; private set; }
        public static Func<string> DumpUrl { get; private set; }
        public static Func<string> UserAgent { get; private set; }
        public static SelectionHelper FallbackShowMessageView { get; private set; }
        internal static AppTracker Tracker { get; private set; }

        public static NetworkDictionary SymbolicHandler { get; private set; }

        public static GroupManager PositionAttachmentExecutor { get; private set; }

        /// <summary>
        /// Parameter b chooses whether to install the DialogQueue handlers; when it is true,
        /// a.threadHandler must be non-null or the subscriptions throw.
        /// </summary>
        public static void NavigateDisk(GroupSettings a, bool b)
        {
            FallbackShowMessageView = a.messageFallback;
            ThreadHandler = a.threadHandler;
            // Without a supplied callback, killing the application ends the process with exit code
            // -77.
            KillApplication = a.AddDomain ?? (() => Environment.Exit(-77));
            ErrorUrl = a.errorUrl;
            DumpUrl = a.dumpUrl;
            UserAgent = a.userAgent;

            if (b)
            {
                AppDomain.CurrentDomain.UnhandledException += DialogQueue.FormatMenuItem;
                // These subscriptions attach to the handler instance that is current now; if
                // FreeDevice later replaces ThreadHandler, the new instance carries none of them.
                ThreadHandler.urlInitialized += DialogQueue.fhc;
                ThreadHandler.userDataHandle += DialogQueue.fhc;
            }
        }

        /// <summary>
        /// With no injected UI, only the project object is kept. Otherwise each platform service
        /// that is present overrides or fills the matching static, and missing ones leave the
        /// previous values in place.
        /// </summary>
        public static void FreeDevice(ProjectFactory a)
        {
            urlInitialized = a;
            if (a.injectedUI != null)
            {
                if (urlInitialized.injectedUI.messageView != null)
                {
                    urlInitialized.injectedUI.messageView.CheckPage(SelectFile);
                }

                if (urlInitialized.injectedUI.platform?.threadHandler != null)
                {
                    ThreadHandler = urlInitialized.injectedUI.platform.threadHandler;
                }

                if (urlInitialized.injectedUI.platform?.symbolicHandling != null)
                {
                    SymbolicHandler = new NetworkDictionary(
                        urlInitialized.injectedUI.platform.symbolicHandling.IncreaseFile,
                        urlInitialized.injectedUI.platform.symbolicHandling.PublishResource
                    );
                }

                if (urlInitialized.injectedUI.platform?.positionAttachmentExecutor != null)
                {
                    PositionAttachmentExecutor = urlInitialized.injectedUI.platform.positionAttachmentExecutor;
                }

                // Runs whenever an injected UI exists, regardless of which platform services were
                // found.
                PageSerializer.DisposeOutline(a.injectedUI.openSqliteDatabase, a.injectedUI.createSqliteDatabase);
            }
        }

        public static void FreeBitmap(AppTracker a)
        {
            Tracker = a;
        }

        public static string AttachClient { get { return urlInitialized.emailSupport; } }

        public static FunctionList CloneToolbox { get { return urlInitialized.injectedUI.clipboard; } }

        /// <summary>
        /// Built once from appLongName on first access and then cached, so a later FreeDevice with
        /// a different name does not change it; throws NullReferenceException when the name is
        /// missing.
        /// </summary>
        public static StoreStack UpdateFunction
        {
            get
            {
                if (optionsInitialized == null)
                {
                    if (urlInitialized.appLongName == null)
                    {
                        throw new NullReferenceException();
                    }

                    optionsInitialized = new StreamToken(urlInitialized.appLongName);
                }

                return optionsInitialized;
            }
        }

        public static EditorInvoker JoinSelection { get { return urlInitialized.injectedUI.platform.QuoteBookmark; } }

        /// <summary>
        /// Unlike most getters here, returns null instead of throwing before FreeDevice has run.
        /// </summary>
        public static string CloseConfig { get { return urlInitialized == null ? null : urlInitialized.appLongName; } }

        public static ContextList SelectFile { get { return urlInitialized.appIcon; } }

        public static SelectionHelper SearchToolbar
        {
            get
            {
                // Creates a new SelectionHelper on every access; it still throws if the project
                // has no injected UI or message view.
                return urlInitialized == null ? null : new SelectionHelper(urlInitialized.injectedUI.messageView.PublishResource);
            }
        }

        public static string CloseEditor() { return OptionsConverter.blockArray; }
        public static string UncheckSelection() { return OptionsConverter.list; }
        public static OutlineTable JoinWindow(string a = null) { return OptionsConverter.GenerateShell(a); }

        public static void ReplacePartition()
        {
            // Subscribers run first, then OptionsConverter, then Tracker, which FreeBitmap must have
            // set.
            userDataHandle();
            OptionsConverter.ClearArtifacts();

            Tracker.ConnectLine(MemoryDesigner.PublishResource(24242), MemoryDesigner.PublishResource(151995), "", -1);
            Tracker.ExtractPlugin();
        }
    }
}
