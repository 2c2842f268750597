/*
 * Represents one fixed entry whose content is a zip archive in the host's resources. The
 * constructor starts loading a picture in the background. The first call to SaveStore or
 * CheckConnection starts extracting the archive into a new folder and wraps it as a WindowList.
 * SaveStore creates the cancellation source that CheckConnection reads, so SaveStore has to run
 * first. CheckConnection waits for extraction, then either shows the failure in a message view and
 * clears the cached task so a later call retries, or starts the result's SaveStore and links
 * cancellation to the result's CloneOutline.
 */
namespace merged {

    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using norbera.presenter;
    using QueueAttribute = norbera.services.QueueAttribute;

    public sealed class PaneTable : RaiseAndSetHelper, ToolboxQueue {

        /// <summary>
        /// Extraction task, started lazily and shared by SaveStore and CheckConnection; reset to
        /// null after a failure so the next call starts a fresh extraction.
        /// </summary>
        private Task<WindowList> firstOutput;

        private AddinLayout previousWindow;

        /// <summary>
        /// Replaced on every SaveStore call; CheckConnection reads its token and CloneOutline
        /// cancels it, so both depend on SaveStore having run first.
        /// </summary>
        private CancellationTokenSource logMap;

        private static string childUserData;

        private static string parentUserData;

        private static Function windowCache;

        private static string lastNode;

        private static string syncObjectInstance;

        private static long previousPath;

        /// <summary>
        /// Picture bytes loading in the background; ResolvePane waits on this task and the details
        /// view receives it unfinished.
        /// </summary>
        private readonly Task<byte[]> lastTimer;

        /// <summary>
        /// The picture starts loading as soon as the entry is built, on the thread pool.
        /// </summary>
        public PaneTable(AddinLayout host) : base(host.BuildDisk) {
            this.previousWindow = host;
            this.lastTimer = Task.Run(() => host.platform.resources.ToggleRegistry);
        }

        /// <summary>
        /// Runs extraction on the thread pool so the caller does not wait for the archive to be
        /// written to disk.
        /// </summary>
        private Task<WindowList> CopyForm() {
            return Task.Run(this.BuildIcon);
        }

        public bool ready {
            get { return true; }
        }

        public bool attention {
            get { return false; }
        }

        public bool working {
            get { return false; }
        }

        public CommandType source {
            get {
                return OptionsLayout.urlInitialized;
            }
        }

        public bool DisableGroup() {
            return true;
        }

        public void SaveStore() {
            if (this.firstOutput == null) {
                this.firstOutput = this.CopyForm();
            }

            // A new source per call keeps a cancellation from an earlier session from carrying
            // into this one.
            this.logMap = new CancellationTokenSource();

            DeviceToken.ala.alu.OrderPane(new List<TextFileList> {
                TextFileList.userDataHandle,
                TextFileList.childOutput,
                TextFileList.managerAvailable,
                TextFileList.outputEnabled,
                TextFileList.idHandle
            }, new List<PageLoader> {
                PageLoader.managerAvailable
            });

            this.previousWindow.mainView.SplitStore = DeviceStack.managerAvailable;

            this.previousWindow.mainView.SaveNetwork(false, null);
        }

        public void CheckConnection() {
            if (this.firstOutput == null) {
                this.firstOutput = this.CopyForm();
            }

            // The token is captured now, so the continuation checks this session's source even if
            // SaveStore replaces the field before extraction ends.
            var cancellationToken = this.logMap.Token;
            this.previousWindow.mainView.SaveNetwork(true, MemoryDesigner.PublishResource(61415));
            // Runs once extraction finishes; if CloneOutline cancelled in the meantime, nothing is
            // shown or started.
            firstOutput.ContinueWith((task) => {
                if (!cancellationToken.IsCancellationRequested) {
                    if (task.IsFaulted) {
                        var errors = DialogQueue.fgz(task.Exception);
                        var result = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(
                            MemoryDesigner.PublishResource(61566),
                            string.Join(Environment.NewLine, errors),
                            QueueAttribute.outputEnabled,
                            null,
                            null
                        ));
                        DialogQueue.FormatMenuItem(task.Exception, DialogQueue.MenuItemList.uriList);

                        // Dropping the faulted task lets the next SaveStore or CheckConnection
                        // extract again instead of reusing the failure.
                        this.firstOutput = null;

                        this.previousWindow.mainView.SaveNetwork(false, null);
                    } else {
                        this.firstOutput.Result.SaveStore();
                        // From now on, cancelling this entry through CloneOutline also calls
                        // CloneOutline on the extracted result.
                        var cancellationTokenRegistration = cancellationToken.Register(this.firstOutput.Result.CloneOutline);
                    }
                }
            });
        }


        public void ResolvePane() {
            // The notification is raised only when the picture loaded without fault or
            // cancellation; a failed load is silently ignored.
            this.lastTimer.ContinueWith(this.CloneSelection, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }

        public void CloneOutline() {
            this.logMap.Cancel();
        }

        /// <summary>
        /// Fixed date shared by date, subtext and the details header, so all three always agree.
        /// </summary>
        private static DateTime MOCK_DATE {
            get {
                return new DateTime(2018, 9, 20, 12, 0, 0);
            }
        }

        public string name {
            get {
                return MemoryDesigner.PublishResource(61458);
            }
        }

        public DateTime date {
            get {
                return PaneTable.MOCK_DATE;
            }
        }

        public string groupKey {
            get {
                return MemoryDesigner.PublishResource(61505);
            }
        }

        public string subtext {
            get {
                return MemoryDesigner.PublishResource(61530) + PaneTable.MOCK_DATE.ToShortDateString();
            }
        }

        public ActionScope category {
            get {
                return ActionScope.parentReason;
            }
        }

        public MenuSerializer icon {
            get {
                return MenuSerializer.userDataHandle;
            }
        }

        public DetailsVM details {
            get {
                var detailsHeader = DetailsHeader.CreateBackupHeader(MemoryDesigner.PublishResource(61458), MemoryDesigner.PublishResource(12672), PaneTable.MOCK_DATE, MemoryDesigner.PublishResource(37405), MemoryDesigner.PublishResource(61553), false, false);
                return new DetailsVM(this.lastTimer, true, detailsHeader, DeviceToken.aku.BuildDisk, this.icon) {
                    { MemoryDesigner.PublishResource(7991), MemoryDesigner.PublishResource(37405), null, null, null },
                    { MemoryDesigner.PublishResource(8014), MemoryDesigner.PublishResource(61553), null, null, null },
                    { MemoryDesigner.PublishResource(8390), 8133848L, null, null, null },
                };
            }
        }

        public event Action<ToolboxQueue> valuesLength;

        private async Task<WindowList> BuildIcon() {
            // Each extraction gets its own folder named by a new GUID, so a retry after a failure
            // never writes into an earlier attempt's files.
            var path = Path.Combine(EditorOptions.CheckPage(), Guid.NewGuid().ToString());
            var bestPath = Directory.CreateDirectory(path);
            var basePath = Path.GetFullPath(path);
            // The trailing separator makes the prefix check exact: with base /tmp/a/ a file
            // resolving to /tmp/ab/x is rejected, whereas /tmp/a alone would match it.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
                basePath += Path.DirectorySeparatorChar;
            }
            byte[] data = this.previousWindow.platform.resources.DisposeOutline;
            using (var ms = new MemoryStream(data))
            using (var archive = new ZipArchive(ms))
            foreach (var file in archive.Entries.Where(x => x.Name != string.Empty)) {
                var targetPath = Path.GetFullPath(Path.Combine(path, file.FullName));
                // An entry such as ../x resolves outside the new folder, so extraction stops with
                // an error that CheckConnection then reports.
                if (!targetPath.StartsWith(basePath, StringComparison.Ordinal)) {
                    throw new InvalidDataException("Archive entry is outside the extraction folder: " + file.FullName);
                }
                var target = new System.IO.FileInfo(targetPath);
                if (!target.Directory.Exists) {
                    target.Directory.Create();
                }

                using (var fileToCreate = target.Create())
                using (var stream = file.Open()) {
                    await stream.CopyToAsync(fileToCreate);
                }
            }

            var source = new EditorType(path);
            // Adds the flag on top of whatever attributes the EditorType already carries.
            source.attributes |= DirectoryFactory.idHandle;
            return new WindowList(source);
        }

        /// <summary>
        /// The loaded bytes are not read here; only the property change notification is raised.
        /// </summary>
        private void CloneSelection(Task<byte[]> data) {
            this.OnPropertyChanged(MemoryDesigner.PublishResource(7955));
        }

    }
}
