/*
 * Unpacks a zip archive that the host holds in memory into a new folder, wraps that folder as a
 * LineDictionary, and starts or stops it on request. ConnectLine makes sure unpacking has begun
 * and creates a fresh cancellation source. fbs waits on the same load task, starts the result and
 * ties the result's CheckPage to that source. CheckPage cancels the source. The load task is
 * shared across calls, so the archive is unpacked once unless a failure clears it for another try.
 * The other members return fixed display data.
 */
using norbera;
using norbera.presenter;
using System;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace merged
{
    public sealed class BuilderService : ConditionSite
    {
        /// <summary>
        /// Shared load task. Null means no unpacking has started or the last attempt failed, and
        /// ConnectLine and fbs each start a new load in that case.
        /// </summary>
        private System.Threading.Tasks.Task<LineDictionary> loadTask = null;
        private StreamSet host;

        /// <summary>
        /// Replaced on every ConnectLine call. fbs reads its token, so ConnectLine has to run
        /// before fbs.
        /// </summary>
        private CancellationTokenSource cancellation;

        private static string keyText;
        private static string uriList;
        private static ClientInvoker invoker;
        private static string versionInstance;
        private static string fontAvailable;
        private static long number;

        /// <summary>
        /// Starts as an empty delegate, so the field is not null before any handler is added.
        /// </summary>
        private System.Action<ConditionSite> pluginHandlers;
        public BuilderService(StreamSet a)
        {
            pluginHandlers = delegate { };
            host = a;
        }

        public bool ready { get { return true; } }

        public bool attention { get { return false; } }

        public bool working { get { return false; } }

        private Task<LineDictionary> LoadDatabase()
        {
            // Task.Run with an async lambda returns a task that ends when the extraction itself
            // ends, and the work runs off the calling thread.
            return Task.Run<LineDictionary>(() => this.ExtractDatabase());
        }

        private async Task<LineDictionary> ExtractDatabase()
        {
            // A new GUID folder name keeps each extraction apart from earlier ones under the same
            // root folder.
            string path2 = System.Guid.NewGuid().ToString();
            string str = Path.Combine(EditorOptions.CheckPage(), path2);
            DirectoryInfo directoryInfo = Directory.CreateDirectory(str);
            using (ZipArchive zipArchive = new ZipArchive((Stream)new MemoryStream(this.host.platform.resources.CheckPage)))
            {
                // Entries with an empty Name are folder entries and are skipped; folders are
                // created as needed from the file paths below.
                foreach (ZipArchiveEntry entry in ((IEnumerable<ZipArchiveEntry>)zipArchive.Entries).Where<ZipArchiveEntry>((Func<ZipArchiveEntry, bool>)(a => a.Name != string.Empty)))
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(Path.Combine(str, entry.FullName));
                    if (!fileInfo.Directory.Exists)
                        fileInfo.Directory.Create();
                    using (System.IO.FileStream destination = fileInfo.Create())
                    {
                        using (Stream stream = entry.Open())
                            await stream.CopyToAsync((Stream)destination);
                    }
                }
            }
            // The extracted folder path is handed on, with the StubList.fontAvailable flag added
            // to whatever attributes the token already has.
            ComponentToken componentToken = new ComponentToken(str);
            componentToken.attributes |= StubList.fontAvailable;
            return new LineDictionary(componentToken);
        }

        public DriveHelper source { get { return XmlFileLoader.variableHandle; } }

        public bool FormatMenuItem() { return true; }
        public void ConnectLine()
        {
            if (this.loadTask == null)
                this.loadTask = this.LoadDatabase();
            this.cancellation = new System.Threading.CancellationTokenSource();
            this.host.mainView.DetachXmlFile = ActivatorSet.idAvailable;
            this.host.mainView.SearchCommand(false, null);
        }

        public void fbs()
        {
            if (this.loadTask == null)
                this.loadTask = this.LoadDatabase();
            // The token is captured now, so a later ConnectLine that swaps in a new source does
            // not affect this continuation.
            CancellationToken cleanToken = this.cancellation.Token;
            this.host.mainView.SearchCommand(true, WindowSite.FormatMenuItem(60979));
            Task task = this.loadTask.ContinueWith((Action<Task<LineDictionary>>)(status =>
            {
                // If cancelled before loading ended, the result is neither started nor registered.
                if (cleanToken.IsCancellationRequested)
                    return;
                if (status.IsFaulted)
                {
                    // On failure the exception text is shown in a dialog and logged. loadTask is
                    // cleared so that the next ConnectLine or fbs unpacks again, and the search
                    // state is switched off.
                    int num1 = EditorOptions.FormatMenuItem.Invoke(new DiskQueue(WindowSite.FormatMenuItem(61126), string.Join(System.Environment.NewLine, DialogQueue.fgz(status.Exception)), new VectorContext?(VectorContext.versionSet), (string[])null, (QueueSettings.DialogDictionary[])null));
                    DialogQueue.FormatMenuItem((System.Exception)status.Exception, DialogQueue.MenuItemList.uriList);
                    this.loadTask = (Task<LineDictionary>)null;
                    this.host.mainView.SearchCommand(false, null);
                }
                else
                {
                    this.loadTask.Result.ConnectLine();
                    // A later cancellation runs the dictionary's CheckPage. If cancellation
                    // happened between the check above and this call, Register runs the callback
                    // at once.
                    CancellationTokenRegistration tokenRegistration = cleanToken.Register(new System.Action(this.loadTask.Result.CheckPage));
                }
            }));
        }

        /// <summary>
        /// Cancels the source made by the last ConnectLine, which stops a started dictionary or
        /// makes a pending continuation return early.
        /// </summary>
        public void CheckPage() { this.cancellation.Cancel(); }

        public string name { get { return WindowSite.FormatMenuItem(61022); } }

        public System.DateTime date
        {
            get
            {
                return new DateTime(2018, 9, 20, 12, 0, 0);
            }
        }

        public string groupKey { get { return WindowSite.FormatMenuItem(61069); } }

        public string subtext { get { return WindowSite.FormatMenuItem(61094) + PcitureHelper.CheckPage(this.date); } }

        public ActivityEditor category { get { return ActivityEditor.idAvailable; } }

        public PaneLoader icon { get { return PaneLoader.uriList; } }

        public DetailsVM details
        {
            get
            {
                // The three initializer rows go through the view model's five-argument Add. The
                // stream lambdas open a fresh stream each time they are called.
                return new DetailsVM(() => ((Func<System.IO.Stream>)(() => MenuItem.FormatMenuItem(WindowSite.FormatMenuItem(32183))))(), DetailsHeader.CreateBackupHeader(WindowSite.FormatMenuItem(61022), WindowSite.FormatMenuItem(12299), (Func<System.IO.Stream>)(() => MenuItem.FormatMenuItem(WindowSite.FormatMenuItem(32183))), WindowSite.FormatMenuItem(35615), WindowSite.FormatMenuItem(61117), false, false), (Action<System.Action>)ActivatorResolver.akj.ConnectLine, this.icon)
                {
                    {
                        WindowSite.FormatMenuItem(7323),
                        WindowSite.FormatMenuItem(35615),
                        (PropertyItem.FormatterCallback)null,
                        (PropertyItem.EntityOptions)null,
                        (PropertyItem.ScriptHandler)null
                    },
                    {
                        WindowSite.FormatMenuItem(7346),
                        WindowSite.FormatMenuItem(61117),
                        (PropertyItem.FormatterCallback)null,
                        (PropertyItem.EntityOptions)null,
                        (PropertyItem.ScriptHandler)null
                    },
                    {
                        WindowSite.FormatMenuItem(7393),
                        (object)8133848L,
                        (PropertyItem.FormatterCallback)null,
                        (PropertyItem.EntityOptions)null,
                        (PropertyItem.ScriptHandler)null
                    }
                };
            }
        }

        public event Action<ConditionSite> ExtractPlugin
        {
            // Lock-free add: the combined delegate is stored only if the field still holds the
            // value that was read; otherwise the loop retries with the newer value.
            add
            {
                System.Action<ConditionSite> currentRefresh = this.pluginHandlers;
                System.Action<ConditionSite> comparand;
                do
                {
                    comparand = currentRefresh;
                    currentRefresh = System.Threading.Interlocked.CompareExchange<System.Action<ConditionSite>>(ref this.pluginHandlers, comparand + value, comparand);
                }
                while ((object)currentRefresh != (object)comparand);
            }
            // Same retry loop as add, removing the handler instead.
            remove
            {
                System.Action<ConditionSite> currentRefresh = this.pluginHandlers;
                System.Action<ConditionSite> comparand;
                do
                {
                    comparand = currentRefresh;
                    currentRefresh = System.Threading.Interlocked.CompareExchange<System.Action<ConditionSite>>(ref this.pluginHandlers, comparand - value, comparand);
                }
                while ((object)currentRefresh != (object)comparand);
            }
        }
    }
}
