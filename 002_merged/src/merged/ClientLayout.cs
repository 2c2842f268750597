/*
 * Extracts the selected file items to a target directory in two phases and tracks each file's
 * outcome in counters. ShowAddin splits the selected view models into files, directories and
 * roots, and gets each file's relative output paths from SelectStub, which calls JoinDevice. A
 * parallel first phase runs each file through ContextManager.ToggleRegistry into its own
 * OutlineTable. A sequential second phase passes that table's path and each final path to
 * ContextManager.ToggleRegistry and reports every path to SaveBookmark. A notification callback in
 * the finally block turns the counters, split by the file's deleted flag, into optionsPosition and
 * the base extracted counts; SelectCondition reuses SelectStub to list paths without extracting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssemblyConverter = norbera.presenter.AssemblyConverter;
using QueueAttribute = norbera.services.QueueAttribute;
namespace merged
{
    [ComponentStream(0, true, true, 0)]
    internal class ClientLayout : NetworkProvider
    {
        /// <summary>
        /// Result code exposed by SelectMemory; the notification callback in ShowAddin sets it to
        /// -1, 0 or 1 from the counters below.
        /// </summary>
        private int optionsPosition;

        // The export's labels, which PathSet.CloseConfig gives alike for every run.
        AssistantProvider extractWords => PathSet.CloseConfig(default(DirectoryFactory));
        public override bool UnregisterOutline
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Non-deleted files counted as successes, whether extracted in full or skipped because all
        /// their outputs already existed. All the counters here are reset together at the start of
        /// ShowAddin.
        /// </summary>
        protected int nextData = 0;

        /// <summary>
        /// Non-deleted files whose first phase failed with a CryptographicException inside a
        /// DeviceAttribute and whose on-disk bytes were copied instead.
        /// </summary>
        protected int containerCount = 0;

        /// <summary>
        /// Non-deleted files that failed in either phase.
        /// </summary>
        protected int idCount = 0;

        /// <summary>
        /// Added to lastWindow to form the total that the notification callback compares against
        /// the successes.
        /// </summary>
        protected int variableMap = 0;

        /// <summary>
        /// Deleted-file counterpart of nextData.
        /// </summary>
        protected int filterSet = 0;

        /// <summary>
        /// Deleted-file counterpart of containerCount.
        /// </summary>
        protected int generatorList = 0;

        /// <summary>
        /// Deleted-file counterpart of idCount.
        /// </summary>
        protected int generatorLength = 0;

        protected int lastWindow = 0;

        /// <summary>
        /// Reflects the last ShowAddin run once its notification callback has executed.
        /// </summary>
        public override int SelectMemory
        {
            get
            {
                return optionsPosition;
            }
        }

        public override string DisableComponent
        {
            get
            {
                return MemoryDesigner.PublishResource(16374);
            }
        }

        public override string TestConnection
        {
            get
            {
                return null;
            }
        }

        public override string EditOutline
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The three view model types this provider takes: files, directories and roots, matching
        /// the splits done in SelectCondition and ShowAddin.
        /// </summary>
        protected override norbera.presenter.DVMTagAttribute[] UnregisterPane
        {
            get
            {
                return new norbera.presenter.DVMTagAttribute[]
                {
                    ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.FileVM)),
                    ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.DirectoryVM)),
                    ActionLoader.JoinCommand(typeof(norbera.presenter.DataViewModels.RootVM)),
                };
            }
        }

        /// <summary>
        /// Only file items qualify; directories and roots are not extracted themselves, and roots
        /// only change how SelectStub builds paths.
        /// </summary>
        protected override bool EditEmulator(norbera.presenter.DataViewModel item)
        {
            return item is norbera.presenter.DataViewModels.FileVM;
        }

        /// <summary>
        /// Maps each file to its output paths relative to the extract directory. Each file starts
        /// as a triple of domain, item path and true. With the rootAddress option, a matching root
        /// can replace that triple so the path is relative to the root and the flag is false.
        /// JoinDevice then builds the list for every file in order.
        /// </summary>
        protected IDictionary<norbera.presenter.DataViewModels.FileVM, IList<string>> SelectStub(List<norbera.presenter.DataViewModels.FileVM> foundItems, List<norbera.presenter.DataViewModels.DirectoryVM> directories, List<norbera.presenter.DataViewModels.RootVM> roots)
        {
            var selectedPerFile = new Dictionary<norbera.presenter.DataViewModels.FileVM, IList<string>>();
            // ToDictionary throws an ArgumentException if foundItems holds the same file twice.
            // The array is read by position later: 0 domain, 1 path, 2 the bool passed to
            // JoinDevice as relatingToCap.
            var extractedItems = foundItems.ToDictionary(o => o, o => new object[] { o.domain, o.itemPath, true });

            if (options.HasFlag(EmulatorTree.rootAddress))
            {
                foreach (var file in foundItems)
                {
                    HideComponent.ThrowIfCancellationRequested();

                    // m keeps the original triple even after a root replaces the entry, so each
                    // later root is tested against the file's own domain and path, and the last
                    // matching root wins unless the loop breaks.
                    var m = extractedItems[file];

                    // Only roots whose Root is an FSBase are considered; other roots leave the
                    // file's triple as it is.
                    foreach (var databasePath in roots.Select(o => o.Root).OfType<norbera.presenter.DataViewModels.FSBase>())
                    {
                        if (databasePath.domain == m[0] as string)
                        {
                            // A root with an empty path covers the whole domain: domain and path
                            // stay and only the flag turns false.
                            if (databasePath.itemPath == "")
                            {
                                extractedItems[file] = new object[] { m[0], m[1], false };
                            }
                            else
                            {
                                // dn, the first output of ConnectionEditor.PublishResource for the
                                // root's path, is the prefix stripped from the file path.
                                ConnectionEditor.PublishResource(databasePath.itemPath, out string dn, out _, out _);

                                string relativePath = m[1] as string;
                                // For example, with dn "/a/" and file path "/a/b/c", Substring(3)
                                // gives "b/c" and the domain becomes null, unlike in the
                                // empty-path case.
                                if (relativePath.StartsWith(dn))
                                {
                                    extractedItems[file] = new object[] { null, relativePath.Substring(dn.Length), false };
                                    // When the file path is exactly the root's own path, no later
                                    // root is checked for this file.
                                    if (relativePath == databasePath.itemPath)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Paths are computed in foundItems order, and the index i is passed on as pathIndex.
            for (int i = 0; i < foundItems.Count; ++i)
            {
                HideComponent.ThrowIfCancellationRequested();
                var item = foundItems[i];
                if (!selectedPerFile.ContainsKey(item))
                {
                    selectedPerFile.Add(item, new List<string>());
                }

                // The predicate reads selectedPerFile[item] when it is called, not when it is
                // built. It strips extractDirectory.Length characters first, so a path shorter
                // than the extract directory would make Substring throw.
                Predicate<string> ignorabilityChecker = filePath => selectedPerFile[item].Contains(filePath.Substring(extractDirectory.Length));
                // The triple is unpacked by position here; the bool cast matches the true or false
                // stored above.
                selectedPerFile[item] = JoinDevice(item, extractedItems[item][0] as string, extractedItems[item][1] as string, (bool)extractedItems[item][2], ignorabilityChecker, i);
            }
            return selectedPerFile;
        }

        /// <summary>
        /// Builds one file's path list as a single entry from ContextManager.ToggleRegistry, fed
        /// with the domain, path, extract directory, PublishPartition, two option values, the flag
        /// and the predicate. ShowAddin accepts a list of any length and skips null entries.
        /// </summary>
        protected virtual IList<string> JoinDevice(norbera.presenter.DataViewModels.FileVM file, string domain, string itemPath, bool relatingToCap, Predicate<string> ignorabilityChecker, int pathIndex)
        {
            List<string> selectedPointers = new List<string>();

            selectedPointers.Add(ContextManager.ToggleRegistry(itemPath, domain, extractDirectory, PublishPartition, options.IncreaseFile(EmulatorTree.userDataHandle), options.IncreaseFile(EmulatorTree.childOutput), relatingToCap, ignorabilityChecker));

            return selectedPointers;
        }

        /// <summary>
        /// ShowAddin calls this right after the parallel phase, after the OpenProcess(0) made
        /// before it; a subclass can override the step.
        /// </summary>
        protected virtual void DisableRegistry()
        {
            OpenProcess(1);
        }

        /// <summary>
        /// Lists every output path without extracting: the same split and SelectStub call as
        /// ShowAddin, flattened into one array, with no queryHandle filtering or renaming.
        /// </summary>
        public override IEnumerable<string> SelectCondition(norbera.presenter.DataViewModel[] items)
        {
            var foundItems = items.Where(o => o is norbera.presenter.DataViewModels.FileVM).Cast<norbera.presenter.DataViewModels.FileVM>().ToList();
            var directories = items.Where(o => o is norbera.presenter.DataViewModels.DirectoryVM).Cast<norbera.presenter.DataViewModels.DirectoryVM>().ToList();
            var roots = items.Where(o => o is norbera.presenter.DataViewModels.RootVM).Cast<norbera.presenter.DataViewModels.RootVM>().ToList();

            var selectedPerFile = SelectStub(foundItems, directories, roots);

            return selectedPerFile.SelectMany(x => x.Value).ToArray();
        }

        /// <summary>
        /// Keeps the base result but replaces its urlInitialized with two resource strings.
        /// </summary>
        public override AssistantLoader ExitBitmap(CommandType type)
        {
            AssistantLoader result = base.ExitBitmap(type);
            result.urlInitialized = new string[] { MemoryDesigner.PublishResource(17302), MemoryDesigner.PublishResource(72637) };
            return result;
        }

        /// <summary>
        /// Failures in the parallel phase are sorted into cancellation, raw-copy fallback,
        /// ignorable errors and fatal errors. The second phase writes the remaining outputs under
        /// the target directory and waits for SaveBookmark on each one. The notification callback
        /// runs from the finally block, so it also runs after exceptions and cancellation.
        /// </summary>
        public override void ShowAddin(norbera.presenter.DataViewModel[] items)
        {
            // Counters start from zero on each call, so the results describe only this run.
            nextData = filterSet = idCount = variableMap = containerCount = generatorList = generatorLength = lastWindow = 0;

            var foundItems = items.Where(o => o is norbera.presenter.DataViewModels.FileVM).Cast<norbera.presenter.DataViewModels.FileVM>().ToList();
            var directories = items.Where(o => o is norbera.presenter.DataViewModels.DirectoryVM).Cast<norbera.presenter.DataViewModels.DirectoryVM>().ToList();
            var roots = items.Where(o => o is norbera.presenter.DataViewModels.RootVM).Cast<norbera.presenter.DataViewModels.RootVM>().ToList();

            // Collects every final path as it is attempted, so the cancellation cleanup can delete
            // partial output.
            var extractedItems = new List<string>();
            // Example: three files all succeeding give filterSet + nextData = 3 against a
            // considered total of 0, so optionsPosition is 1. If only two succeed, it is 0. If
            // none succeed, both totals are 0 and it is -1.
            var notificationContext = new ContextEventArgs(() =>
            {
                int totalConsidered = lastWindow + variableMap;
                int totalNonDeletedFound = filterSet + nextData;

                if (totalConsidered >= totalNonDeletedFound)
                {
                    optionsPosition = -1;
                }
                else
                {
                    if (totalConsidered == 0 && totalNonDeletedFound == foundItems.Count)
                    {
                        optionsPosition = 1;
                    }
                    else
                    {
                        optionsPosition = 0;
                    }
                }

                // The base counts add the raw-copied files to the successes, split by the deleted
                // flag.
                normalExtractedCount = nextData + containerCount;
                deletedExtractedCount = filterSet + generatorList;

                if (HideComponent.IsCancellationRequested)
                {
                    // Cancellation occurred. Cleaning up...
                    foreach (var path in extractedItems.Where(o => File.Exists(o)))
                    {
                        // Delete errors are swallowed so the cleanup goes on with the remaining
                        // paths.
                        try
                        {
                            File.Delete(path);
                        }
                        catch
                        {
                        }
                    }
                }
            });

            // Written from parallel iterations, so every write takes lockObject; phase two reads
            // it sequentially.
            var extractedPerFile = new Dictionary<norbera.presenter.DataViewModels.FileVM, OutlineTable>();
            // Phase-one outcome per file: 0 no error, 1 ignorable error, 2 raw copy after a
            // CryptographicException.
            var bookmarkErrors = new ConcurrentDictionary<norbera.presenter.DataViewModels.FileVM, int>();
            // Files whose phase-one error was ignorable; they are removed from selectedPerFile
            // before phase two.
            var ignoredExceptions = new Dictionary<norbera.presenter.DataViewModels.FileVM, Exception>();
            // Progress goes to HideMemory as a fraction from 0 to 1, reset here and again before
            // phase two.
            OpenProcess(0);
            HideMemory(0f);
            ViewPackage(false);
            int extractedCount = 0;
            // Once PrintDevice returns true, no more error dialogs are shown in this run.
            bool errorShown = false;
            object lockObject = new object();
            var exceptionsQueue = new ConcurrentQueue<Exception>();
            using (var logScope = DialogQueue.FormatMenuItem(MemoryDesigner.PublishResource(72652)))
            {
                try
                {
                    // May post a message first when some file passes the AssemblyConverter check;
                    // see ResolveXmlFile.
                    this.ExtractDomain(foundItems);
                    var selectedPerFile = SelectStub(foundItems, directories, roots);
                    // With queryHandle, outputs that already exist under the extract directory are
                    // dropped. A file left with none is removed and counted as a success without
                    // being processed, in nextData or, if deleted, in filterSet.
                    if (options.HasFlag(EmulatorTree.queryHandle))
                    {
                        foreach (var file in foundItems)
                        {
                            selectedPerFile[file] = selectedPerFile[file].Where(item =>
                                !File.Exists(extractDirectory + Path.DirectorySeparatorChar + item)).ToList();
                            if (selectedPerFile[file].Count == 0)
                            {
                                selectedPerFile.Remove(file);
                                if (file.deleted)
                                {
                                    ++filterSet;
                                }
                                else
                                {
                                    ++nextData;
                                }
                            }
                        }
                    }

                    // allFiles presents every file's paths as one list for the directory prompt
                    // and the renaming below.
                    IList<string> allFiles = new ActivatorManager<string>(selectedPerFile.Values);
                    string targetDirectory = extractDirectory;
                    // Unless userDataLength is set, DeviceToken.alj may change the target
                    // directory, and its urlInitialized result ends the run early after running
                    // the notification callback.
                    if (DeviceToken.alj != null && !options.HasFlag(EmulatorTree.userDataLength))
                    {
                        string newDirectory = targetDirectory;
                        BuilderManager.PathEventArgs selectDirectoryResult = DeviceToken.alj.TestBuilder(ref newDirectory, allFiles, HideComponent);
                        targetDirectory = newDirectory;
                        if (selectDirectoryResult == BuilderManager.PathEventArgs.urlInitialized)
                        {
                            notificationContext.Invoke();
                            return;
                        }
                    }
                    var oldNames = new Dictionary<string, string>();
                    // With userDataLength, each path is replaced by a resource prefix plus its
                    // index, for example index 2 gives the prefix followed by "2". oldNames maps
                    // each generated name back, so SaveBookmark gets the original path.
                    if (options.HasFlag(EmulatorTree.userDataLength))
                    {
                        for (int i = 0; i < allFiles.Count; ++i)
                        {
                            string newName = MemoryDesigner.PublishResource(72681) + i;
                            oldNames[newName] = allFiles[i];
                            allFiles[i] = newName;
                        }
                    }

                    // Each file that still has outputs passes its native object to
                    // XmlFileInfo.userDataHandle.LoadActivity before phase one.
                    foreach (var file in selectedPerFile.Keys)
                    {
                        XmlFileInfo.userDataHandle.LoadActivity(file.native);
                    }

                    exceptionsQueue = new ConcurrentQueue<Exception>();
                    // Phase one handles at most 50 files at once; after loopState.Stop, iterations
                    // already running can still finish.
                    var p = Parallel.ForEach(selectedPerFile.Keys, new ParallelOptions() { MaxDegreeOfParallelism = 50 }, (file, loopState) =>
                    {
                        // Files reached after cancellation are skipped and get no OutlineTable.
                        if (HideComponent.IsCancellationRequested)
                        {
                            return;
                        }

                        OutlineTable imageById = EditorOptions.FormatMenuItem(name: null);
                        lock (lockObject)
                            extractedPerFile[file] = imageById;

                        try
                        {
                            // Wait() wraps failures in AggregateException, so the catch unwraps
                            // them with GetBaseException.
                            ContextManager.ToggleRegistry(extractWords, file.native, OutlineTable.DeleteBitmap(imageById), HideComponent).Wait();
                            bookmarkErrors[file] = 0; // No error
                        }
                        catch (Exception e)
                        {
                            Exception b = e.GetBaseException();
                            if (b is OperationCanceledException)
                            {
                                // Cancelation.
                                exceptionsQueue.Enqueue(b);
                                // Stop prevents new iterations; the queued exception is rethrown
                                // after the loop unless the cancellation check there throws first.
                                loopState.Stop();
                            }
                            else if (b is DeviceAttribute)
                            {
                                // With a CryptographicException inside, the file's bytes on disk
                                // are copied over the OutlineTable path unchanged, and the file
                                // counts as a raw copy, not a failure.
                                if (b.InnerException is System.Security.Cryptography.CryptographicException)
                                {
                                    // DRM file.
                                    bookmarkErrors[file] = 2;
                                    try
                                    {
                                        File.Copy(file.native.PathOnDisk, OutlineTable.DeleteBitmap(imageById), true);
                                        lock (lockObject)
                                            if (file.deleted)
                                                ++generatorList;
                                            else
                                                ++containerCount;
                                        logScope.FormatMenuItem(b.InnerException, DialogQueue.MenuItemList.versionInstance);
                                    }
                                    catch
                                    {
                                        // If the raw copy also fails, an error naming the target
                                        // directory and the temporary path becomes fatal and stops
                                        // the loop.
                                        exceptionsQueue.Enqueue(new DeviceAttribute(MemoryDesigner.PublishResource(73052) + targetDirectory + MemoryDesigner.PublishResource(73095) + OutlineTable.DeleteBitmap(imageById) + MemoryDesigner.PublishResource(73098)));
                                        loopState.Stop();
                                    }
                                }
                                else
                                {
                                    // Any other DeviceAttribute is ignorable: the file is counted
                                    // as failed and is dropped before phase two.
                                    bookmarkErrors[file] = 1; // Some error
                                    lock (lockObject)
                                    {
                                        // Once cancelled, recording and the dialog are skipped,
                                        // but the failure is still counted.
                                        if (!HideComponent.IsCancellationRequested)
                                        {
                                            var ignorable = new IgnorableFileExtractionException(extractWords, b);
                                            ignoredExceptions[file] = ignorable;
                                            logScope.FormatMenuItem(ignorable, DialogQueue.MenuItemList.versionInstance);
                                            // PrintDevice runs inside the lock, so other failing
                                            // iterations wait while its dialog is open, and it is
                                            // shown again for later errors until it returns true.
                                            if (!errorShown)
                                            {
                                                errorShown = PrintDevice(b, file);
                                            }
                                        }

                                        if (file.deleted)
                                            ++generatorLength;
                                        else
                                            ++idCount;
                                    }
                                }
                            }
                            else
                            {
                                // Other errors are queued without stopping the loop, so the
                                // remaining files are still processed.
                                exceptionsQueue.Enqueue(b);
                            }
                        }
                        finally
                        {
                            // Progress counts every finished file, whatever its outcome.
                            lock (lockObject)
                                HideMemory((float)(++extractedCount) / selectedPerFile.Keys.Count);
                        }
                    });

                    DisableRegistry();

                    // For each ignorable failure, every planned output path goes to DisableAddin
                    // with the error and is deleted if present, and the file is removed so phase
                    // two skips it.
                    foreach (var file in ignoredExceptions)
                    {
                        foreach (var path in selectedPerFile[file.Key])
                        {
                            DisableAddin(path, file.Value, _ => { });
                            try
                            {
                                File.Delete(path);
                            }
                            catch
                            {
                            }
                        }

                        // Debug.Assert checks only in debug builds; each key here was present in
                        // selectedPerFile when its error was recorded.
                        bool success = selectedPerFile.Remove(file.Key);
                        Debug.Assert(success);
                    }

                    // Cancellation takes precedence over the queued errors.
                    HideComponent.ThrowIfCancellationRequested();

                    // Several queued errors are thrown together in an AggregateException; a single
                    // one is thrown as it is.
                    if (exceptionsQueue.Count > 1)
                    {
                        throw new AggregateException(exceptionsQueue);
                    }
                    if (exceptionsQueue.IsEmpty == false)
                    {
                        throw exceptionsQueue.First();
                    }

                    // Files are written - can use them.
                    var waitables = new List<Task>();
                    // threadsDone and totalThreads drive phase-two progress, one step per file.
                    int threadsDone = 0;
                    int totalThreads = selectedPerFile.Count;
                    HideMemory(0f);
                    foreach (var pair in selectedPerFile)
                    {
                        var paths = pair.Value; var file = pair.Key;
                        var TempDirectories = new List<Task<bool>>();
                        bool someIgnorableFailure = false;
                        for (int i = 0; i < paths.Count; ++i)
                        {
                            HideComponent.ThrowIfCancellationRequested();
                            string searchDirectory = paths[i];
                            // Null entries from JoinDevice produce no output and no SaveBookmark
                            // call.
                            if (searchDirectory == null)
                            {
                                continue;
                            }

                            // isLast tells ToggleRegistry this is the file's final output.
                            bool isLast = i == paths.Count - 1;
                            // Trimming keeps Path.Combine from dropping the target:
                            // targetDirectory "C:\out\" with path "\b.txt" becomes "C:\out\b.txt",
                            // while a rooted second argument would replace the first.
                            string tempName = Path.Combine(targetDirectory.TrimEnd(Path.DirectorySeparatorChar), searchDirectory.TrimStart(Path.DirectorySeparatorChar));
                            try
                            {
                                // Added before writing, so a cancelled run also deletes a partly
                                // written file.
                                extractedItems.Add(tempName);
                                ContextManager.ToggleRegistry(OutlineTable.DeleteBitmap(extractedPerFile[file]), tempName, isLast);
                            }
                            catch (DeviceAttribute e)
                            {
                                // A write failure is logged and remembered for the file, but
                                // SaveBookmark still runs for this path below.
                                if (!HideComponent.IsCancellationRequested)
                                {
                                    logScope.FormatMenuItem(new IgnorableFileExtractionException(extractWords, e), DialogQueue.MenuItemList.versionInstance);
                                    if (!errorShown)
                                    {
                                        errorShown = PrintDevice(e, file);
                                    }
                                }
                                someIgnorableFailure = true;

                                if (isLast)
                                {
                                    // Dispose FileStream.
                                    extractedPerFile[file].Dispose();
                                }
                            }

                            // SaveBookmark resolves this completion through its callback;
                            // Task.WaitAll below returns only after every callback has fired.
                            var completion = new TaskCompletionSource<bool>();
                            TempDirectories.Add(completion.Task);

                            SaveBookmark(oldNames.ContainsKey(searchDirectory) ? oldNames[searchDirectory] : searchDirectory, tempName,
                                         result => completion.TrySetResult(result));
                        }

                        // Once all the domains have been completed, update the thread counter.
                        waitables.Add(Task.Factory.ContinueWhenAll(TempDirectories.ToArray(), task =>
                        {
                            // Continuations for different files can run concurrently, hence the
                            // lock. pair and someIgnorableFailure are declared inside the loop, so
                            // each continuation reads its own file's values.
                            lock (selectedPerFile)
                            {
                                HideMemory((float)(++threadsDone) / totalThreads);
                                // A file succeeds only if no write failed and every SaveBookmark
                                // result was true; otherwise it counts as failed.
                                if (!someIgnorableFailure && task.All(o => o.Result == true))
                                {
                                    if (pair.Key.deleted)
                                        ++filterSet;
                                    else
                                        ++nextData;
                                }
                                else
                                {
                                    if (pair.Key.deleted)
                                        ++generatorLength;
                                    else
                                        ++idCount;
                                }
                            }
                        }));
                    }

                    // Blocks until every file's continuation has updated the counters, so the
                    // finally block sees final values.
                    Task.WaitAll(waitables.ToArray());
                    // Done...
                }
                finally
                {
                    notificationContext.Invoke();
                }
            }
        }

        /// <summary>
        /// Calls ResolveXmlFile only when some file passes AssemblyConverter.LoadComponent and
        /// DeviceToken.aku.platform.SelectFile is false.
        /// </summary>
        private void ExtractDomain(List<norbera.presenter.DataViewModels.FileVM> foundItems)
        {
            if (foundItems.Any(o => AssemblyConverter.LoadComponent(ConnectionManager.IncreaseFile(o.native))))
            {
                if (!DeviceToken.aku.platform.SelectFile)
                {
                    ResolveXmlFile();
                }
            }
        }

        /// <summary>
        /// Acts only when ControlManager.IncreaseFile() returns DomainAttribute.userDataHandle; the
        /// message, which includes a path built from AssistantType.versionSet, is shown through
        /// EditorOptions.ShowMessageView from a callback handed to ThreadHandler.DisposeOutline,
        /// and its result is not used.
        /// </summary>
        public static void ResolveXmlFile()
        {
            if (ControlManager.IncreaseFile() is ControlManager.DomainAttribute.userDataHandle)
            {
                string temporaryFile = MemoryDesigner.PublishResource(72690) + AssistantType.versionSet.Replace(MemoryDesigner.PublishResource(30207), MemoryDesigner.PublishResource(72834));
                EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(() =>
                {
                    var notifierResult = EditorOptions.ShowMessageView.Invoke(new ActivityQueue()
                    {
                        userDataHandle = MemoryDesigner.PublishResource(73149),
                        idHandle = MemoryDesigner.PublishResource(73184) + temporaryFile + MemoryDesigner.PublishResource(73458),
                    });
                }));
            }
        }

        /// <summary>
        /// Shows an error dialog naming the export label and the file path, with details from the
        /// error and two buttons. It returns true only when the notifier returns 1, which stops
        /// later dialogs in ShowAddin.
        /// </summary>
        private bool PrintDevice(Exception error, norbera.presenter.DataViewModels.FileVM file)
        {
            LineList notifier = EditorOptions.ShowMessageView;
            ActivityQueue info;

            info = new ActivityQueue()
            {
                userDataHandle = MemoryDesigner.PublishResource(14720),
                idHandle = MemoryDesigner.PublishResource(72845) + extractWords.userDataHandle + MemoryDesigner.PublishResource(72876) + file.native.itemPath + Environment.NewLine + MemoryDesigner.PublishResource(72897),
                urlInitialized = DialogQueue.fhd(error).versionInstance,
                managerAvailable = new BitmapEditor[]
                {
                    new BitmapEditor(MemoryDesigner.PublishResource(45409), BitmapEditor.DockingPaneInvoker.urlInitialized),
                    new BitmapEditor(MemoryDesigner.PublishResource(72427), BitmapEditor.DockingPaneInvoker.childOutput),
                },
                childOutput = QueueAttribute.managerAvailable,
            };

            return notifier(info) == 1;
        }

        /// <summary>
        /// Wraps an ignorable extraction error in a message built from extractWords.idHandle;
        /// ShowAddin logs it and records it per file.
        /// </summary>
        sealed class IgnorableFileExtractionException : Exception
        {
            public IgnorableFileExtractionException(AssistantProvider extractWords, Exception inner)
                : base(MemoryDesigner.PublishResource(73024) + extractWords.idHandle + MemoryDesigner.PublishResource(73035), inner)
            { }
        }
    }
}
