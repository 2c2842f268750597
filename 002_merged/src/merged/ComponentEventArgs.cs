/*
 * Wraps a connected device behind a blocking, cancellable facade: on construction it loads a
 * property dictionary from the ServerFactory, and afterwards exposes string properties read from
 * that dictionary along with operations for trust, encryption, backup, restore and erase. Almost
 * every operation runs its body through JoinWindow, which executes it on the thread pool and
 * waits. JoinWindow turns cancellation, and the known device exceptions recognised by
 * ReduceProcess, into ActivatorStack reports. Backup flows go through FreeBitmap, which drives an
 * EmulatorSite and then writes an info record from the dictionary-backed properties. Password
 * prompts go through FreeDevice, and selected-file handling after a backup goes through
 * NavigateDisk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    public sealed class ComponentEventArgs
    {
        /// <summary>
        /// Device connection that every query and operation in this class goes through; set once in
        /// the constructor.
        /// </summary>
        private readonly ServerFactory backupManager;

        /// <summary>
        /// Whole property set from the unkeyed BuildActivator query. LoadActivity replaces it each
        /// time it runs, and it is null if the result is not a Dictionary&lt;string, object&gt;.
        /// </summary>
        private Dictionary<string, object> defaultsData;

        /** Whether the device is trusted or not. This may be checked before or after creating a trust, so it can be used to see if the trust could have been successfully created. */
        public bool Trusted { get; private set; }

        /// <summary>
        /// Stays null unless the trusted load succeeds and the second capacity query returns a
        /// boxed long.
        /// </summary>
        public long? DiskCapacity { get; private set; }

        /** Null if unknown */
        public long? BatteryCurrentCapacity { get; private set; }

        public bool SelectFile => false;

        public bool ListEditor
        {
            get
            {
                // The stored value must be a boxed bool; a value of any other type ends in an
                // exception with a fixed message rather than a default.
                var backupEncrypted = defaultsData[MemoryDesigner.PublishResource(164672)] as bool?;
                if (!backupEncrypted.HasValue)
                    throw new Exception(MemoryDesigner.PublishResource(164697));
                return backupEncrypted == true;
            }
        }

        /// <summary>
        /// Blocks until the first property load finishes, using no cancellation and no error
        /// callback, so any failure other than cancellation escapes from the constructor.
        /// </summary>
        internal ComponentEventArgs(ServerFactory backupManager)
        {
            this.backupManager = backupManager;
            bool disposable;
            LoadActivity(out disposable, CancellationToken.None);
            Trusted = disposable;
        }

        /// <summary>
        /// Comes from the connection rather than the dictionary; FreeBitmap refuses to back up when
        /// it is null.
        /// </summary>
        public string AddDomain => backupManager.ExitGroup;

        /// <summary>
        /// Looks up a raw dictionary value by key: an absent key gives null, a byte array is
        /// returned as Base64 (bytes 1,2,3 give "AQID"), and anything else uses ToString.
        /// </summary>
        internal string UncheckEditor(string input)
        {
            if (defaultsData.ContainsKey(input))
            {
                var obj = defaultsData[input];
                if (!(obj is byte[] resultAsBytes))
                {
                    return obj.ToString();
                }
                else
                {
                    return Convert.ToBase64String(resultAsBytes);
                }
            }
            return null;
        }

        /// <summary>
        /// Runs a nested JoinWindow. The unkeyed query's out flag decides whether the capacity
        /// queries are made and becomes the reported trust state. If either capacity query throws,
        /// the empty catch leaves the remaining values as they were.
        /// </summary>
        private void LoadActivity(out bool disposable, CancellationToken ct)
        {
            bool canDo = false;
            JoinWindow(() =>
            {
                object queryResult = backupManager.BuildActivator(null, null, out canDo, ct);
                this.defaultsData = queryResult as Dictionary<string, object>;
                if (canDo)
                {
                    try
                    {
                        bool ignored;
                        this.BatteryCurrentCapacity = Convert.ToInt64(backupManager.BuildActivator(MemoryDesigner.PublishResource(164908), MemoryDesigner.PublishResource(164957), out ignored, ct));
                        this.DiskCapacity = backupManager.BuildActivator(MemoryDesigner.PublishResource(165002), MemoryDesigner.PublishResource(165043), out ignored, ct) as long?;
                    }
                    catch
                    {
                    }
                }
                return true;
            }, ct);
            disposable = canDo;
        }

        /// <summary>
        /// Accepts either an object[] or a List&lt;object&gt; result, and any other shape yields an
        /// empty list. Elements that are not strings become null entries rather than being dropped.
        /// </summary>
        private List<string> UncheckQueue
        {
            get
            {
                bool canDo;
                object queryResult = backupManager.BuildActivator(MemoryDesigner.PublishResource(162584), MemoryDesigner.PublishResource(162617), out canDo, CancellationToken.None);
                IEnumerable<object> items;
                if (queryResult is object[])
                    items = queryResult as object[];
                else if (queryResult is List<object>)
                    items = queryResult as List<object>;
                else
                    items = new List<object>();
                return items
                    .Select<object, string>(key => key as string)
                    .ToList();
            }
        }

        /// <summary>
        /// Backs up into the folder given by previousWindow, limited to the given file names. After
        /// the transfer, NavigateDisk runs with no password getter, and the errors list serves as
        /// the fallback result when the backup is locked or cannot be read. Returns false on
        /// cancellation or a reported error.
        /// </summary>
        public bool UpdateMethod(TextFileTree existingBackup, List<string> contents, Action<ActivatorStack> errorAction, Action<double> progressChanged,
            Action<string> logStatus, CancellationToken ct, List<string> errors = null)
        {
            return JoinWindow(() => FreeBitmap(existingBackup.previousWindow, errorAction, progressChanged, logStatus, ct, null, new HashSet<string>(contents), () => NavigateDisk(existingBackup, contents, null, logStatus, ct, errors)), ct, errorAction: errorAction);
        }

        /// <summary>
        /// Same backup path, but passwordGetter can unlock an encrypted backup. On success a tree
        /// is built with TextFileTree.Sort, and the password is applied to it through FreeDevice
        /// before it is returned. Any failure or refusal yields null.
        /// </summary>
        public TextFileTree UpdateMethod(TextFileTree existingBackup, List<string> contents, Func<string> passwordGetter, Action<ActivatorStack> errorAction, Action<double> progressChanged, Action<string> logStatus, CancellationToken ct)
        {
            return JoinWindow(() =>
            {
                if (FreeBitmap(existingBackup.previousWindow, errorAction, progressChanged, logStatus, ct, null, new HashSet<string>(contents), () => NavigateDisk(existingBackup, contents, passwordGetter, logStatus, ct)))
                {
                    var pathSet = TextFileTree.Sort(existingBackup);
                    if (FreeDevice(pathSet, passwordGetter))
                        return pathSet;
                }
                return null;
            }, ct, errorAction: errorAction);
        }

        public bool TestBuilder(string extractedBackup, Func<string, byte[]> dataGetter, Action<double> progressChanged, Action<string> logStatus, Action<ActivatorStack> errorAction, CancellationToken ct)
        {
            // The error callback is passed positionally as JoinWindow's errorAction, so device
            // failures inside the private overload are reported rather than thrown.
            return JoinWindow(() => TestBuilder(extractedBackup, dataGetter, progressChanged, logStatus, ct), ct, errorAction);
        }

        /// <summary>
        /// Runs FreeBitmap with no filter and no post-backup step; onClearedDevice is the callback
        /// passed to EmulatorSite as its hello action.
        /// </summary>
        public bool DisposePackage(string backupDirectory, Action<ActivatorStack> errorAction, Action<double> progressChanged, Action<string> logStatus, Action onClearedDevice, CancellationToken ct)
            => JoinWindow(() => FreeBitmap(backupDirectory, errorAction, progressChanged, logStatus, ct, onClearedDevice, null, null), ct, errorAction);

        /// <summary>
        /// Runs after the transfer to apply the selection. It returns null only when a real
        /// password getter gave up. It returns knownRelativePaths, or an empty list, when the
        /// backup stays locked with no getter, cannot be read, or cannot be modified.
        /// </summary>
        private static List<string> NavigateDisk(TextFileTree existingBackup, List<string> selectedFiles, Func<string> pathName, Action<string> logStatus, CancellationToken ct, List<string> knownRelativePaths = null)
        {
            // A getter that returns null makes FreeDevice fail straight away, instead of
            // prompting, whenever a password is needed.
            Func<string> passwordGetter = pathName ?? (() => null);
            if (!FreeDevice(existingBackup, passwordGetter))
            {
                if (pathName == null)
                {
                    List<string> result;
                    string message;
                    if (knownRelativePaths != null)
                    {
                        result = knownRelativePaths;
                        message = MemoryDesigner.PublishResource(162654);
                    }
                    else
                    {
                        result = new List<string>();
                        message = MemoryDesigner.PublishResource(162709);
                    }

                    logStatus(existingBackup.lineSet + MemoryDesigner.PublishResource(162768) + message);
                    return result;
                }

                return null;
            }

            try
            {
                // The backup has to load successfully before childUserData and userDataID are used
                // below; a load failure is logged and the fallback list is returned.
                existingBackup.ClearOutline(ct);
            }
            catch (Exception ex)
            {
                logStatus(string.Format(MemoryDesigner.PublishResource(162835), existingBackup.lineSet, ex));
                return knownRelativePaths ?? new List<string>();
            }

            if (!existingBackup.childUserData.canModify)
            {
                logStatus(MemoryDesigner.PublishResource(162969));
                return knownRelativePaths ?? new List<string>();
            }

            // Example: with selected files {a, b} and a list of {b, c}, CloseConfig gets {b}, yet
            // the full list {b, c} is returned. A CloseConfig failure is only logged.
            var notPresent = existingBackup.userDataID.UpdateMethod.ToList();
            string outputPath;
            if (!existingBackup.childUserData.CloseConfig(selectedFiles.Where(a => notPresent.Contains(a)), new List<string>(), out outputPath, true, true))
                logStatus(MemoryDesigner.PublishResource(163048) + outputPath);

            return notPresent;
        }

        /// <summary>
        /// Returns true when no password is needed or one is accepted, and false when the getter
        /// returns null. The getter is asked again after each IncorrectPassword, and any other
        /// failed state throws a non-warning USBMessageException.
        /// </summary>
        private static bool FreeDevice(TextFileTree existingBackup, Func<string> pathName)
        {
            if (existingBackup.pathToken)
            {
                if (!existingBackup.syncObjectInstance)
                {
                    var resultType = iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword;
                    string errorResult = null;
                    string passwordInput = null;
                    do
                    {
                        passwordInput = pathName();
                        if (passwordInput == null)
                            return false;
                        resultType = existingBackup.IncreaseAssistant(passwordInput, out errorResult);
                    } while (resultType == iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword);

                    if (resultType == iTunesBackupAPI.iTunesSetPasswordState.Success)
                        existingBackup.ListEditor(passwordInput);
                    else
                    {
                        if (resultType == iTunesBackupAPI.iTunesSetPasswordState.iOS40NotSupported)
                            throw new USB.USBMessageException(MemoryDesigner.PublishResource(14735), false);
                        throw new USB.USBMessageException(string.Format(MemoryDesigner.PublishResource(163105), resultType, errorResult), false);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cancellation is checked only after the EmulatorSite is created, and it returns false
        /// instead of throwing; the site is disposed either way.
        /// </summary>
        private bool TestBuilder(string input, Func<string, byte[]> dataGetter, Action<double> progressChanged, Action<string> logStatus, CancellationToken ct)
        {
            bool successful = false;
            using (var browser = new EmulatorSite(backupManager, true, logStatus, ct))
            {
                if (ct.IsCancellationRequested)
                    return false;
                successful = browser.DisposePackage(progressChanged, input, dataGetter);
            }

            return successful;
        }

        /// <summary>
        /// Requires the five identity values. If any is null, the null flags are logged and a
        /// single ERROR_WITH_MESSAGE is reported without touching the device. After a successful
        /// transfer it writes an info record, stamped with the UTC time, into backupDirectory.
        /// </summary>
        private bool FreeBitmap(string backupDirectory, Action<ActivatorStack> errorAction, Action<double> progressChanged,
            Action<string> logStatus, CancellationToken ct, Action sendHelloMessage = null, HashSet<string> filter = null, Func<List<string>> attemptBackup = null)
        {
            if (ToggleActivator == null || FreeCommand == null || CleanConnection == null ||
                DisableGroup == null || AddDomain == null)
            {
                EditorContext.FormatMenuItem(MemoryDesigner.PublishResource(158695), string.Format(MemoryDesigner.PublishResource(163226), ToggleActivator == null, FreeCommand == null, CleanConnection == null, DisableGroup == null, AddDomain == null), true);
                errorAction(new ActivatorStack(USB.BackupFailure.ERROR_WITH_MESSAGE, MemoryDesigner.PublishResource(163331), null));
                return false;
            }

            // EmulatorSite always receives a callable action, so callers may leave
            // sendHelloMessage out.
            sendHelloMessage = sendHelloMessage ?? (() => { });
            bool success = false;
            using (var browser = new EmulatorSite(backupManager, true, logStatus, ct))
            {
                ct.ThrowIfCancellationRequested();
                success = browser.TestBuilder(backupDirectory, progressChanged, sendHelloMessage, filter, attemptBackup);
            }
            // Cancellation after the transfer throws here, so no info record is written for a
            // backup that was cancelled.
            ct.ThrowIfCancellationRequested();

            if (!success)
                return false;

            // ToggleActivator has already had invalid file-name characters stripped by
            // UnregisterStore, and the Replace below alters it further before it labels the
            // record.
            string justTheRegion = ToggleActivator.Replace(MemoryDesigner.PublishResource(163442), MemoryDesigner.PublishResource(126447));
            var backupInfo = new FormDictionary.ClientEventArgs
            {
                childOutput = justTheRegion ?? MemoryDesigner.PublishResource(5969),
                urlInitialized = FreeCommand ?? MemoryDesigner.PublishResource(5969),
                idHandle = CleanConnection ?? MemoryDesigner.PublishResource(5969),
                userDataHandle = DisableGroup ?? MemoryDesigner.PublishResource(5969),
                managerAvailable = DateTime.UtcNow
            };
            // Mixes device values, a constant 1 and a label built from the region with local date
            // and time formatting. The values are read again here, so they reflect the dictionary
            // as it is now.
            backupInfo.outputEnabled = new Dictionary<string, object>()
            {
                { MemoryDesigner.PublishResource(122496), OpenServer },
                { MemoryDesigner.PublishResource(163445), RegisterDisk },
                { MemoryDesigner.PublishResource(163458), AddDomain },
                { MemoryDesigner.PublishResource(163493), 1 },
                { MemoryDesigner.PublishResource(163532), string.Format(MemoryDesigner.PublishResource(163557), justTheRegion, DateTime.Now.ToString(MemoryDesigner.PublishResource(163586)), DateTime.Now.ToString(MemoryDesigner.PublishResource(163607))) },
                { MemoryDesigner.PublishResource(11000), PublishGroup },
                { MemoryDesigner.PublishResource(163618), ListForm },
                { MemoryDesigner.PublishResource(163633), ListTextFile },
                { MemoryDesigner.PublishResource(163658), DisposeMemory }
            };
            ct.ThrowIfCancellationRequested();
            FormDictionary.TestBuilder(backupDirectory, backupInfo, false);

            return true;
        }

        /// <summary>
        /// Calls the connection directly without JoinWindow, so its exceptions and cancellation
        /// reach the caller unchanged; CloneToolbox below behaves the same way.
        /// </summary>
        public PluginDesigner AttachClient(CancellationToken ct)
            => backupManager.OpenServer(ct);
        public Dictionary<string, Dictionary<string, object>> CloneToolbox(CancellationToken ct)
            => backupManager.RegisterDisk(ct);

        /// <summary>
        /// Passes no error callback, so only cancellation is absorbed and every other failure is
        /// rethrown to the caller.
        /// </summary>
        public void UpdateFunction(CancellationToken ct)
            => JoinWindow(() =>
            {
                backupManager.PublishGroup(ct);
                return true;
            }, ct);

        public void JoinSelection(Action<ActivatorStack> errorAction, CancellationToken ct) =>
            JoinWindow(() =>
            {
                backupManager.ResolveProject(ct);
                return true;
            }, ct, errorAction);

        public void CloseConfig(Action<ActivatorStack> errorAction, CancellationToken ct)
            => JoinWindow(() =>
            {
                backupManager.ListForm(ct);
                return true;
            }, ct, errorAction);

        /// <summary>
        /// Updates Trusted from DeleteBuilder and reloads device data only on a change from
        /// untrusted to trusted. Returns null when cancelled or when an error is reported.
        /// </summary>
        public bool? SearchToolbar(Action<ActivatorStack> errorAction, CancellationToken ct)
            => JoinWindow<bool?>(() =>
            {
                bool prevTrusted = Trusted;
                Trusted = backupManager.DeleteBuilder(ct);
                if (!prevTrusted)
                {
                    if (Trusted)
                    {
                        LoadActivity(out bool obj, ct);
                    }
                }

                return Trusted;
            }, ct, errorAction);

        public bool? CloseEditor(Action<ActivatorStack> errorAction, CancellationToken ct)
            => JoinWindow<bool?>(() =>
            {
                // A false out flag raises DeviceNotPairedException. With an error callback,
                // ReduceProcess reports that as NOT_TRUSTED and clears Trusted.
                object encrypted = backupManager.BuildActivator(MemoryDesigner.PublishResource(165078), MemoryDesigner.PublishResource(165125), out bool canDo, ct);
                if (!canDo)
                    throw new USB.DeviceNotPairedException();

                // The result is true only for a boxed true; any other value, including null,
                // counts as not encrypted.
                bool ans = (encrypted as bool?) == true;
                if (canDo)
                {
                    if (!Trusted)
                    {
                        LoadActivity(out bool obj, ct);
                        Trusted = true;
                    }
                }

                return ans;
            }, ct, errorAction);

        /// <summary>
        /// Unlike the backup paths, this EmulatorSite is created with false as its second argument,
        /// and the finally block disposes it even when UpdateMethod throws.
        /// </summary>
        public USB.SetEncryptionResult UncheckSelection(string username, string password, Action<ActivatorStack> errorAction, Action<string> logStatus,
            CancellationToken ct)
            => JoinWindow(() =>
            {
                EmulatorSite browser = new EmulatorSite(backupManager, false, logStatus, ct);
                try
                {
                    return browser.UpdateMethod(username, password);
                }
                finally
                {
                    browser?.Dispose();
                }
            }, ct, errorAction);

        /// <summary>
        /// Runs the query on the thread pool and blocks until it finishes. Cancellation, whether
        /// seen by Wait or thrown inside the query, produces a CANCELLED report and default(A):
        /// false for bool, null for bool? and reference types.
        /// </summary>
        private A JoinWindow<A>(Func<A> query, CancellationToken ct, Action<ActivatorStack> errorAction = null)
        {
            var task = Task.Run(query, ct);
            try
            {
                task.Wait(ct);
                return task.Result;
            }
            catch (OperationCanceledException)
            {
                errorAction?.Invoke(new ActivatorStack(USB.BackupFailure.CANCELLED, MemoryDesigner.PublishResource(163687), null));
                return default(A);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException is OperationCanceledException)
                {
                    errorAction?.Invoke(new ActivatorStack(USB.BackupFailure.CANCELLED, MemoryDesigner.PublishResource(163687), null));
                    return default(A);
                }
                else
                {
                    // Exceptions that ReduceProcess does not recognise, or any exception when no
                    // callback is given, are rethrown with their original stack through
                    // ExceptionDispatchInfo.
                    if (errorAction != null && ReduceProcess(ex.InnerException, errorAction))
                        return default(A);
                    else
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            return default(A); // won't execute
        }

        public USB.ConnectionType ReplacePartition
            => backupManager.ViewMenu;
        /// <summary>
        /// This and each property below read one dictionary key through UncheckEditor, so a missing
        /// key gives null and byte values come back as Base64.
        /// </summary>
        public string OpenPlugin
            => UncheckEditor(MemoryDesigner.PublishResource(163720));
        public string GenerateComponent
            => UncheckEditor(MemoryDesigner.PublishResource(163751));
        public string CloseComponent
            => UncheckEditor(MemoryDesigner.PublishResource(163780));
        public string ExitGroup
            => UncheckEditor(MemoryDesigner.PublishResource(163809));
        public string ViewMenu
            => UncheckEditor(MemoryDesigner.PublishResource(163840));
        public string DisposeFile
            => UncheckEditor(MemoryDesigner.PublishResource(163873));
        public string RebuildBuilder
            => UncheckEditor(MemoryDesigner.PublishResource(163888));
        public string DeployProcess
            => UncheckEditor(MemoryDesigner.PublishResource(163909));
        public string DeleteBuilder
            => UncheckEditor(MemoryDesigner.PublishResource(163934));
        public string BuildActivator
            => UncheckEditor(MemoryDesigner.PublishResource(163947));
        public string RebuildPath
            => UncheckEditor(MemoryDesigner.PublishResource(163960));
        /// <summary>
        /// The only dictionary-backed property that goes through UnregisterStore, which makes it
        /// usable as part of a file name.
        /// </summary>
        public string ToggleActivator
            => UnregisterStore(UncheckEditor(MemoryDesigner.PublishResource(163983)));
        public string FreeCommand
            => UncheckEditor(MemoryDesigner.PublishResource(164004));
        public string CleanConnection
            => UncheckEditor(MemoryDesigner.PublishResource(164027));
        public string DisableGroup
            => UncheckEditor(MemoryDesigner.PublishResource(156576));
        public string ResolvePane
            => UncheckEditor(MemoryDesigner.PublishResource(164052));
        public string SaveStore
            => UncheckEditor(MemoryDesigner.PublishResource(164083));
        public string CloneOutline
            => UncheckEditor(MemoryDesigner.PublishResource(164114));
        public string PublishGroup
            => UncheckEditor(MemoryDesigner.PublishResource(164147));
        public string ListForm
            => UncheckEditor(MemoryDesigner.PublishResource(164206));
        public string ResolveProject
            => UncheckEditor(MemoryDesigner.PublishResource(164267));
        public string OpenServer
            => UncheckEditor(MemoryDesigner.PublishResource(164294));
        public string RegisterDisk
            => UncheckEditor(MemoryDesigner.PublishResource(164367));
        public string SplitCommand
            => UncheckEditor(MemoryDesigner.PublishResource(164442));
        public string IncreaseAssistant
            => UncheckEditor(MemoryDesigner.PublishResource(164473));
        public string ListTextFile
            => UncheckEditor(MemoryDesigner.PublishResource(164496));
        public string DisposeMemory
            => UncheckEditor(MemoryDesigner.PublishResource(164519));
        public string OrderReference
            => UncheckEditor(MemoryDesigner.PublishResource(164544));
        public string BatchBuildStream
            => UncheckEditor(MemoryDesigner.PublishResource(164565));
        public string ReduceEmulator
            => UncheckEditor(MemoryDesigner.PublishResource(164588));
        public string SplitNetwork
            => UncheckEditor(MemoryDesigner.PublishResource(164607));
        public string Sort
            => UncheckEditor(MemoryDesigner.PublishResource(164624));
        public string ClearOutline
            => UncheckEditor(MemoryDesigner.PublishResource(164649));

        /// <summary>
        /// Removes every character that Path.GetInvalidFileNameChars lists; for example "a/b"
        /// becomes "ab". Null passes through unchanged.
        /// </summary>
        private static string UnregisterStore(string s)
        {
            string result = s;
            if (result != null)
            {
                foreach (var c in Path.GetInvalidFileNameChars())
                    result = result.Replace(c.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// Turns known exceptions into ActivatorStack reports. Returning true tells JoinWindow to
        /// return default(A); returning false makes it rethrow.
        /// </summary>
        private bool ReduceProcess(Exception exbase, Action<ActivatorStack> errorAction)
        {
            if (exbase is USB.DeviceDisconnectedException)
            {
                errorAction(new ActivatorStack(USB.BackupFailure.DISCONNECTED, null, exbase.Message));
                return true;
            }
            if (exbase is USB.DeviceNotPairedException)
            {
                // Trusted is cleared before the report, so callers that check the property from
                // inside the callback already see the new state.
                Trusted = false;
                errorAction(new ActivatorStack(USB.BackupFailure.NOT_TRUSTED, null, exbase.Message));
                return true;
            }

            if (exbase is USB.DevicePasscodeProtectedException)
            {
                errorAction(new ActivatorStack(USB.BackupFailure.PASSCODE_PROTECTED, null, exbase.Message));
                return true;
            }

            if (exbase is IOException)
            {
                // Only these two HResult values get the fixed message; any other IOException falls
                // through and is normally rethrown.
                if (exbase.HResult == -2147024784 || exbase.HResult == -2147024857)
                {
                    errorAction(new ActivatorStack(USB.BackupFailure.ERROR_WITH_MESSAGE, MemoryDesigner.PublishResource(63857), null));
                    return true;
                }
            }

            USB.USBMessageException ex = exbase as USB.USBMessageException;
            if (ex != null)
            {
                EditorContext.FormatMenuItem("", exbase);
                // A warning keeps its message as is. A non-warning gets a fixed suffix added and
                // is reported as ERROR_WITH_MESSAGE, after the exception is logged with an empty
                // title.
                USB.BackupFailure exCode = ex.Warning ? USB.BackupFailure.ERROR_WITH_WARNING : USB.BackupFailure.ERROR_WITH_MESSAGE;
                string message = exbase.Message;
                if (!ex.Warning)
                    message += MemoryDesigner.PublishResource(164750);

                errorAction(new ActivatorStack(exCode, message, null));
                return true;
            }

            return false;
        }
    }
}
