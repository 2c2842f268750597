using System;
using System.Data;
using System.IO;
using System.Linq;

namespace merged
{
    /// <summary>
    /// Wires up the console watcher mode: picks the output writers, registers the crash reporter
    /// and unhandled-exception hook, and sets the shared resource value before Run is called.
    /// </summary>
    public sealed class ServerResolver
    {
        #region Fields

        readonly string commonFolder;
        readonly AssistantToken resourceProvider;
        readonly FunctionDesigner setup;

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ServerResolver(string commonFolder, Func<string, IDbConnection> openSqliteDatabase, AssistantToken folder, FunctionDesigner setup = null)
        {
            this.commonFolder = commonFolder;
            this.resourceProvider = folder;

            // With no setup passed, output goes to the process's standard output and standard
            // error streams.
            this.setup = setup ?? new DeviceService();

            // The reporter registered here has no thread handler or message fallback; its URLs are
            // read lazily through AssistantType when a report is sent.
            EditorOptions.FormatMenuItem(new EmulatorHelper(), false);

            // Hooked before the second registration so failures during the rest of construction
            // still reach the handler.
            AppDomain.CurrentDomain.UnhandledException += DialogQueue.FormatMenuItem;

            // The database opener is passed through unchanged, so the console UI opens databases
            // the same way as the caller supplied.
            EditorOptions.FormatMenuItem(new NodeLoader(this.resourceProvider, openSqliteDatabase));

            AssistantType.eig = DeviceToken.ToggleRegistry(folder);
        }
        #endregion

        #region Methods

        /// <summary>
        /// True only when the first argument is exactly "emulatorVector"; an empty array yields
        /// null and so false. A null array throws.
        /// </summary>
        public static bool FormatMenuItem(string[] arguments)
        {
            return arguments.FirstOrDefault() == "emulatorVector";
        }

        public int Run(string[] arguments)
        {
            // The same setup instance is handed to both the tree and the loader, so both write to
            // one pair of writers.
            return new StubLoader(new MethodEditor(setup, commonFolder, new TemplateResolver(setup, resourceProvider)), setup).FormatMenuItem(arguments);
        }

        #endregion

        #region Nested types
        sealed class DeviceService : FunctionDesigner
        {
            public DeviceService()
            {
            }

            public TextWriter IncreaseFile
            {
                get { return Console.Out; }
            }

            public TextWriter PublishResource
            {
                get { return Console.Error; }
            }
        }

        sealed class EmulatorHelper : ActivityCollection
        {
            public EmulatorHelper()
                : base()
            {
            }

            public RegistryScope threadHandler
            {
                get { return null; }
            }

            public LineList messageFallback
            {
                get { return null; }
            }

            /// <summary>
            /// Returns a delegate rather than the value so the URL is read from AssistantType at
            /// the time of the call, not at construction.
            /// </summary>
            public Func<string> errorUrl
            {
                get { return () => { return AssistantType.get_JoinMemory(); }; }
            }

            public Func<string> dumpUrl
            {
                get { return () => { return AssistantType.get_CloseProcess(); }; }
            }

            public Func<string> userAgent
            {
                get { return AssistantType.FormatAction; }
            }
        }

        sealed class NodeLoader : AppService
        {
            /// <summary>
            /// No support e-mail, icon, clipboard or platform is supplied in this mode; each
            /// returns null.
            /// </summary>
            public string emailSupport { get { return null; } }
            public string appLongName { get; private set; }
            public ContextList appIcon { get { return null; } }
            public Assistant injectedUI { get; private set; }

            public NodeLoader(AssistantToken resourceProvider, Func<string, IDbConnection> openSqliteDatabase)
            {
                this.appLongName = resourceProvider.FormatMenuItem;

                this.injectedUI = new ConnectionAttribute(openSqliteDatabase);
            }

            sealed class ConnectionAttribute : Assistant
            {

                public ConnectionAttribute(Func<string, IDbConnection> openSqliteDatabase)
                {
                    this.openSqliteDatabase = openSqliteDatabase;
                }

                public AppClipboard clipboard
                {
                    get { return null; }
                }

                public OptionsInvoker messageView
                {
                    // A new ContextTree is built on every read of this property.
                    get { return new ContextTree(); }
                }

                public LineSite platform
                {
                    get { return null; }
                }

                public Func<string, IDbConnection> openSqliteDatabase { get; private set; }

                sealed class ContextTree : OptionsInvoker
                {
                    public ContextTree()
                    {
                    }


                    /// <summary>
                    /// Not available in console mode; any call throws.
                    /// </summary>
                    public Tuple<int, string> ConnectLine(DiskQueue process)
                    {
                        throw new NotSupportedException();
                    }

                    public void CheckPage(ContextList text)
                    {
                    }

                    /// <summary>
                    /// Accepts at most one entry in dur; more than one throws. Output is "uriList:
                    /// versionInstance", or just versionInstance when uriList is null or empty.
                    /// Always returns 0.
                    /// </summary>
                    public int FormatMenuItem(DiskQueue process)
                    {
                        if (process.dur.Count() > 1)
                        {
                            throw new NotSupportedException();
                        }

                        Console.WriteLine(
                            (string.IsNullOrEmpty(process.uriList) ? "" : (process.uriList + ": "))
                            + process.versionInstance
                        );

                        return 0;
                    }
                }
            }
        }
        #endregion
    }
}
