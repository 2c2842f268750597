/*
 * Extracts a selection of file items to disk in two phases and turns the per-file results into one
 * outcome value. ConnectPath splits the items by type and has AllocateDisk plan relative target
 * paths for each file. It can drop paths that already exist and lets a chooser change the target
 * directory, then starts one asynchronous task per file that targets a per-file archive object.
 * When every task is done, failed files are cleaned up and the rest are written to their target
 * paths, with progress reported as a fraction through the base float overload. Counters shared by
 * the task continuations are updated under locks and read by UpdateResult, which runs from a
 * finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// Offered for file, directory and root items, but only FileVM items are accepted by
    /// InsertActivator; results go to the host through EnableStore and the two extracted-count
    /// fields set in UpdateResult.
    /// </summary>
    [ViewResolver(0, true, true, 0)]
    class FileDictionary : ContextOptions
	{
        /// <summary>
        /// Result code read through EnableStore, set to -1, 0 or 1 by UpdateResult; ConnectPath
        /// does not reset it, it only recomputes it at the end.
        /// </summary>
        private int outcome = 0;
        /// <summary>
        /// Per-run counters, all zeroed at the start of ConnectPath; bne and addressHeader count
        /// non-deleted and deleted files treated as extracted, either because all their paths
        /// already existed or because every phase-two write reported success.
        /// </summary>
        protected int bne = 0;
        /// <summary>
        /// cancelHandle and nextWrapper count non-deleted and deleted files whose phase-one task
        /// failed with a CryptographicException cause and whose on-disk file was copied to the
        /// archive location.
        /// </summary>
        protected int cancelHandle = 0;
        /// <summary>
        /// activeColor and nextLog count non-deleted and deleted files that failed with another
        /// DeviceAttribute in phase one or had a failed write in phase two.
        /// </summary>
        protected int activeColor = 0;
        /// <summary>
        /// previousMessage and addressLength form the not-extracted total in UpdateResult; this
        /// class only zeroes them and never increments them.
        /// </summary>
        protected int previousMessage = 0;
        protected int addressHeader = 0;
        protected int nextWrapper = 0;
        protected int nextLog = 0;

        protected int addressLength = 0;

		public FileDictionary()
        {
		}

        public override bool EditMenuItem => true;

        /// <summary>
        /// Exposes the outcome computed by UpdateResult after the most recent ConnectPath.
        /// </summary>
        public override int EnableStore => outcome;
        
        public override string BatchBuildPackage => PartitionFactory.ToggleRegistry(15494);

        public override string SaveAction => null;
        public override string ToggleRegistry => null;
		
        /// <summary>
        /// Declares the three item kinds this operation accepts; AttachConnection and ConnectPath
        /// separate them again by runtime type.
        /// </summary>
        protected override DVMTagAttribute[] AttachStore => new DVMTagAttribute[] {ActionLoader.JoinCommand(typeof(FileVM)), ActionLoader.JoinCommand(typeof(DirectoryVM)), ActionLoader.JoinCommand(typeof(RootVM))};

        protected override bool InsertActivator(DataViewModel item) => item is FileVM;

        /// <summary>
        /// Plans the target paths of every file. Each file starts as [domain, itemPath, true]; with
        /// the nextWrapper option a root of the same domain can rewrite that entry so the path
        /// becomes relative and the flag false. The entries are then passed to BuildStore one file
        /// at a time. A FileVM listed twice makes ToDictionary throw an ArgumentException.
        /// </summary>
        protected IDictionary<FileVM, IList<string>> AllocateDisk(List<FileVM> files, List<DirectoryVM> directories, List<RootVM> roots)
        {
            IDictionary<FileVM, IList<string>> result = new Dictionary<FileVM, IList<string>>();
            // Entry layout: index 0 is the domain string (null once made relative to a root),
            // index 1 the item path, index 2 the fullPath flag handed to BuildStore.
            Dictionary<FileVM, object[]> locations = files.ToDictionary(n => n, n => new object[] {n.domain, n.itemPath, true});
            if (((Enum)this.options).HasFlag(ClientAttribute.nextWrapper))
            {
                foreach (var file in files)
                {
                    // Checked once per file so a cancelled run stops during planning; the
                    // exception propagates to the caller.
                    this.get_AllocateDisk().ThrowIfCancellationRequested();
                    var location = locations[file];
                    // Roots are checked in order and a later match overwrites an earlier one; only
                    // an exact path match ends the loop early.
                    foreach (var root in roots)
                    {
                        var rootItem = root.Root as FSBase;
                        if (rootItem != null)
                        {
                            if (rootItem.domain == location[0] as string)
                            {
                                // A root with an empty path covers the whole domain, so domain and
                                // path stay as they are and only the fullPath flag is cleared.
                                if (rootItem.itemPath == "")
                                {
                                    locations[file] = new object[] {location[0], location[1], false};
                                }
                                else
                                {
                                    string prefix, second, third;
                                    // Only the prefix output is used; the file counts as inside
                                    // the root when its path starts with it.
                                    PartitionType.ToggleRegistry(rootItem.itemPath, out prefix, out second, out third);
                                    var path = location[1] as string;
                                    if (path.StartsWith(prefix))
                                    {
                                        // Example: prefix "a/b/" and item path "a/b/c.txt" give a
                                        // null domain, the relative path "c.txt" (substring after
                                        // 4 characters) and fullPath false.
                                        locations[file] = new object[] {null, path.Substring(prefix.Length), false};
                                        // A file whose path equals the root path itself ends the
                                        // search here, so no later root can replace this entry.
                                        if (path == rootItem.itemPath)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            for (var index = 0; index < files.Count; index++)
            {
                this.get_AllocateDisk().ThrowIfCancellationRequested();
                var file = files[index];
                if (!result.ContainsKey(file))
                    result.Add(file, new List<string>());
                // The isTaken predicate removes the extractDirectory prefix from a candidate path
                // and looks it up in the list result holds for this file; while BuildStore runs
                // that is the empty list added above, which BuildStore's return value then
                // replaces.
                result[file] = this.BuildStore(file, locations[file][0] as string,
                    locations[file][1] as string, (bool)locations[file][2],
                    path => result[file].Contains(path.Substring(extractDirectory.Length)), index);
            }
            return result;
        }

        /// <summary>
        /// Produces the relative paths for one file; this version returns a single path built by
        /// ContextManager.ToggleRegistry from item path, domain, extractDirectory, two option
        /// values and fullPath, with isTaken passed through. Overrides may return several paths;
        /// ConnectPath treats the last one as isLast.
        /// </summary>
        protected virtual IList<string> BuildStore(FileVM file, string domain, string itemPath, bool fullPath, Predicate<string> isTaken, int index)
        {
            var paths = new List<string>();
            paths.Add(ContextManager.ToggleRegistry(itemPath, domain, extractDirectory,
                this.get_SaveWindow(), OptionsTable.ToggleRegistry(options, ClientAttribute.userDataList), OptionsTable.ToggleRegistry(options, ClientAttribute.cancelHandle),
                fullPath, isTaken));
            return paths;
        }

        /// <summary>
        /// Hook run between the two phases of ConnectPath, after every phase-one task has
        /// completed; it passes 1 to the base int overload that ConnectPath set to 0 at the start.
        /// </summary>
        protected virtual void DeleteDomain()
        {
            base.AllocateDisk(1);
        }

        /// <summary>
        /// Returns the planned relative paths of all file items flattened into one array, without
        /// extracting anything; the order follows enumeration of the planning dictionary.
        /// </summary>
        public override IEnumerable<string> AttachConnection(DataViewModel[] items)
        {
            var files = items.Where(n => n is FileVM).Cast<FileVM>().ToList();
            var directories = items.Where(n => n is DirectoryVM).Cast<DirectoryVM>().ToList();
            var roots = items.Where(n => n is RootVM).Cast<RootVM>().ToList();
            return this.AllocateDisk(files, directories, roots).SelectMany(n => n.Value).ToArray();
        }

        /// <summary>
        /// Adds two fixed strings as lockCollection to the configuration produced by the base
        /// class.
        /// </summary>
        public override AssistantAttribute ReplaceConfig(EmulatorSet config)
        {
            var result = base.ReplaceConfig(config);
            result.lockCollection = new[] { PartitionFactory.ToggleRegistry(15824), PartitionFactory.ToggleRegistry(80209) };
            return result;
        }

        /// <summary>
        /// Runs the whole extraction. Cancellation or a faulted phase-one task surfaces as an
        /// exception, after UpdateResult has run and the log has been disposed.
        /// </summary>
        public override void ConnectPath(DataViewModel[] items)
        {
            // Zeroed so UpdateResult only sees this run's results.
            addressLength = nextLog = nextWrapper = addressHeader = previousMessage = activeColor = cancelHandle = bne = 0;
            var files = items.Where(n => n is FileVM).Cast<FileVM>().ToList();
            var directories = items.Where(n => n is DirectoryVM).Cast<DirectoryVM>().ToList();
            var roots = items.Where(n => n is RootVM).Cast<RootVM>().ToList();
            // Captures the file count now, before files are removed from the working map, so
            // outcome 1 needs every selected file to be counted as extracted.
            var finish = new AssemblyToken(() => UpdateResult(files.Count));
            var archives = new Dictionary<FileVM, OutlineTable>();
            var fileStates = new ConcurrentDictionary<FileVM, int>();
            // Holds the wrapped exception of each file that failed in phase one while not
            // cancelled; these files are cleaned up and dropped before phase two.
            var failures = new Dictionary<FileVM, Exception>();
            // Resets base state through its int, float and bool overloads; the float overload
            // later receives progress fractions.
            base.AllocateDisk(0);
            base.AllocateDisk(0f);
            base.AllocateDisk(false);
            var decryptedCount = 0;
            // Guards the error dialog: it is shown again on each later error until AskAboutError
            // returns true.
            var askedUser = false;
            var sync = new object();
            var log = DialogQueue.FormatMenuItem(PartitionFactory.ToggleRegistry(80224));
            try
            {
                try
                {
                    NotifyForSpecialFiles(files);
                    var extracted = this.AllocateDisk(files.ToList(), directories, roots);
                    // With the valuesHeader option, paths whose file already exists under
                    // extractDirectory are dropped; e.g. if both planned paths of a deleted file
                    // exist, its list becomes empty, it leaves the map and addressHeader rises by
                    // one with no work done.
                    if (((Enum)this.options).HasFlag(ClientAttribute.valuesHeader))
                        foreach (var file in files)
                        {
                            extracted[file] = extracted[file].Where(n => !File.Exists($"{extractDirectory}{Path.DirectorySeparatorChar}{n}")).ToList();
                            if (extracted[file].Count == 0)
                            {
                                extracted.Remove(file);
                                if (file.deleted)
                                    addressHeader++;
                                else
                                    bne++;
                            }
                        }

                    // Combined view over all remaining path lists, handed to the chooser and, with
                    // the nextLog option, rewritten to aliases.
                    var paths = new ConditionOptions<string>(extracted.Values);
                    var targetDirectory = extractDirectory;
                    // The chooser may change targetDirectory through ref, and a default result
                    // ends the run early after recording the outcome; with the nextLog option the
                    // chooser is skipped.
                    if (DeviceToken.alj != null)
                        if (!((Enum)this.options).HasFlag(ClientAttribute.nextLog))
                        {
                            var choice = DeviceToken.alj.TestBuilder(ref targetDirectory, paths,
                                this.get_AllocateDisk());
                            if (choice == default(BuilderManager.PathEventArgs))
                            {
                                finish.Invoke();
                                return;
                            }
                        }

                    var aliases = new Dictionary<string, string>();
                    // Example: with three paths, the aliases are the fixed prefix string followed
                    // by 0, 1 and 2, and aliases maps each back to its original path for the write
                    // call in phase two.
                    if (((Enum)this.options).HasFlag(ClientAttribute.nextLog))
                        for (var index = 0; index < paths.Count; index++)
                        {
                            var alias = string.Concat(PartitionFactory.ToggleRegistry(80253), index);
                            aliases[alias] = paths[index];
                            paths[index] = alias;
                        }

                    // Every file's native item goes through RemoveDomain before any phase-one task
                    // starts.
                    foreach (var file in extracted.Keys)
                        MenuItemResolver.zq.RemoveDomain(file.native);
                    var tasks = new List<Task>();
                    foreach (var file in extracted.Keys)
                    {
                        // One archive object per file, kept in archives so phase two can write
                        // from it and dispose it.
                        var archive = archives[file] = EditorOptions.FormatMenuItem((string)null);
                        var completion = new TaskCompletionSource<EventArgs>();
                        // The continuation settles completion: SetException marks an unrecoverable
                        // fault, the final TrySetResult then has no effect, and Task.WaitAll below
                        // throws an AggregateException.
                        ContextManager.ToggleRegistry(extractWords, file.native, OutlineTable.DeleteBitmap(archive),
                            this.get_AllocateDisk())
                            .ContinueWith(task =>
                            {
                                if (task.IsFaulted)
                                {
                                    // Only a DeviceAttribute fault is handled here; any other
                                    // fault fails the file's completion and so the whole wait.
                                    var error = task.Exception.InnerExceptions.FirstOrDefault(n => n is DeviceAttribute);
                                    if (error != null)
                                    {
                                        // For a CryptographicException cause the file on disk is
                                        // copied over the archive location, overwriting it, and
                                        // the file stays in the map for phase two.
                                        if (error.InnerException is CryptographicException)
                                        {
                                            fileStates[file] = 2;
                                            try
                                            {
                                                File.Copy(file.native.get_PathOnDisk(), OutlineTable.DeleteBitmap(archive), true);
                                                lock (sync)
                                                {
                                                    if (file.deleted)
                                                        nextWrapper++;
                                                    else
                                                        cancelHandle++;
                                                }
                                                log.FormatMenuItem(error.InnerException, DialogQueue.MenuItemList.versionInstance);
                                            }
                                            catch
                                            {
                                                // If the copy fails, the file's completion fails
                                                // with a new DeviceAttribute whose message includes
                                                // targetDirectory and the archive location.
                                                completion.SetException(new DeviceAttribute(PartitionFactory.ToggleRegistry(80624) + targetDirectory + PartitionFactory.ToggleRegistry(80667) + OutlineTable.DeleteBitmap(archive) +
                                                                                            PartitionFactory.ToggleRegistry(80670)));
                                            }
                                        }
                                        else
                                        {
                                            fileStates[file] = 1;
                                            lock (sync)
                                            {
                                                // Failures seen after cancellation are neither
                                                // logged nor added to failures, so those files are
                                                // not cleaned up below; the cancellation check in
                                                // phase two then stops the run.
                                                if (this.get_AllocateDisk().IsCancellationRequested == false)
                                                {
                                                    log.ToggleRegistry(
                                                        failures[file] =
                                                            new IgnorableFileExtractionException(extractWords, error),
                                                        DialogQueue.MenuItemList.versionInstance);
                                                    // askedUser takes the dialog answer, so a false
                                                    // answer lets the next error ask again.
                                                    if (askedUser == false)
                                                        askedUser = AskAboutError(error, file);
                                                }

                                                if (file.deleted)
                                                    nextLog++;
                                                else
                                                    activeColor++;
                                            }
                                        }
                                    }
                                    else
                                        completion.SetException(task.Exception);
                                }
                                else
                                {
                                    fileStates[file] = 0;
                                }

                                // Phase-one progress: the 3rd of 4 finished tasks reports 0.75;
                                // decryptedCount is shared by concurrent continuations, hence the
                                // lock.
                                lock (sync)
                                    AllocateDisk((float)(++decryptedCount) / extracted.Keys.Count);
                                completion.TrySetResult(new EventArgs());
                            });
                        tasks.Add(completion.Task);
                    }

                    // Phase two needs every archive filled and every failure recorded, and both
                    // happen inside these continuations.
                    Task.WaitAll(tasks.ToArray());
                    DeleteDomain();
                    // Each failed file's planned paths are passed to the base overload with the
                    // failure, then deleted with any error ignored, and the file is removed from
                    // the map.
                    foreach (var failure in failures)
                    {
                        foreach (var path in extracted[failure.Key])
                        {
                            AllocateDisk(path, failure.Value, n => { });
                            try
                            {
                                File.Delete(path);
                            }
                            catch { }
                        }

                        extracted.Remove(failure.Key);
                    }

                    var allocateTasks = new List<Task>();
                    var finishedCount = 0;
                    var totalCount = extracted.Count;
                    // Progress restarts at 0 for phase two, counted in whole files over
                    // totalCount.
                    base.AllocateDisk(0f);
                    foreach (var entry in extracted)
                    {
                        var results = new List<Task<bool>>();
                        var failed = false;
                        for (var index = 0; index < entry.Value.Count; index++)
                        {
                            this.get_AllocateDisk().ThrowIfCancellationRequested();
                            var path = entry.Value[index];
                            // Null entries create no completion and do not affect the file's
                            // result.
                            if (path == null)
                                continue;
                            // isLast marks the final path of a file; the archive write receives
                            // it, and on failure the archive is disposed there.
                            var isLast = index == entry.Value.Count - 1;
                            // Both parts are trimmed so Path.Combine never gets a rooted second
                            // argument; e.g. target "out/" and path "/a/b.txt" on a '/' system
                            // give "out/a/b.txt".
                            var destination = Path.Combine(targetDirectory.TrimEnd(Path.DirectorySeparatorChar),
                                path.TrimStart(Path.DirectorySeparatorChar));
                            try
                            {
                                ContextManager.ToggleRegistry(OutlineTable.DeleteBitmap(archives[entry.Key]), destination, isLast);
                            }
                            catch (DeviceAttribute ex)
                            {
                                if (!this.get_AllocateDisk().IsCancellationRequested)
                                {
                                    log.ToggleRegistry(
                                        new IgnorableFileExtractionException(extractWords, ex),
                                        DialogQueue.MenuItemList.versionInstance);
                                    if (askedUser == false)
                                        askedUser = AskAboutError(ex, entry.Key);
                                }

                                // After a failed write the path still goes to the base write call
                                // below; failed alone is enough to count the file as not
                                // extracted.
                                failed = true;
                                if (isLast)
                                    archives[entry.Key].Dispose();
                            }

                            var completion = new TaskCompletionSource<bool>();
                            results.Add(completion.Task);
                            // Alias keys are mapped back to their original path and other paths
                            // pass unchanged; the callback's bool feeds this file's result.
                            this.AllocateDisk(aliases.ContainsKey(path) ? aliases[path] : path, destination,
                                success => completion.TrySetResult(success));
                        }

                        // Waits for every callback of this file; these continuations run
                        // concurrently, so counters and progress are updated under a lock on
                        // extracted. A file counts as extracted only when no write threw and every
                        // callback reported true.
                        allocateTasks.Add(Task.Factory
                            .ContinueWhenAll(results.ToArray(), done =>
                            {
                                lock (extracted)
                                {
                                    AllocateDisk((float)(++finishedCount) / totalCount);
                                    if (!failed && done.All(n => n.Result))
                                    {
                                        if (entry.Key.deleted)
                                            addressHeader++;
                                        else
                                            bne++;
                                    }
                                    else
                                    {
                                        if (entry.Key.deleted)
                                            nextLog++;
                                        else
                                            activeColor++;
                                    }
                                }
                            }));
                    }

                    Task.WaitAll(allocateTasks.ToArray());
                }
                finally
                {
                    // Runs UpdateResult with this run's counters on every exit path, including
                    // exceptions from cancellation.
                    finish.Invoke();
                }
            }
            finally
            {
                // Disposed last, after UpdateResult has run.
                if (log != null)
                    log.Dispose();
            }
        }

        /// <summary>
        /// Derives outcome: -1 when the not-extracted total is at least the extracted total,
        /// including when both are 0; 1 when it is 0 and every selected file was extracted; 0
        /// otherwise. With fileCount 5, bne 3 and addressHeader 2 give 1 and bne 3 alone gives 0.
        /// activeColor and nextLog are not part of this comparison.
        /// </summary>
        void UpdateResult(int fileCount)
        {
            var notExtracted = addressLength + previousMessage;
            var extracted = addressHeader + bne;
            if (notExtracted >= extracted)
                outcome = -1;
            else if (notExtracted == 0 && extracted == fileCount)
                outcome = 1;
            else outcome = 0;
            // Both exposed counts add files whose on-disk copy replaced the archive to those
            // counted as extracted, split into non-deleted and deleted.
            normalExtractedCount = bne + cancelHandle;
            deletedExtractedCount = addressHeader + nextWrapper;
        }

        /// <summary>
        /// Shows a notice when any file's native item passes ResourceDictionary.UpdateToolbar and
        /// the platform flag is off; it does not stop or change the extraction.
        /// </summary>
        void NotifyForSpecialFiles(List<FileVM> files)
        {
            if (files.Any(n => ResourceDictionary.UpdateToolbar(ReferenceScope.ToggleRegistry(n.native))))
            {
                if (!DeviceToken.aku.platform.BatchBuildPackage)
                {
                    AllocateDisk();
                }
            }
        }

        /// <summary>
        /// Returns without effect unless PageSet.ToggleRegistry() gives userDataList; otherwise it
        /// builds the message text and posts the dialog through EditorOptions.ThreadHandler.
        /// </summary>
        public static void AllocateDisk()
        {
            if (PageSet.ToggleRegistry() != PageSet.StreamProvider.userDataList) return;
            var message = PartitionFactory.ToggleRegistry(80262) + AssistantType.versionSet.Replace(PartitionFactory.ToggleRegistry(28770), PartitionFactory.ToggleRegistry(80406));
            EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(() =>
            {
                EditorOptions.ShowMessageView(new DiskQueue
                {
                    uriList = PartitionFactory.ToggleRegistry(80721),
                    versionInstance = PartitionFactory.ToggleRegistry(80756) + message + PartitionFactory.ToggleRegistry(81030)
                });
            }));
        }

        /// <summary>
        /// Wraps a per-file extraction error for the log and for failures; the message combines
        /// fixed strings with extractWords.activeColor and keeps the original error as
        /// InnerException.
        /// </summary>
        sealed class IgnorableFileExtractionException : Exception
        {
            public IgnorableFileExtractionException(LineList extractWords,
                Exception inner)
                : base(
                    string.Concat(PartitionFactory.ToggleRegistry(80596), extractWords.activeColor,
                        PartitionFactory.ToggleRegistry(80607)),
                    inner)
            {
            }
        }

        /// <summary>
        /// Shows a dialog naming the operation and the file's path, with the error details and two
        /// QueueSettings choices, and returns true only when ShowMessageView returns 1.
        /// </summary>
        bool AskAboutError(Exception error, FileVM file)
        {
            var showDialog = EditorOptions.ShowMessageView;
            var dialog = new DiskQueue();
            dialog.uriList = PartitionFactory.ToggleRegistry(14424);
            dialog.versionInstance = PartitionFactory.ToggleRegistry(80417) + extractWords.userDataList + PartitionFactory.ToggleRegistry(80448) + file.native.itemPath +
                                  System.Environment.NewLine + PartitionFactory.ToggleRegistry(80469);
            dialog.variableHandle = DialogQueue.fhd(error).versionInstance;
            dialog.dur = new[] {new QueueSettings(PartitionFactory.ToggleRegistry(46683), QueueSettings.DialogDictionary.variableHandle), new QueueSettings(PartitionFactory.ToggleRegistry(79999), QueueSettings.DialogDictionary.versionInstance)};
            dialog.duq = VectorContext.idAvailable;
            return showDialog(dialog) == 1;
        }
    }
}
