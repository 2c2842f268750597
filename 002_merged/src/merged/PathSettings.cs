/*
 * Wraps one device handle (outputHandle) to run backups, restores, encryption changes and
 * connection checks, and turns the handle's ActivatorStack results into (BackupFailure, string)
 * callbacks or message views. The mode passed to the constructor (rootKeywords) decides where
 * queries go: in DiskSet.urlInitialized mode they go to generatorHeader, and otherwise to
 * windowCount, which EnablePartition sets only after a restore completes. Every handle call
 * receives FreeControl, the token of the single addressCount source, so CheckQueue cancels all
 * current and later work of the instance. Backup folders come from PrintProcess and ListIcon, and
 * EditTreeNode picks and caches one static working folder for the whole process.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using USB;
using System.Security.Cryptography;
using static merged.EditorOptions;
using static merged.DeviceToken;
using static norbera.presenter.AssemblyConverter;
using static merged.MemoryDesigner;

namespace merged
{
    /// <summary>
    /// Handle calls here return bool? results with three outcomes: true means go on; false means
    /// refused, and callers report it or map it to NOT_TRUSTED; null means stop without a further
    /// report.
    /// </summary>
    public sealed class PathSettings : CommandType
    {
        public ComponentEventArgs outputHandle;
        /// <summary>
        /// Set once in the constructor; DisposeMemory, BatchBuildStream and CopyDeployment branch
        /// on DiskSet.urlInitialized, while ReduceEmulator branches on DiskSet.userDataHandle.
        /// </summary>
        readonly DiskSet rootKeywords;
        /// <summary>
        /// Reads through windowCount, so it throws NullReferenceException until EnablePartition has
        /// assigned windowCount.
        /// </summary>
        public TextFileTree lastTimer => windowCount.lastTimer;
        public DirectoryFactory attributes
        {
            get => previousFont;
            set => previousFont = value;
        }
        public AspectDesigner ListTextFile
        {
            set
            {
            }
            get => new XmlFileProvider();
        }
        public string sourceName => PublishResource(62520);
        /// <summary>
        /// Null until EnablePartition completes a restore; ChangeDomain and UncheckAddin check for
        /// null, ReduceEmulator does not.
        /// </summary>
        EditorType windowCount;
        /// <summary>
        /// Assigned only when the constructor gets DiskSet.urlInitialized; in other modes it stays
        /// null.
        /// </summary>
        ConditionAttribute generatorHeader;
        /// <summary>
        /// Falls back to CancellationToken.None if addressCount is null; the constructor always
        /// assigns it, so in practice this is the shared source's token.
        /// </summary>
        CancellationToken FreeControl => addressCount?.Token ?? CancellationToken.None;
        DirectoryFactory previousFont;
        CancellationTokenSource addressCount;
        public event SolutionQueue propStoreDisposed;
        /// <summary>
        /// Process-wide cache for EditTreeNode, shared by all instances.
        /// </summary>
        static string reasonInitialized;

        public PathSettings(ComponentEventArgs handle, DiskSet type = DiskSet.urlInitialized)
        {
            // A no-op handler lets CopyDeployment and EnablePartition raise the event without a
            // null check.
            propStoreDisposed = (success, model) => { };
            outputHandle = handle;
            rootKeywords = type;
            addressCount = new CancellationTokenSource();
            // Runs the CloseEditor check once at construction so the userDataHandle flag in
            // attributes is set or cleared before any other call; its failures are dropped.
            DisableCondition(null, res => { });
            if (type == DiskSet.urlInitialized)
            {
                // Only this mode gets the childOutput flag and a ConditionAttribute bound to this
                // instance and the handle.
                attributes |= DirectoryFactory.childOutput;
                generatorHeader = new ConditionAttribute(this, outputHandle);
            }
        }

        #region Helpers

        /// <summary>
        /// Turns the bool? from CloseEditor into the userDataHandle flag: true sets it, false
        /// clears it, and both then call success. On null the flag stays as it was and success is
        /// not called.
        /// </summary>
        void DisableCondition(System.Action success, Action<ActivatorStack> failure)
        {
            var res = outputHandle.CloseEditor(failure, FreeControl);
            if (res != null)
            {
                if (res == true)
                {
                    attributes |= DirectoryFactory.userDataHandle;
                }
                else
                {
                    attributes &= ~DirectoryFactory.userDataHandle;
                }
                success?.Invoke();
            }
        }

        #endregion

        public void FormatPath(System.Action connected, System.Action<BackupFailure, string> failure)
        {
            // Adapts the handle's ActivatorStack failure into the (BackupFailure, string) pair
            // that callers of this class receive.
            DisableCondition(connected, res => failure(res.urlInitialized, res.userDataHandle));
        }

        public bool OrderReference(DVMTagAttribute outputText)
        {
            return true;
        }

        /// <summary>
        /// In urlInitialized mode returns -1 when generatorHeader is missing and -2 when its
        /// get_CloseConfig check fails, and otherwise returns its FreeBitmap result; other modes go
        /// through ChangeDomain.
        /// </summary>
        public int DisposeMemory(DVMTagAttribute outputText, CancellationToken token)
        {
            if (rootKeywords == DiskSet.urlInitialized)
            {
                if (generatorHeader == null)
                {
                    return -1;
                }
                if (!generatorHeader.get_CloseConfig())
                {
                    return -2;
                }
                return generatorHeader.FreeBitmap(outputText, false, token);
            }
            return ChangeDomain(outputText, token);
        }

        /// <summary>
        /// Returns -1 when no restore has set windowCount yet, matching the -1 that DisposeMemory
        /// uses.
        /// </summary>
        public int ChangeDomain(DVMTagAttribute templateWindow, CancellationToken value)
        {
            if (windowCount != null)
            {
                return windowCount.DisposeMemory(templateWindow, value);
            }
            return -1;
        }

        public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute outputText, CancellationToken token)
        {
            if (rootKeywords == DiskSet.urlInitialized)
            {
                return generatorHeader.AttachClient(outputText, false, token);
            }
            return UncheckAddin(outputText, token);
        }

        /// <summary>
        /// Returns an empty list rather than null before a restore, so callers can enumerate
        /// without a check.
        /// </summary>
        public IEnumerable<DataViewModel> UncheckAddin(DVMTagAttribute templateWindow, CancellationToken value)
        {
            if (windowCount == null)
            {
                return new List<DataViewModel>();
            }
            return windowCount.BatchBuildStream(templateWindow, value);
        }

        public IEnumerable<DVMTagAttribute> ReduceEmulator()
        {
            // Every mode except DiskSet.userDataHandle lists entries from generatorHeader;
            // userDataHandle mode reads from the restored windowCount.
            return rootKeywords != DiskSet.userDataHandle ? DeleteProcess() : windowCount.ReduceEmulator();
        }

        public void ListEditor(DVMTagAttribute outputText)
        {
        }

        public void CheckQueue()
        {
            // addressCount is assigned only in the constructor, so after this call FreeControl
            // stays cancelled for the rest of this instance's life.
            addressCount.Cancel();
        }

        IEnumerable<DVMTagAttribute> DeleteProcess()
        {
            // Each type in CloneToolbox is turned into a tag through ActionLoader.JoinCommand.
            return generatorHeader.CloneToolbox.Select(type => ActionLoader.JoinCommand(type));
        }

        public void CopyDeployment(CancellationToken token)
        {
            // Only urlInitialized mode has a generatorHeader to run this on.
            if (rootKeywords != DiskSet.urlInitialized)
            {
                return;
            }
            try
            {
                generatorHeader.JoinSelection(token);
                // Checking the token after JoinSelection keeps a cancelled run from raising
                // propStoreDisposed; the OperationCanceledException goes to the rethrowing catch
                // below.
                token.ThrowIfCancellationRequested();
                propStoreDisposed(false, null);
            }
            catch (TypeInitializationException e)
            {
                // A type initialization failure is shown and reported only when the inner
                // exception text contains the resource string; any other such failure is rethrown
                // to the caller.
                if ((e.InnerException).ToString().Contains(PublishResource(19379)))
                {
                    var display = EditorOptions.ShowMessageView(new DiskQueue(PublishResource(62561), PublishResource(62612) + e.Message, null, null, null));
                    DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.uriList);
                }
                else
                {
                    throw;
                }
            }
            catch (OperationCanceledException)
            {
                // Caught before the general Exception clause so that cancellation reaches the
                // caller instead of showing up as an error message.
                throw;
            }
            catch (AFCException e)
            {
                // These two AFC codes share one message with the raw error text; every other AFC
                // code gets the general failure message. Both paths report the exception
                // afterward.
                if (e.ErrorCode == AFCError.ServiceNotConnected || e.ErrorCode == AFCError.EmptyResponse)
                {
                    var display = EditorOptions.ShowMessageView(new DiskQueue(PublishResource(63116), e.Message, null, null, null));
                }
                else
                {
                    var display = EditorOptions.ShowMessageView(new DiskQueue(PublishResource(20395), PublishResource(20428) + e.Message, null, null, null));
                }
                DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.uriList);
            }
            catch (Exception e)
            {
                // Anything else is shown and reported but not rethrown, so the caller sees a
                // normal return.
                var display = EditorOptions.ShowMessageView(new DiskQueue(PublishResource(20395), PublishResource(20428) + e.Message, null, null, null));
                DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.uriList);
            }
        }

        #region Directory Structure

        /// <summary>
        /// The result is cached in a static, so the setup runs only until it succeeds once. If
        /// there is no base folder or access fails, a folder under EditorOptions.CheckPage() is used
        /// instead. That folder is deleted when EditorOptions.ShuttingDown fires.
        /// </summary>
        public static string EditTreeNode()
        {
            // A folder chosen earlier, including the fallback folder, is returned without touching
            // the disk again.
            if (reasonInitialized != null)
            {
                return reasonInitialized;
            }
            var err = false;
            try
            {
                // A null base folder is handled the same way as an access failure: the fallback
                // path is used.
                var LocalState = AssemblyConverter.OrderReference(true);
                if (LocalState == null)
                {
                    err = true;
                }
                else
                {
                    // An existing folder under this resource name is deleted with its whole tree
                    // before the working folder is created.
                    var backupDirectory = Path.Combine(LocalState, PublishResource(63155));
                    if (Directory.Exists(backupDirectory))
                    {
                        // Remove old directory
                        Directory.Delete(backupDirectory, true);
                    }
                    var pathName = Path.Combine(LocalState, PublishResource(63176), PublishResource(63197));
                    // CreateDirectory also succeeds when the folder already exists, so a repeated
                    // setup does not fail here.
                    var newDir = Directory.CreateDirectory(pathName);
                    var pools = Directory.GetDirectories(pathName);
                    reasonInitialized = pathName;
                }
            }
            catch (UnauthorizedAccessException)
            {
                err = true;
            }
            catch (DirectoryNotFoundException)
            {
                err = true;
            }
            if (err)
            {
                // The early return above means this shutdown handler is registered only on the
                // first call that fails.
                reasonInitialized = Path.Combine(EditorOptions.CheckPage(), PublishResource(63197));
                EditorOptions.ShuttingDown += () =>
                {
                    // Reads the static when shutdown fires, so it deletes whatever path is cached
                    // at that moment.
                    var directory = new DirectoryInfo(reasonInitialized);
                    if (directory.Exists)
                    {
                        directory.Delete(true);
                    }
                };
            }
            return reasonInitialized;
        }

        #endregion

        public void AllocateDrive()
        {
            // ToggleVector turns the outcome into a message view, if any.
            outputHandle.CloseConfig(ToggleVector, FreeControl);
        }

        public void CleanProject()
        {
            outputHandle.JoinSelection(SplitStore, FreeControl);
        }

        /// <summary>
        /// SUCCESS shows nothing. DISCONNECTED and CANCELLED are shown only when disconnected is
        /// false, and both callers in this class pass true. The two *_WITH_MESSAGE cases show the
        /// text from the result, and values not listed fall through silently.
        /// </summary>
        void SplitComponent(ActivatorStack res, bool disconnected)
        {
            switch (res.urlInitialized)
            {
                case BackupFailure.SUCCESS:
                    break;
                case BackupFailure.DISCONNECTED:
                case BackupFailure.CANCELLED:
                    if (!disconnected)
                    {
                        var display = EditorOptions.ShowMessageView(new DiskQueue() { uriList = PublishResource(29083), versionInstance = PublishResource(63214) });
                    }
                    break;
                case BackupFailure.PASSCODE_PROTECTED:
                    var display2 = EditorOptions.ShowMessageView(new DiskQueue() { uriList = PublishResource(28789), versionInstance = PublishResource(28840) });
                    break;
                case BackupFailure.NOT_TRUSTED:
                    var display3 = EditorOptions.ShowMessageView(new DiskQueue() { uriList = PublishResource(28921), versionInstance = PublishResource(28960) });
                    break;
                case BackupFailure.ERROR_WITH_MESSAGE:
                    var display4 = EditorOptions.ShowMessageView(new DiskQueue() { uriList = PublishResource(14241), versionInstance = res.userDataHandle });
                    break;
                case BackupFailure.WARNING_WITH_MESSAGE:
                    var display5 = EditorOptions.ShowMessageView(new DiskQueue() { uriList = PublishResource(14720), versionInstance = res.userDataHandle });
                    break;
            }
        }

        /// <summary>
        /// Only TextFileProvider exceptions are caught, and they are shown only if the shared
        /// source has not been cancelled; every other exception type propagates to the caller.
        /// </summary>
        void TestMethod(ContextEventArgs connection, ComponentEventArgs device)
        {
            try
            {
                connection();
            }
            catch (TextFileProvider e)
            {
                if (!addressCount.IsCancellationRequested)
                {
                    var UiView = EditorOptions.ShowMessageView(new DiskQueue(PublishResource(14720), e.Message, null, new string[] { PublishResource(45409) }, null));
                }
            }
        }

        /// <summary>
        /// Creates a backup at sourcePath and returns that path on success. Every refusal is
        /// reported through connected, and the method then returns null.
        /// </summary>
        public string IncreaseView(System.Action<BackupFailure, string> connected, System.Action<double> progress, System.Action success, string sourcePath, FunctionDesigner log, bool restoreFill)
        {
            var connectionDisconnected = outputHandle.SearchToolbar(res =>
            {
                connected(res.urlInitialized, res.userDataHandle);
            }, FreeControl);
            // A null result returns without calling connected here; false is reported as
            // NOT_TRUSTED.
            if (connectionDisconnected != true)
            {
                if (connectionDisconnected == false)
                {
                    connected(BackupFailure.NOT_TRUSTED, null);
                }
                return null;
            }
            if (restoreFill)
            {
                // With restoreFill, the backup goes into a new subfolder named after the device
                // id, and the method refuses if that folder already exists.
                sourcePath = Path.Combine(sourcePath, outputHandle.AddDomain);
                if (Directory.Exists(sourcePath))
                {
                    connected(BackupFailure.ERROR_WITH_MESSAGE, PublishResource(63301));
                    return null;
                }
                var newDir = Directory.CreateDirectory(sourcePath);
            }
            else
            {
                var file = new DirectoryInfo(sourcePath).GetFiles();
                foreach (var t in file)
                {
                    // Without restoreFill, the target folder itself is used, and the method
                    // refuses if it already holds any file from TextFileTree.managerAvailable,
                    // compared without case.
                    if (TextFileTree.managerAvailable.Any(name => name.Equals(t.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        connected(BackupFailure.ERROR_WITH_MESSAGE, string.Format(PublishResource(63505), sourcePath));
                        return null;
                    }
                }
            }
            var Err = PublishResource(63632) + outputHandle.ToggleActivator;
            var model = outputHandle.ReplacePartition;
            // The connection type is appended to the log line only when it is known: for
            // Connected_UnknownType the line ends after ToggleActivator.
            Err = model != USB.ConnectionType.Connected_UnknownType ? Err + PublishResource(63655) + model : Err;
            log.IncreaseFile.WriteLine(Err);
            if (outputHandle.DisposePackage(sourcePath, res => connected(res.urlInitialized, res.userDataHandle), progress, message => { }, success, FreeControl))
            {
                return sourcePath;
            }
            return null;
        }

        /// <summary>
        /// Restores a backup from the device into a folder under the base folder and returns that
        /// folder, or null on any refusal or failure.
        /// </summary>
        public string RebuildPlugin(System.Action<BackupFailure, string> connected, System.Action<double> progress, System.Action success, CancellationToken cancelassemblyTree)
        {
            string pathName = null;
            var created = false;
            bool sharingDisconnected = false;
            var restored = false;
            // Cancelled when either the instance source or the caller's token is cancelled.
            var token = CancellationTokenSource.CreateLinkedTokenSource(FreeControl, cancelassemblyTree).Token;
            var connectionDisconnected = outputHandle.SearchToolbar(res =>
            {
                connected(res.urlInitialized, res.userDataHandle);
            }, token);
            if (connectionDisconnected != true)
            {
                if (connectionDisconnected == false)
                {
                    connected(BackupFailure.NOT_TRUSTED, null);
                }
                return null;
            }
            var defaultParent = AssemblyConverter.OrderReference(true);
            if (defaultParent == null)
            {
                if (!DeviceToken.aku.backupPermissionsView.DetachConnection())
                {
                    DialogQueue.FormatMenuItem(PublishResource(63668), DialogQueue.MenuItemList.versionInstance, null);
                }
                connected(BackupFailure.ERROR_WITH_MESSAGE, PublishResource(63808));
                return null;
            }
            try
            {
                try
                {
                    // The out arguments are crossed: PrintProcess's sharingDisconnected fills
                    // created and its duplicated fills this method's sharingDisconnected. So
                    // created is true for a new or copied folder, and sharingDisconnected is true
                    // only for a copy. Copy progress fills the first fifth: p = 50 reports 10.
                    PrintProcess(p => progress(0.2 * p), defaultParent, token, out pathName, out created, out sharingDisconnected);
                }
                catch (IOException e)
                {
                    // Two specific IO HResult values become one user-facing error; every other
                    // IOException is rethrown.
                    if (e.HResult == -2147024784 || e.HResult == -2147024857)
                    {
                        connected(BackupFailure.ERROR_WITH_MESSAGE, PublishResource(63857));
                        return null;
                    }
                    throw;
                }
                restored = outputHandle.DisposePackage(pathName, (res =>
                {
                    connected(res.urlInitialized, res.userDataHandle);
                }), (i =>
                {
                    if (sharingDisconnected)
                    {
                        // After a copy, device progress 0..100 is squeezed into 20..100 to follow
                        // the copy's 0..20: i = 50 becomes 60. Without a copy, i passes through
                        // unchanged.
                        i = i * 0.8 + 20;
                    }
                    // Values at or outside the ends are sent as -1; after remapping only 100 hits
                    // this, because 0 has already become 20.
                    if (i <= 0 || i >= 100)
                    {
                        progress(-1);
                    }
                    else
                    {
                        progress(i);
                    }
                }), message => { }, success, token);
                return restored ? pathName : null;
            }
            finally
            {
                // Also runs when an exception escapes. It deletes only a folder this call created
                // or copied; an existing backup that was reused has created false and is kept.
                if (!restored && created)
                {
                    if (Directory.Exists(pathName))
                    {
                        Directory.Delete(pathName, true);
                    }
                }
            }
        }

        void PrintProcess(System.Action<double> progress, string dirBackups, CancellationToken token, out string sourcePath, out bool sharingDisconnected, out bool duplicated)
        {
            sourcePath = null;
            sharingDisconnected = duplicated = false;
            // Candidates for this device, newest rootAddress first; the sequence is lazy and is
            // enumerated again by each Any and First below.
            var backups = DisconnectServer(false).OrderByDescending(res => res.rootAddress);
            if (!backups.Any())
            {
                sharingDisconnected = true;
                // No earlier backup: a fresh timestamped name under dirBackups is returned without
                // creating the folder.
                sourcePath = Path.Combine(dirBackups, PrintAssembly(outputHandle.AddDomain));
                return;
            }
            if (backups.Any(res => res.propStoreDisposed))
            {
                // Because of the ordering, this is the newest backup with propStoreDisposed set,
                // and it is reused in place.
                var archive = backups.First(res => res.propStoreDisposed);
                sourcePath = archive.previousWindow;
            }
            else
            {
                duplicated = sharingDisconnected = true;
                // No reusable backup: the newest one is copied into a new sibling folder, and both
                // flags are set so the caller knows to delete and rescale.
                ReplaceMethod(backups.First().previousWindow, progress, token, out sourcePath);
            }
        }

        public IEnumerable<TextFileTree> DisconnectServer(bool addendum = false)
        {
            // Entries registered for this device id; with addendum, entries found under
            // EditTreeNode() for the same device are added. Only entries whose lastTimer is true
            // are returned.
            var workingBackups = CommandDesigner.urlInitialized.DisposeFile(outputHandle.AddDomain);
            if (addendum)
            {
                workingBackups = workingBackups.Concat(XmlFileToken.JoinSelection(EditTreeNode(), null, false).Where(res => res.lineSet == outputHandle.AddDomain));
            }
            return workingBackups.Where(r => r.lastTimer);
        }

        void ReplaceMethod(string sourcePath, System.Action<double> progress, CancellationToken token, out string destPath)
        {
            // Drops the last path segment to get the parent: "a\b\c" gives "a\b". With a trailing
            // separator the last segment is empty, so "a\b\" gives "a\b" itself.
            var renamedParentPath = string.Join(Path.DirectorySeparatorChar.ToString(), sourcePath.Split(Path.DirectorySeparatorChar.ToString(), StringSplitOptions.None).Reverse().Skip(1).Reverse());
            destPath = Path.Combine(renamedParentPath, PrintAssembly(outputHandle.AddDomain));
            // The resource suffix is appended again and again until the name is free, so an
            // existing folder is never overwritten.
            while (Directory.Exists(destPath))
            {
                destPath += PublishResource(22414);
            }
            var newDir = Directory.CreateDirectory(destPath);
            var backupFileArray = Directory.GetFiles(sourcePath, PublishResource(11562), SearchOption.AllDirectories);
            double UiTree = backupFileArray.Count();
            foreach (var file in backupFileArray.Select((h, index) => new ResourceConverter<string, int>(h, index)))
            {
                // Returns with a partial copy; RebuildPlugin's finally block removes it when the
                // later restore does not succeed.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                // One file name, compared without case, is left out of the copy but still counts
                // toward progress.
                if (!Path.GetFileName(file.value).Equals(PublishResource(30868), StringComparison.OrdinalIgnoreCase))
                {
                    var restorePath = file.value;
                    // The path relative to sourcePath is taken by splitting once at "sourcePath"
                    // plus separator: for source "x\b", the file "x\b\s\f" gives "s\f".
                    var restoreTarget = Path.Combine(destPath, (restorePath.Split(new[] { sourcePath + Path.DirectorySeparatorChar }, 2, StringSplitOptions.None)).Last());
                    var recoveryDirectory = Directory.CreateDirectory(Path.GetDirectoryName(restoreTarget));
                    File.Copy(file.value, restoreTarget);
                    // Copies get the current time as their last-write time instead of keeping the
                    // source's time.
                    File.SetLastWriteTimeUtc(restoreTarget, DateTime.UtcNow);
                }
                // Uses the index before the file is counted, so with 4 files this reports 0, 25,
                // 50 and 75, never 100; the int product is divided by a double.
                progress(100 * file.index / UiTree);
            }
        }

        public static string PrintAssembly(string deviceID)
        {
            // Device id plus the local time, formatted by a resource pattern; ReplaceMethod adds a
            // suffix when the name is already taken.
            return deviceID + DateTime.Now.ToString(PublishResource(64057));
        }

        public SetEncryptionResult GenerateCommand(string fullBackupPath, string password, System.Action<BackupFailure, string> failure)
        {
            // Forwards password changes for the backup to the handle; failures reach the caller as
            // (BackupFailure, string).
            return outputHandle.UncheckSelection(fullBackupPath, password, connection =>
            {
                failure(connection.urlInitialized, connection.userDataHandle);
            }, message => { }, FreeControl);
        }

        public void ConnectContext(string sourcePath, System.Func<string, byte[]> getPasswordHash, System.Action success, System.Action<BackupFailure, string> failure, System.Action<double> progress, CancellationToken cancelassemblyTree)
        {
            var token = CancellationTokenSource.CreateLinkedTokenSource(cancelassemblyTree, FreeControl).Token;
            System.Action<ActivatorStack> connection = res =>
            {
                failure(res.urlInitialized, res.userDataHandle);
            };
            TestMethod(() =>
            {
                // success runs only when TestBuilder returns true; a false result relies on the
                // handle's own failure callback.
                if (outputHandle.TestBuilder(sourcePath, getPasswordHash, progress, message => { }, connection, token))
                {
                    success();
                }
            }, outputHandle);
        }

        public void EnablePartition(System.Func<string> destPath, System.Action unsupportedVersion, System.Action<BackupFailure, string> connected, System.Action<double> progress, List<string> FileList, bool restoreFill, CancellationToken token)
        {
            var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(token, FreeControl).Token;
            System.Action<ActivatorStack> connection = res =>
            {
                connected(res.urlInitialized, res.userDataHandle);
            };
            var connectionSucceeded = outputHandle.SearchToolbar(connection, linkedToken);
            // A null check result returns silently; false is reported as NOT_TRUSTED.
            if (connectionSucceeded == null)
            {
                return;
            }
            if (connectionSucceeded == false)
            {
                connected(BackupFailure.NOT_TRUSTED, null);
                return;
            }
            TestMethod(() =>
            {
                if (restoreFill)
                {
                    var connectionState = outputHandle.CloseEditor(connection, linkedToken);
                    if (connectionState == null)
                    {
                        return;
                    }
                    if (connectionState == false)
                    {
                        // This plain Exception is not a TextFileProvider, so TestMethod does not
                        // catch it and it propagates out of EnablePartition.
                        throw new Exception(PublishResource(64090));
                    }
                }
                // Newest local backup for this device, including ones under EditTreeNode(); with
                // restoreFill only entries with pathToken count.
                var previous = FormatNode(restoreFill, true);
                string backupPath;
                // The new working folder is seeded with the previous backup's managerAvailable
                // files only when its version is at least the resource version; Version.Parse
                // throws on a malformed version string.
                if (previous != null && Version.Parse(previous.logInstance) >= Version.Parse(PublishResource(64117)))
                {
                    backupPath = ListIcon(previous.previousWindow);
                }
                else
                {
                    backupPath = ListIcon(null);
                }
                var editor = new EditorType(backupPath);
                TextFileTree restored = outputHandle.UpdateMethod(editor.lastTimer, FileList, destPath, connection, value =>
                {
                    // The end values 0 and 100 are reported as -1.
                    if (value == 0 || value == 100)
                    {
                        progress(-1);
                    }
                    else
                    {
                        progress(value);
                    }
                }, message => { }, linkedToken);
                // windowCount and the event are left unchanged when the restore yields nothing or
                // was cancelled.
                if (restored == null || linkedToken.IsCancellationRequested)
                {
                    return;
                }
                restored.ClearOutline(CancellationToken.None);
                windowCount = new EditorType(restored);
                propStoreDisposed(true, ActionLoader.JoinCommand(typeof(FileVM)));
                // The previous backup folder is deleted only when its path contains the working
                // folder from EditTreeNode(), so backups elsewhere are kept.
                if (previous != null && previous.previousWindow.Contains(EditTreeNode()))
                {
                    Directory.Delete(previous.previousWindow, true);
                }
                // Invoked last, only after a restore that completed without cancellation.
                unsupportedVersion();
            }, outputHandle);
        }

        TextFileTree FormatNode(bool strictVersion, bool addendum = false)
        {
            var backups = DisconnectServer(addendum);
            if (strictVersion)
            {
                backups = backups.Where(res => res.pathToken);
            }
            // Highest rootAddress wins; null when no entry passes the filters.
            return backups.Any() ? backups.OrderByDescending(res => res.rootAddress).First() : null;
        }

        string ListIcon(string sourcePath)
        {
            // A new folder per call, named by UTC ticks under the working folder and device id, so
            // two calls do not collide unless they get the same tick.
            var backupPath = Path.Combine(EditTreeNode(), outputHandle.AddDomain, DateTime.UtcNow.Ticks.ToString());
            var newDir = Directory.CreateDirectory(backupPath);
            if (sourcePath != null)
            {
                foreach (var item in TextFileTree.managerAvailable)
                {
                    var sourceFilePath = Path.Combine(sourcePath, item);
                    if (File.Exists(sourceFilePath))
                    {
                        // Only files from TextFileTree.managerAvailable that exist in the source
                        // are copied; missing ones are skipped.
                        File.Copy(sourceFilePath, Path.Combine(backupPath, item));
                    }
                }
            }
            return backupPath;
        }

        public void FindBookmark(System.Action restored, System.Action<BackupFailure, string> connected, System.Action<double> progress, CancellationToken cancelassemblyTree)
        {
            var config = new ViewLayout(ViewLayout.PackageManager.urlInitialized);
            // The ViewLayout supplies both the backup path and the function that turns a name into
            // the password hash for ConnectContext.
            ConnectContext(config.QuoteBookmark, username => config.UncheckEditor(username), restored, connected, progress, cancelassemblyTree);
        }

        void ToggleVector(ActivatorStack res)
        {
            // Passing true keeps DISCONNECTED and CANCELLED silent, and ToggleVector and
            // SplitStore both do this.
            SplitComponent(res, true);
        }

        void SplitStore(ActivatorStack res)
        {
            SplitComponent(res, true);
        }

        bool DeployImage(TextFileTree x)
        {
            // Matches entries for this device, using the same lineSet test that DisconnectServer
            // applies to its extra entries.
            return x.lineSet == outputHandle.AddDomain;
        }
    }
}
