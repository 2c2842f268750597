using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.logger;

namespace merged
{
    /// <summary>
    /// Locates, opens and reads device backups.
    /// </summary>
    internal sealed class TemplateResolver : BuilderList
    {
        /// <summary>
        /// The output sink for messages.
        /// </summary>
        private readonly FunctionDesigner userDataHandle;

        /// <summary>
        /// Provides the configured backup locations.
        /// </summary>
        private readonly AssistantToken urlInitialized;

        /// <summary>
        /// True once the setup done by <see cref="M:merged.TemplateResolver.NavigateDisk" /> has run.
        /// </summary>
        private bool childOutput;

        /// <summary>
        /// True once the setup done by <see cref="M:merged.TemplateResolver.FreeDevice" /> has run.
        /// </summary>
        private bool idHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:merged.TemplateResolver" /> class.
        /// </summary>
        /// <param name="output">
        /// An output sink for messages.
        /// </param>
        /// <param name="locations">
        /// Provides the configured backup locations.
        /// </param>
        public TemplateResolver(FunctionDesigner output, AssistantToken locations)
        {
            userDataHandle = output;
            urlInitialized = locations;
        }

        /// <summary>
        /// Opens a backup and returns its items of the requested kind.
        /// </summary>
        /// <returns>
        /// The items, or <code>null</code> if the backup could not be opened.
        /// </returns>
        /// <param name="backup">
        /// The backup version object.
        /// </param>
        /// <param name="options">
        /// The open options, including the requested kind of items.
        /// </param>
        public IEnumerable<DataViewModel> DeleteBitmap(TextFileTree backup, AssistantEventArgs options)
        {
            if (backup == null)
            {
                return null;
            }
            // The one-time setup must run before the backup is opened.
            FreeDevice();
            EditorType editor = TestBuilder(backup, options);
            if (editor == null)
            {
                return null;
            }
            // The enumeration cannot be cancelled.
            return editor.BatchBuildStream(options.Tag, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Opens a backup, processes every data category and waits until all of them are done,
        /// reporting the time taken by each step.
        /// </summary>
        /// <param name="backup">
        /// The backup version object.
        /// </param>
        /// <param name="options">
        /// The open options.
        /// </param>
        /// <param name="output">
        /// The output sink for progress messages.
        /// </param>
        public void AddDomain(TextFileTree backup, AssistantEventArgs options, FunctionDesigner output)
        {
            if (backup == null)
            {
                return;
            }
            DateTime started = DateTime.UtcNow;
            FreeDevice();
            output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(124805), (DateTime.UtcNow - started).TotalSeconds));
            // The clock is reset before each step so that every reported time covers only that
            // step.
            started = DateTime.UtcNow;
            EditorType editor = TestBuilder(backup, options);
            if (editor == null)
            {
                return;
            }
            output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(124874), (DateTime.UtcNow - started).TotalSeconds));
            started = DateTime.UtcNow;
            // Every tag starts at -1, which marks it as not yet reported; completion is signalled
            // only once all values are 0 or more, so a tag whose count never succeeds keeps Wait
            // from returning.
            Dictionary<DVMTagAttribute, int> results = NetworkManager.IncreaseFile.ToDictionary(tag => tag, tag => -1);
            var completion = new System.Threading.Tasks.TaskCompletionSource<bool>();
            // The handler is attached before any category is started, so a category that finishes
            // at once is still counted.
            editor.propStoreDisposed += (succeeded, tag) =>
            {
                if (succeeded)
                {
                    results[tag] = editor.DisposeMemory(tag, System.Threading.CancellationToken.None);
                    output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(126382), tag.Named, results[tag]));
                    if (results.All(pair => pair.Value >= 0))
                    {
                        // TrySetResult rather than SetResult, because a later success event after
                        // completion would otherwise throw on the already-set task.
                        completion.TrySetResult(true);
                    }
                }
            };
            // The return values here are discarded; the counts shown come from the handler, which
            // asks DisposeMemory again for each tag that succeeded.
            foreach (DVMTagAttribute tag in NetworkManager.IncreaseFile)
                editor.DisposeMemory(tag, System.Threading.CancellationToken.None);
            // Blocks the calling thread until every tag in NetworkManager.IncreaseFile has
            // reported success.
            completion.Task.Wait();
            output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(124931), (DateTime.UtcNow - started).TotalSeconds));
        }

        /// <summary>
        /// Gets the list of files in a backup.
        /// </summary>
        /// <returns>
        /// The files in the backup, keyed by their full path, or <code>null</code> if there are none.
        /// </returns>
        /// <param name="backup">
        /// The backup version object.
        /// </param>
        /// <param name="options">
        /// Filter options for the file list.
        /// </param>
        public Dictionary<string, FileVM> UncheckEditor(TextFileTree backup, DiskService options)
        {
            if (backup == null)
            {
                return null;
            }
            EditorType editor = TestBuilder(backup, options);
            if (editor == null)
            {
                return null;
            }
            System.Text.RegularExpressions.Regex patternRegex = null;
            try
            {
                if (options.Pattern != null)
                {
                    // The pattern is compiled once and is matched case-insensitively against the
                    // joined full path, not the item path alone.
                    patternRegex = new System.Text.RegularExpressions.Regex(options.Pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            catch (ArgumentException)
            {
                // An invalid pattern is reported and no list is returned.
                userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125012) + options.Pattern + MemoryDesigner.PublishResource(125029));
                return null;
            }
            // Each joined path must be unique, because ToDictionary throws ArgumentException on a
            // duplicate key.
            Dictionary<string, FileVM> files = editor.BatchBuildStream(ActionLoader.JoinCommand(typeof(FileVM)), System.Threading.CancellationToken.None)
                .Select(item => item as FileVM)
                .Where(file => file != null)
                .Select(file => new ToolbarQueue<string, FileVM>(UpdateMethod(file.domain, file.itemPath), file))
                .Where(entry => patternRegex == null || patternRegex.IsMatch(entry.FullPath))
                .ToDictionary(entry => entry.FullPath, entry => entry.File);
            // An empty result is reported and returned as null, never as an empty dictionary.
            if (files.Count < 1)
            {
                userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125098));
                return null;
            }
            return files;
        }

        /// <summary>
        /// Joins a root path with a backup file path.
        /// </summary>
        /// <returns>
        /// The joined file path.
        /// </returns>
        /// <param name="root">
        /// The root path.
        /// </param>
        /// <param name="path">
        /// The file path (with '/' delimiter).
        /// </param>
        public static string UpdateMethod(string root, string path)
        {
            string[] parts = path.Split('/');
            var segments = new List<string>(parts);
            segments.Insert(0, root);
            // Example: root "D" and path "a/b" give the segments "D", "a", "b", each passed
            // through ReferenceType.JoinCommand and then combined with the platform separator.
            return Path.Combine(segments.Select(new Func<string, string>(ReferenceType.JoinCommand)).ToArray());
        }

        /// <summary>
        /// Opens a backup version, unlocking it with the password from the options if it is encrypted.
        /// </summary>
        /// <returns>
        /// The handle if the backup version was successfully opened, otherwise <code>null</code>.
        /// </returns>
        /// <param name="backup">
        /// The backup version object.
        /// </param>
        /// <param name="options">
        /// The open options.
        /// </param>
        private EditorType TestBuilder(TextFileTree backup, DiskService options)
        {
            // A backup that is still in progress is opened only when the options allow it
            // explicitly.
            if (backup.activeWindow) {
                if (!options.AllowIfInProgress) {
                    userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125153));
                    return null;
                }
            }
            if (backup.pathToken) {
                if (options.Password == null) {
                    userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125383));
                    return null;
                }
                string message;
                iTunesBackupAPI.iTunesSetPasswordState state = backup.IncreaseAssistant(options.Password, out message);
                // Only NoError lets an encrypted backup go on; every other state is reported and
                // yields null.
                if (state != iTunesBackupAPI.iTunesSetPasswordState.NoError) {
                    if (state == iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword) {
                        userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125531));
                    } else {
                        userDataHandle.PublishResource.WriteLine(string.Format(MemoryDesigner.PublishResource(125568), state));
                    }
                    return null;
                }
                backup.ListEditor(options.Password);
            }
            var editor = new EditorType(backup);
            // DisableDomain is called before the handle is returned, so callers always receive a
            // handle on which it has already run.
            editor.DisableDomain(System.Threading.CancellationToken.None);
            return editor;
        }
        
        /// <summary>
        /// Enumerates the files in a backup directory, checking for access problems.
        /// </summary>
        /// <returns>
        /// A boolean indicating whether the directory was successfully enumerated.
        /// </returns>
        /// <param name="directory">
        /// The directory to enumerate.
        /// </param>
        /// <param name="locationName">
        /// A description of the location, used in messages.
        /// </param>
        private bool DisposePackage(string directory, string locationName)
        {
            try {
                // The file list is read only to probe access and is thrown away.
                new DirectoryInfo(directory).GetFiles();
            } catch (UnauthorizedAccessException ex) {
                // The configured directory BookmarkConverter.idHandle gets a dedicated two-line
                // message; any other directory reports the exception text.
                if (directory == BookmarkConverter.idHandle) {
                    userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(125625) + locationName + MemoryDesigner.PublishResource(126029));
                    userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(126130));
                    return false;
                }
                userDataHandle.PublishResource.WriteLine(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the list of backup versions from the backup locations.
        /// </summary>
        /// <returns>
        /// The list of backup versions, ordered by date.
        /// </returns>
        /// <param name="udid">
        /// An optional filter parameter. Lists only versions with a specified UDID.
        /// </param>
        /// <param name="locations">
        /// An optional parameter to specify multiple backup locations to search in
        /// </param>
        public IEnumerable<TextFileTree> LoadActivity(string udid = null, IEnumerable<string> locations = null)
        {
            NavigateDisk();
            IEnumerable<string> candidates;
            if (locations == null || !locations.Any()) {
                // The HashSet drops duplicate default paths before the union; explicit locations
                // are used exactly as given.
                candidates = new HashSet<string>(PageDictionary.RebuildPath()).Union(urlInitialized.NavigateDisk);
            } else {
                candidates = locations;
            }
            IEnumerable<string> directories = candidates;
            // Deferred query: Directory.Exists runs again each time directories is enumerated,
            // once for the access check and once for the backup search.
            directories = directories.Where(Directory.Exists);
            IEnumerable<TextFileTree> backups;
            foreach (string directory in directories)
                if (!DisposePackage(directory, MemoryDesigner.PublishResource(126342))) {
                    // One inaccessible directory aborts the whole listing with null, even if other
                    // locations are readable.
                    return null;
                }
            backups = directories.SelectMany(directory => XmlFileToken.JoinSelection(directory, null, true));
            if (udid != null)
                backups = backups.Where(backup => string.Equals(backup.lineSet, udid, StringComparison.OrdinalIgnoreCase));
            // Backups with the same previousWindow count as one and the first one found is kept;
            // the sort on rootAddress is stable for equal dates.
            return backups.Distinct(new TemplateResolver.RegistryList()).OrderBy(backup => backup.rootAddress);
        }

        /// <summary>
        /// Gets the first configured backup location that exists.
        /// </summary>
        /// <returns>
        /// The path to the backup location, or <code>null</code> if none is usable.
        /// </returns>
        public string UncheckQueue()
        {
            // Only the first existing location is checked; if it cannot be read, null is returned
            // without trying later ones.
            string location = urlInitialized.NavigateDisk.FirstOrDefault(Directory.Exists);
            if (location == null) {
                return null;
            }
            if (DisposePackage(location, MemoryDesigner.PublishResource(126369))) {
                return location;
            }
            return null;
        }

        /// <summary>
        /// Performs the one-time setup needed before backups are listed.
        /// </summary>
        private void NavigateDisk()
        {
            if (childOutput) {
                return;
            }
            PartitionToken.IncreaseFile(new RegistryEventArgs(), new MethodDictionary(), new ViewList());
            // The flag is set only after the setup call returns, so a setup that throws is
            // attempted again on the next call.
            childOutput = true;
        }

        /// <summary>
        /// Performs the one-time setup needed before backups are opened.
        /// </summary>
        private void FreeDevice()
        {
            if (idHandle) {
                return;
            }
            PackageSet.AddDomain = new WindowFactory(null, () => OutlineTable.DeleteBitmap(EditorOptions.FormatMenuItem(name: null)), message => DialogQueue.FormatMenuItem(message, DialogQueue.MenuItemList.versionInstance, null));
            // Set after the call, so a failed setup is retried by the next open.
            idHandle = true;
        }

        private sealed class RegistryList : IEqualityComparer<TextFileTree>
        {
            public bool Equals(TextFileTree x, TextFileTree y)
            {
                // Equality and hashing both use previousWindow only and must stay in step for
                // Distinct to work.
                return x.previousWindow == y.previousWindow;
            }

            public int GetHashCode(TextFileTree obj)
            {
                return obj.previousWindow.GetHashCode();
            }
        }
    }
}
