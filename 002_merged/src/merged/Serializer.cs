/*
 * Builds lists of clickable entries, checks and remaps lists of file paths, and loads and saves
 * one file's text. DirectoryStream turns a CommandType source into FormStream entries
 * (PathAttribute, AspectTable) and rebuilds them whenever the source raises propStoreDisposed.
 * BuilderManager walks file paths; when one fails a check it runs a FunctionOptions dialog through
 * LoadActivity and can rewrite the remaining paths by a shared prefix. TreeNodeEventArgs loads a
 * PlistVM's file into a LineInfo, then validates, saves, backs up or reverts the text on three
 * LineInfo events. DirectoryStream needs UpdateLine and the other two classes need UncheckQueue
 * before their other methods run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QueueAttribute = norbera.services.QueueAttribute;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
    /// <summary>
    /// Keeps one CommandType source and pushes its entries, plus one or two titles, to a
    /// ConnectionAttribute, rebuilding whenever that source raises propStoreDisposed.
    /// </summary>
    public sealed class DirectoryStream : XmlFileSet, TemplateDictionary
    {
        /// <summary>
        /// Target of every PublishDisk call; set by UpdateLine, so UpdateLine must run before the
        /// first PublishDisk.
        /// </summary>
        private ConnectionAttribute outputEnabled;
        private WindowOptions idToken;
        /// <summary>
        /// First title pushed on a source change; PrintSelection puts this default back.
        /// </summary>
        private string optionsInitialized = MemoryDesigner.PublishResource(8381);
        private string logInstance;
        /// <summary>
        /// Lock object that serializes PublishDisk, including rebuilds started from the
        /// propStoreDisposed handler.
        /// </summary>
        private object parentReason = new object();
        public string EditOutline { get { return MemoryDesigner.PublishResource(25469); } }
        /// <summary>
        /// Passed as the only WindowOptions to PathSet.UncheckEditor; when null,
        /// PathStream.DeleteBitmap is used instead.
        /// </summary>
        WindowOptions ActionConfigOverride { get { return idToken; } set { idToken = value; } }
        public DirectoryStream() {
        }


        public void UpdateLine(ConnectionAttribute a)
        {
            outputEnabled = a;
        }

        /// <summary>
        /// Titles are pushed to the target only when PublishDisk sees a new source, so changes made
        /// here show at the next source switch; a null orangeTitle means a single title.
        /// </summary>
        public void OrderPane(WindowOptions handle = null, string blueTitle = "Apps", string orangeTitle = null)
        {
            ActionConfigOverride = handle;
            optionsInitialized = blueTitle;
            logInstance = orangeTitle;
        }

        /// <summary>
        /// Clears the window handle and the second title and restores the default first title.
        /// </summary>
        public void PrintSelection()
        {
            OrderPane(null, MemoryDesigner.PublishResource(8381));
        }

        /// <summary>
        /// The current source, the handler subscribed to it, and the descriptors whose exCount -4
        /// action has already run.
        /// </summary>
        private CommandType dataList;
        private SolutionQueue valuesLength;
        private HashSet<norbera.presenter.DVMTagAttribute> fontAvailable = new HashSet<norbera.presenter.DVMTagAttribute>();
        public void PublishDisk(CommandType a, CancellationToken b)
        {
            // Checked before taking the lock so that a cancelled call does not wait for a running
            // rebuild.
            b.ThrowIfCancellationRequested();

            lock (parentReason)
            {
                var d = new List<Reincubate.Presenter.Presenter.Views.Collections.AddinCollection>();
                b.ThrowIfCancellationRequested();

                bool e = false;
                // Only a different source resets the subscription, the descriptor set and the
                // titles; calling again with the same source just rebuilds the entries.
                if (a != dataList)
                {
                    if (dataList != null)
                    {
                        // Unsubscribing first keeps the old source from triggering rebuilds after
                        // it is replaced.
                        dataList.propStoreDisposed -= valuesLength;
                    }

                    dataList = a;
                    // The handler rebuilds from dataList using the token b captured here, so later
                    // rebuilds stop once that token is cancelled.
                    valuesLength = new SolutionQueue((bool _, norbera.presenter.DVMTagAttribute __) => PublishDisk(dataList, b));
                    a.propStoreDisposed += valuesLength;
                    // Recorded descriptors belong to the old source and are dropped with it.
                    fontAvailable.Clear();

                    List<string> g = new List<string> { optionsInitialized };
                    if (logInstance != null) g.Add(logInstance);
                    outputEnabled.UncheckEditor = g;
                    // Tells AddDomain that the source changed.
                    e = true;
                }

                PathSet.UncheckEditor(a, (OutlineAttribute f) =>
                {
                    System.Action action;
                    // A descriptor is recorded only when its action runs, not when its entry is
                    // built. With exCount -4, the first action adds the descriptor and calls
                    // managerAvailable; after the next rebuild the entry for that descriptor gets
                    // PathSet.urlInitialized instead.
                    if (f.exCount == -4 && fontAvailable.Contains(f.descriptor))
                        action = PathSet.urlInitialized;
                    else
                    {
                        action = () =>
                        {
                            if (f.exCount == -4)
                            {
                                bool h = fontAvailable.Add(f.descriptor);
                            }

                            // An exCount of 0 leaves the action without effect, matching
                            // PathAttribute.Enabled being false.
                            if (f.exCount != 0)
                                f.managerAvailable(MemoryDesigner.PublishResource(16511), null);
                        };
                    }

                    // The empty text makes Title show only the part built from the descriptor
                    // name.
                    d.Add(new Reincubate.Presenter.Presenter.Views.Collections.AddinCollection(new PathAttribute(f, "", action), f.descriptor));

                }, new WindowOptions[] { ActionConfigOverride ?? PathStream.DeleteBitmap }, b);
                outputEnabled.AddDomain(d, e);
            }
        }

        /// <summary>
        /// Accepts every descriptor.
        /// </summary>
        public bool OpenContext(norbera.presenter.DVMTagAttribute dv)
        {
            return true;
        }

        /// <summary>
        /// FormStream entry whose Title, Detail and flags all derive from the OutlineAttribute's
        /// exCount; RemoveDomain runs the action chosen in PublishDisk.
        /// </summary>
        private sealed class PathAttribute : FormStream
        {
            private readonly OutlineAttribute urlInitialized;
            private readonly string userDataHandle;
            private readonly System.Action childOutput;

            public PathAttribute(OutlineAttribute OutlineAttribute, string text, System.Action RebuildDisk)
            {
                urlInitialized = OutlineAttribute;
                userDataHandle = text;
                childOutput = RebuildDisk;
            }
            public string Title
            {
                // Trim removes whitespace the format leaves around an empty text, as PublishDisk
                // passes; exCount -4 uses a different prefix and skips formatting.
                get { if (!ToggleRegistry) return string.Format(MemoryDesigner.PublishResource(25490), (object)userDataHandle, (object)urlInitialized.descriptor.Named).Trim(); else return MemoryDesigner.PublishResource(25505) + urlInitialized.descriptor.Named; }
            }
            public string Detail
            {
                // exCount -1, -2 and -4 give an empty detail; any other value, for example 3, is
                // formatted between two fixed pieces.
                get { int n = urlInitialized.exCount; if (n == -1 || n == -2 || n == -4) return ""; else return MemoryDesigner.PublishResource(25518) + string.Format(MemoryDesigner.PublishResource(25521), n) + MemoryDesigner.PublishResource(25534); }
            }
            /// <summary>
            /// exCount 0 disables the entry, -4 sets ToggleRegistry and -2 sets BuildDisk.
            /// </summary>
            public bool Enabled { get { return urlInitialized.exCount != 0; } }
            public bool ToggleRegistry { get { return urlInitialized.exCount == -4; } }
            public bool BuildDisk { get { return urlInitialized.exCount == -2; } }
            public void RemoveDomain()
            {
                childOutput();
            }
        }
    }

    /// <summary>
    /// FormStream entry with fixed title, detail and enabled state; RemoveDomain runs the given
    /// action, and both flags are always false.
    /// </summary>
    public sealed class AspectTable : FormStream
    {
        private readonly System.Action rootAddress;
        public AspectTable(string n, string path, Action GenerateDisk, bool controlEnabled = true)
        {
            Title = n;
            Detail = path;
            rootAddress = GenerateDisk;
            Enabled = controlEnabled;
        }
        public string Title { get; private set; }
        public string Detail { get; private set; }
        public bool Enabled { get; private set; }
        public bool ToggleRegistry { get { return false; } }
        public bool BuildDisk { get { return false; } }
        public void RemoveDomain()
        {
            rootAddress();
        }
    }

    /// <summary>
    /// Checks a list of file paths against a csv path and, when one fails, lets the user fix it
    /// through a FunctionOptions dialog.
    /// </summary>
    public sealed class BuilderManager
    {
        /// <summary>
        /// Dialog and path chooser from UncheckQueue, the checker, and the flags that UpdateMethod
        /// sets while the dialog runs.
        /// </summary>
        private FunctionOptions urlInitialized;
        private AssemblyQueue userDataHandle;
        private SymbolDesigner childOutput = new SymbolDesigner();
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<bool> idHandle = (bool _) => { };
        private bool managerAvailable;
        private bool outputEnabled;
        private bool rootAddress;
        /// <summary>
        /// Must run before LoadActivity; routes the dialog's actions to UpdateMethod and forwards
        /// the checker's BuildDisk event to idHandle.
        /// </summary>
        public void UncheckQueue(FunctionOptions NamePane, AssemblyQueue handle)
        {
            urlInitialized = NamePane;
            userDataHandle = handle;
            NamePane.Action = UpdateMethod;
            childOutput.add_BuildDisk(FreeDevice);
        }
        /// <summary>
        /// The first three cases close the dialog, recording through the flags which one was
        /// chosen; the last two update it in place.
        /// </summary>
        void UpdateMethod(MenuItemSettings action)
        {
            switch (action)
            {
                case MenuItemSettings.urlInitialized:
                    urlInitialized.Close();
                    break;
                case MenuItemSettings.userDataHandle:
                    outputEnabled = true;
                    urlInitialized.Close();
                    break;
                case MenuItemSettings.childOutput:
                    rootAddress = true;
                    urlInitialized.Close();
                    break;
                case MenuItemSettings.idHandle:
                    string destPath;
                    // Runs the check on the dialog's current values, passing the flag from
                    // LoadActivity, and shows the result and the path it reports.
                    urlInitialized.ShowStore = childOutput.BuildDisk(urlInitialized.Process, urlInitialized.ReplaceVector, managerAvailable, out destPath);
                    urlInitialized.DeletePane = destPath;
                    break;
                case MenuItemSettings.managerAvailable:
                    string path;
                    // Asks for a path starting from the current Process value; a declined prompt
                    // leaves it unchanged.
                    if(userDataHandle(out path, urlInitialized.Process, MemoryDesigner.PublishResource(25537)))
                    {
                        urlInitialized.Process = path;
                    }
                    break;
            }
        }
        /// <summary>
        /// Resets the flags, fills the dialog, runs SearchTextFile, then copies the possibly edited
        /// values back through csv and folder.
        /// </summary>
        public Aspect LoadActivity(ref string csv, ref string folder, bool cachedAttachment)
        {
            managerAvailable = cachedAttachment;
            outputEnabled = false;
            rootAddress = false;
            urlInitialized.Process = csv;
            urlInitialized.ReplaceVector = folder;
            urlInitialized.SearchTextFile();
            csv = urlInitialized.Process;
            folder = urlInitialized.ReplaceVector;
            // The flags are read right after SearchTextFile returns; urlInitialized is true only
            // when neither other flag was set.
            return new Aspect
            {
                childOutput = rootAddress,
                urlInitialized = !rootAddress && !outputEnabled,
                userDataHandle = outputEnabled
            };
        }

        public sealed class Aspect
        {
            public bool urlInitialized;
            public bool userDataHandle;
            public bool childOutput;
        }

        /// <summary>
        /// Returns urlInitialized on cancel or quit, userDataHandle if any dialog was shown, and
        /// childOutput if every path passed.
        /// </summary>
        public PathEventArgs TestBuilder(ref string csv, IList<string> fileList, CancellationToken ct = default(CancellationToken))
        {
            bool cachedEd = false;
            // AddDomain(false) opens the run; AddDomain(true) is only called on quit.
            childOutput.AddDomain(false);
            for (int i = 0; i < fileList.Count; i++)
            {
                // Cancellation returns at once, before the closing calls to UncheckQueue,
                // RemoveSelection and RemoveDomain.
                if (ct.IsCancellationRequested)
                {
                    return PathEventArgs.urlInitialized;
                }
                var localVal = fileList[i];
                if (localVal == null)
                {
                    continue;
                }
                //get original text.
                var ot = localVal;
                if (ot == null)
                {
                    continue;
                }
                // Only paths that fail this check reach the dialog; csv may change there and is
                // used for every later check.
                if (!childOutput.BuildDisk(csv, ot, false))
                {
                    Aspect ibdRes = LoadActivity(ref csv, ref ot, false);
                    if (ibdRes.urlInitialized)
                    {
                        //quit
                        childOutput.AddDomain(true);
                        return PathEventArgs.urlInitialized;
                    }

                    cachedEd = true;
                    // Chosen skip: the entry is nulled, so later passes and the remapping loop
                    // ignore it.
                    if (ibdRes.userDataHandle)
                    {
                        fileList[i] = null;
                        childOutput.UncheckQueue();
                        childOutput.RemoveSelection();
                    }
                    else
                    {
                        // Same string as before: nothing to remap, move on.
                        if (ot == fileList[i])
                        {
                            childOutput.BuildDisk();
                            continue;
                        }
                        string NormalizedNormal = fileList[i];
                        // Example with '/' as separator: new "/new/base/a/b.txt" and old
                        // "/old/a/b.txt" share the suffix "/a/b.txt", leaving "/new/base" and
                        // "/old".
                        NavigateDisk(ref ot, ref NormalizedNormal);
                        for (int j = 0; j < fileList.Count; j++)
                        {
                            if (fileList[j] != null)
                            {
                                int index = -1;
                                using (var enumerator = DisposePackage(NormalizedNormal, ot).GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        var r = enumerator.Current;
                                        if (fileList[j] != null)
                                        {
                                            // The first prefix pair whose old prefix occurs in the
                                            // entry wins; the entry becomes the new prefix plus
                                            // whatever follows the match, so text before the match
                                            // is dropped.
                                            if (fileList[j].IndexOf(r.Key) != -1)
                                            {
                                                index = fileList[j].IndexOf(r.Key);
                                                fileList[j] = r.Value + fileList[j].Substring(index + r.Key.Length);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Restarts the outer loop at 0, so each remaining path is checked again
                        // after the rewrite.
                        i = -1;
                    }
                    childOutput.BuildDisk();
                }
            }
            childOutput.UncheckQueue();
            childOutput.RemoveSelection();
            childOutput.RemoveDomain();
            if (!cachedEd)
            {
                return PathEventArgs.childOutput;
            }
            else
            {
                return PathEventArgs.userDataHandle;
            }
        }
        /// <summary>
        /// Outcome of TestBuilder, as listed above it.
        /// </summary>
        public enum PathEventArgs
        {
            urlInitialized,
            userDataHandle,
            childOutput
        }

        /// <summary>
        /// Pairs origin prefixes, longest first, with relative prefixes shortened in step; once
        /// relative runs out, the origin prefix pairs with itself. With '/', origin "a/b/c" and
        /// relative "x/y" give (a/b/c, x/y), (a/b, x), (a, a).
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> DisposePackage(string origin, string relative)
        {
            string[] aspects = relative.Split(System.IO.Path.DirectorySeparatorChar);
            string[] outputs = origin.Split(System.IO.Path.DirectorySeparatorChar);
            string separator = new string(System.IO.Path.DirectorySeparatorChar, 1);
            int aindex = aspects.Length;
            int oindex = outputs.Length;
            while (oindex > 0)
            {
                string localPath = string.Join(separator, outputs, 0, oindex);
                string actualPath = aindex > 0 ? string.Join(separator, aspects, 0, aindex) : localPath;
                yield return new KeyValuePair<string, string>(localPath, actualPath);
                oindex--;
                aindex--;
            }
        }
        /// <summary>
        /// Trims the longest common trailing run of characters from both strings; identical strings
        /// both become empty.
        /// </summary>
        private static void NavigateDisk(ref string orig, ref string edit)
        {
            char[] origChars = orig.ToCharArray();
            char[] editChars = edit.ToCharArray();
            int min = Math.Min(origChars.Length, editChars.Length);
            int offset = 0;
            while (offset < min)
            {
                if (origChars[origChars.Length - 1 - offset] != editChars[editChars.Length - 1 - offset])
                {
                    break;
                }
                offset++;
            }

            orig = new string(origChars, 0, origChars.Length - offset);
            edit = new string(editChars, 0, editChars.Length - offset);
        }
        /// <summary>
        /// Handler for the checker's BuildDisk event.
        /// </summary>
        void FreeDevice(bool success) { idHandle(success); }
    }

    /// <summary>
    /// Loads a PlistVM's file into a LineInfo and handles its save, close and change events.
    /// </summary>
    public sealed class TreeNodeEventArgs
    {
        LineInfo urlInitialized;
        norbera.presenter.DataViewModels.PlistVM userDataHandle;

        /// <summary>
        /// Attribute flags, source path, optional CommandType, close-confirmed flag and the last
        /// text loaded, which serves as the baseline for change checks.
        /// </summary>
        bool childOutput; //dir
        bool idHandle;
        string managerAvailable;
        CommandType outputEnabled;
        bool rootAddress;
        string userDataLength;
        public TreeNodeEventArgs() { }

        /// <summary>
        /// Stores the LineInfo and subscribes to its three events; must run before UpdateMethod.
        /// </summary>
        public void UncheckQueue(LineInfo CommandItem)
        {
            urlInitialized = CommandItem;
            CommandItem.handlerEnabled += FreeBitmap;
            CommandItem.colorDisposed += CloneToolbox;
            CommandItem.nameList += DisposePackage;
        }
        public void UpdateMethod(norbera.presenter.DataViewModels.PlistVM dirVm_s, CommandType open = null)
        {
            // rootAddress is reset so that DisposePackage asks again for this file.
            EditorOptions.Tracker.CheckPage(MemoryDesigner.PublishResource(25546));

            rootAddress = false;
            OutlineTable handleAsTempDirForSubMenus = null;
            try
            {
                managerAvailable = dirVm_s.native.PathOnDisk;
                childOutput = dirVm_s.native.Attributes.HasFlag(DirectoryFactory.userDataHandle);
                idHandle = dirVm_s.native.Attributes.HasFlag(DirectoryFactory.managerAvailable);

                // Items with this flag only show a message; nothing is loaded and open is not
                // stored.
                if (idHandle)
                {
                    var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(25571), MemoryDesigner.PublishResource(25638), QueueAttribute.outputEnabled));
                    return;
                }

                if (childOutput)
                {
                    handleAsTempDirForSubMenus = EditorOptions.FormatMenuItem(name: null);
                    // A directory is written to a temporary location, waiting synchronously, and
                    // is then read from there as a single file.
                    dirVm_s.native.RegisterDisk(OutlineTable.DeleteBitmap(handleAsTempDirForSubMenus), System.Threading.CancellationToken.None).Wait();
                    this.userDataHandle = new norbera.presenter.DataViewModels.PlistVM(new DirectoryType(OutlineTable.DeleteBitmap(handleAsTempDirForSubMenus)));
                }
                else
                {
                    this.userDataHandle = dirVm_s;
                }
                

                // FreeDevice always returns true, so SearchTextFile always runs after a load.
                if (FreeDevice())
                {
                    urlInitialized.SearchTextFile();
                }

                // userDataHandle is set only until here; FreeBitmap, AttachClient and FreeDevice
                // read it.
                this.userDataHandle = null;
            }
            catch (Exception e)
            {
                // On failure the error is shown and logged, and open is not stored.
                var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(25800), e.Message, QueueAttribute.outputEnabled));

                DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.versionInstance);
                return;
            }
            finally
            {
                // The temporary location exists only for this load and is disposed on every path.
                if (handleAsTempDirForSubMenus != null)
                {
                    handleAsTempDirForSubMenus.Dispose();
                }
            }
            outputEnabled = open;
        }

        /// <summary>
        /// Asks for a directory path and loads it with no CommandType, so FreeBitmap later saves to
        /// a chosen file.
        /// </summary>
        public void TestBuilder()
        {
            EditorOptions.Tracker.CheckPage(MemoryDesigner.PublishResource(25849));

            string path;
            if (!DeviceToken.aku.uiFactory.QuoteBookmark(out path, MemoryDesigner.PublishResource(25888), MemoryDesigner.PublishResource(25915)))
                return;
            var dirVm = new norbera.presenter.DataViewModels.PlistVM(new DirectoryType(path));
            UpdateMethod(dirVm);
        }

        public void DisposePackage()
        {
            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(25960), "", -1);

            // Directories only show a message and are not closed.
            if (childOutput)
            {
                var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(25571), MemoryDesigner.PublishResource(25981), QueueAttribute.outputEnabled));
                return;
            }

            if (!rootAddress)
            {
                string result3 = MemoryDesigner.PublishResource(26050);
                var output = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(26308), result3,
                    QueueAttribute.managerAvailable, new[] { MemoryDesigner.PublishResource(26323), MemoryDesigner.PublishResource(26330) },
                    new[] { BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.DockingPaneInvoker.childOutput }));
                // Any result other than 0 cancels the close; after a confirmation, further closes
                // skip the question until the next UpdateMethod.
                if (output != 0)
                {
                    return;
                }
                rootAddress = true;
            }
            urlInitialized.UnregisterView(true);
        }
        /// <summary>
        /// Validation only: success means the UTF-8 text parsed and cast to a dictionary; the
        /// parsed value is discarded and any exception is returned through e.
        /// </summary>
        private bool NavigateDisk(string content, out Exception e)
        {
            e = null;
            bool success = false;
            try
            {
                var x = (Dictionary<string, object>)NodeAttribute.ToggleRegistry(System.Text.Encoding.UTF8.GetBytes(content), 0);
                success = true;
            }
            catch (Exception ex)
            {
                e = ex;
            }
            return success;
        }

        private bool FreeDevice()
        {
            // Reloads from userDataHandle, records the text as the new baseline and titles the
            // LineInfo with the original path's file name.
            object o = NodeAttribute.ToggleRegistry(userDataHandle.native.PathOnDisk);
            urlInitialized.ExtractDialog = userDataLength = NodeAttribute.RemoveDomain(o);
            urlInitialized.JoinEmulator = MemoryDesigner.PublishResource(26335) + System.IO.Path.GetFileName(managerAvailable);
            urlInitialized.UnregisterView(false);
            return true;
        }
        /// <summary>
        /// Save handler: validates, asks for a target path, writes, then reloads the text.
        /// </summary>
        public void FreeBitmap(string content)
        {
            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(26372), "", -1);

            Exception whateverError;
            if (!NavigateDisk(content, out whateverError))
            {
                var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(26407), whateverError.Message, QueueAttribute.outputEnabled));
                return;
            }
            string targetPath;
            if(!DeviceToken.aku.uiFactory.AddDomain(out targetPath, MemoryDesigner.PublishResource(26442), MemoryDesigner.PublishResource(26469), managerAvailable))
            {
                return;
            }

            string error;
            // Saving back to the original path with a CommandType goes through a temporary
            // location and ListTextFile.AddDomain; on error it returns before reloading.
            if (outputEnabled != null && (managerAvailable == targetPath))
            {
                using (OutlineTable tempDirSt = EditorOptions.FormatMenuItem(name: null))
                {
                    AttachClient(content, OutlineTable.DeleteBitmap(tempDirSt));
                    if (!outputEnabled.ListTextFile.AddDomain(userDataHandle.native, OutlineTable.DeleteBitmap(tempDirSt), out error))
                    {
                        var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(string.Format(MemoryDesigner.PublishResource(26518), error), error, QueueAttribute.outputEnabled));
                        return;
                    }
                }
            }

            else
            {
                string outputDescriptor2 = targetPath;
                if (File.Exists(outputDescriptor2))
                {
                    // A backup copy is made only if none exists yet, so the first backup is kept
                    // across saves.
                    string reServerPath2 = outputDescriptor2 + MemoryDesigner.PublishResource(26692);
                    if (!File.Exists(reServerPath2))
                        File.Copy(outputDescriptor2, reServerPath2);
                }
                AttachClient(content, outputDescriptor2);
            }
            var result2 = FreeDevice();
        }


        /// <summary>
        /// Reads the source's format through the opened stream, blocking until it opens, and writes
        /// with the matching one of the two writers.
        /// </summary>
        private void AttachClient(string content, string path)
        {
            var x = (Dictionary<string, object>)NodeAttribute.ToggleRegistry(System.Text.Encoding.UTF8.GetBytes(content), 0);

            userDataHandle.isBinary = NodeAttribute.DisposePackage(userDataHandle.native.OpenServer(System.Threading.CancellationToken.None).Result);
            if (!userDataHandle.isBinary)
            {
                NodeAttribute.ToggleRegistry(x, path);
            }
            else
            {
                NodeAttribute.BuildDisk(x, path);
            }
        }

        /// <summary>
        /// Change handler: text equal to the baseline just continues; text that does not parse
        /// aborts; otherwise a result of 0 from the question restores the baseline before
        /// UnregisterView(false) runs.
        /// </summary>
        public void CloneToolbox(string content)
        {
            if (content != userDataLength)
            {
                Exception whateverError;
                if (NavigateDisk(content, out whateverError))
                {
                    var result1 = EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(26701), MemoryDesigner.PublishResource(26732), QueueAttribute.childOutput,
                        new[] { MemoryDesigner.PublishResource(26323), MemoryDesigner.PublishResource(26330) },
                        new[] { BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.DockingPaneInvoker.childOutput }));
                    if (result1 == 0)
                        urlInitialized.ExtractDialog = userDataLength;
                    else
                        return;
                }
                else
                {
                    return;
                }
            }
            urlInitialized.UnregisterView(false);
        }

    }
}
