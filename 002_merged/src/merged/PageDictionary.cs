using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace merged
{
    /// <summary>
    /// Keeps track of the stored folder paths and of the pages loaded from them.
    /// </summary>
    public sealed partial class PageDictionary : Component, BuilderAttribute
    {
        public event Action<ToolboxQueue> idHandle;

        public event Action<ToolboxQueue> managerAvailable;

        public event Action<ToolboxQueue> childOutput;

        /// <summary>
        /// Event triggered when the loaded state changes.
        /// </summary>
        public event Action<bool> urlInitialized;

        private bool m_inByAttribute;
        private bool m_dirty;
        private XmlFileToken m_LoadDisplay;
        private readonly AssemblySite m_SearchThemeTable;

        public PageDictionary()
        {
            // The empty handlers keep each event non-null even after every subscriber has removed
            // itself.
            idHandle = delegate { }; managerAvailable = delegate { }; childOutput = delegate { }; urlInitialized = delegate { };
            m_SearchThemeTable = new AssemblySite(this, true);
        }

        /// <summary>
        /// Raises the <see cref="childOutput"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public void SearchToolbar(ToolboxQueue args)
        {
            childOutput?.Invoke(args);
        }

        /// <summary>
        /// Raises the <see cref="idHandle"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public void CloseEditor(ToolboxQueue args)
        {
            idHandle?.Invoke(args);
        }

        /// <summary>
        /// Raises the <see cref="managerAvailable"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public void UncheckSelection(ToolboxQueue args)
        {
            managerAvailable?.Invoke(args);
        }

        public void JoinWindow(bool enabled)
        {
            SelectFile = enabled;
        }

        /// <summary>
        /// Whether the stored folders are loaded.
        /// </summary>
        public bool CloseConfig
        {
            get => m_inByAttribute;
            set
            {
                // Returning on an unchanged value keeps a repeated assignment from scheduling
                // another load or unload.
                if (value == m_inByAttribute)
                    return;

                m_inByAttribute = value;
                if (m_inByAttribute)
                    SetContext();
                else
                    ViewMenu();
            }
        }

        public bool SelectFile
        {
            get => m_dirty;
            private set
            {
                // Unlike CloseConfig, this raises urlInitialized on every assignment, even when
                // the value does not change.
                m_dirty = value;
                urlInitialized?.Invoke(value);
            }
        }

        public void CloseComponent(string group)
        {
            // m_LoadDisplay is only set by OnLoad, so this needs loading to have run.
            m_LoadDisplay.DisposePackage(group);
        }

        /// <summary>
        /// Schedules the loading of the stored folders.
        /// </summary>
        void SetContext()
        {
            EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(OnLoad));
        }

        /// <summary>
        /// Schedules the unloading of the stored folders: each is dropped as BuildActivator drops
        /// one, but stays in the stored list.
        /// </summary>
        void ViewMenu()
        {
            EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(() =>
            {
                foreach (string path in RebuildPath())
                {
                    m_SearchThemeTable.LoadActivity(path);
                    m_LoadDisplay?.FreeBitmap(path);
                }
            }));
        }

        /// <summary>
        /// Gets all loaded trees with the given path.
        /// </summary>
        public IEnumerable<TextFileTree> DisposeFile(string path)
        {
            // Entries that are not a WindowList, or that have no tree, are dropped. The path must
            // match lineSet exactly.
            return m_SearchThemeTable.TestBuilder().Select(queue =>
            {
                EditorType editor = (queue as WindowList)?.lastContainer;
                return editor?.lastTimer;
            }).Where(tree => tree != null && tree.lineSet == path);
        }

        void DisableComponents(TextFileTree tree, Action<WindowList> action)
        {
            EditorType editor = new EditorType(tree);
            // Only trees with firstOutput set become a selection.
            if (editor.lastTimer.firstOutput)
            {
                WindowList value = new WindowList(editor);

                // Trees whose parentReason equals this resource string are skipped and are not
                // counted.
                if (value.lastContainer.lastTimer.parentReason == MemoryDesigner.PublishResource(21350))
                    return;

                action(value);
            }
        }

        public void DeployProcess(string path, bool routeCommand = true)
        {
            DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(() =>
            {
                // Only the first group the loader returns for the path is updated.
                List<string> groups = m_LoadDisplay.NavigateDisk(path);
                if (groups.Any())
                    m_SearchThemeTable.UncheckEditor(groups.First()).NavigateDisk(path.ToLower());
            }));
        }

        /// <summary>
        /// Adds a folder to the stored list and starts watching it.
        /// </summary>
        /// <param name="path">The folder path.</param>
        /// <returns>False if the folder was already stored.</returns>
        public bool DeleteBuilder(string path)
        {
            // The stored list changes right away, while watching is only scheduled. A true result
            // does not mean the folder is watched yet.
            if (!FreeCommand(path))
                return false;

            DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(() =>
            {
                m_SearchThemeTable.DeleteBitmap(path);
                m_LoadDisplay.FreeDevice(path);
            }));
            return true;
        }

        /// <summary>
        /// Removes a folder from the stored list and stops watching it.
        /// </summary>
        /// <param name="path">The folder path.</param>
        /// <returns>False if the folder was not stored.</returns>
        public bool BuildActivator(string path)
        {
            if (!Test(path))
                return false;

            DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(() =>
            {
                m_SearchThemeTable.LoadActivity(path);
                m_LoadDisplay.FreeBitmap(path);
            }));
            return true;
        }

        /// <summary>
        /// Gets the stored folder paths.
        /// </summary>
        public static string[] RebuildPath()
        {
            // A missing stored list gives an empty array.
            List<string> paths = EditorOptions.Preferences.NavigateDisk(MemoryDesigner.PublishResource(21375), false, null) ?? new List<string>();
            return paths.ToArray();
        }

        /// <summary>
        /// Removes the path from the stored list if it is there.
        /// </summary>
        /// <param name="path">The folder path.</param>
        /// <returns>True if the path was removed, false if it was not stored.</returns>
        bool Test(string path)
        {
            norbera.services.StoreStack store = EditorOptions.Preferences;
            // A missing stored list counts as empty. Contains is case-sensitive, so paths that
            // differ only in case are separate entries.
            List<string> paths = store.NavigateDisk(MemoryDesigner.PublishResource(21375), false, null) ?? new List<string>();
            if (!paths.Contains(path))
                return false;

            paths.Remove(path);
            store.FreeDevice(MemoryDesigner.PublishResource(21375), paths, false, null);
            return true;
        }

        /// <summary>
        /// Adds the path to the stored list if it is not there yet.
        /// </summary>
        /// <param name="path">The folder path.</param>
        /// <returns>True if the path was added, false if it was already stored.</returns>
        bool FreeCommand(string path)
        {
            norbera.services.StoreStack store = EditorOptions.Preferences;
            List<string> paths = store.NavigateDisk(MemoryDesigner.PublishResource(21375), false, null) ?? new List<string>();
            if (paths.Contains(path))
                return false;

            paths.Add(path);
            store.FreeDevice(MemoryDesigner.PublishResource(21375), paths, false, null);
            return true;
        }

        /// <summary>
        /// Stores the existing folders and starts loading them.
        /// </summary>
        void OnLoad()
        {
            // Existing folders are written to the stored list before RebuildPath is read below, so
            // the loader receives them too. Folders that no longer exist are not added here, but
            // entries already stored are kept.
            foreach (string directory in DeviceToken.aku.platform.NavigateDisk.Where(Directory.Exists))
            {
                try
                {
                    FreeCommand(directory);
                }
                catch (IOException)
                {
                    Test(directory);
                }
            }

            string[] paths = RebuildPath();
            // Each entry is marked as loading before the loader starts. ClearLoading resets this
            // one folder at a time.
            foreach (string path in paths)
                m_SearchThemeTable.DeleteBitmap(path).IsLoading = true;

            // The closures capture count, so the completion callback reports the number of
            // accepted trees at the moment it runs, not at this point.
            int count = 0;
            m_LoadDisplay = new XmlFileToken(paths,
                (folder, tree) => DisableComponents(tree, selection =>
                {
                    count++;
                    // Keys are lowercased here, in RefreshTree and in DeployProcess, so an entry
                    // added under one casing is found again by the others.
                    m_SearchThemeTable.UncheckEditor(folder).UpdateMethod(selection.lastContainer.lastTimer.previousWindow.ToLower(), selection);
                }),
                RefreshTree,
                ClearLoading,
                () => EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(21422), MemoryDesigner.PublishResource(21439), "", count),
                message => EditorOptions.ShowMessageView.Invoke(new DiskQueue(MemoryDesigner.PublishResource(14241), message, null, null, null)),
                new List<string> { PathSettings.EditTreeNode() },
                null);
        }

        void RefreshTree(string folder, TextFileTree tree)
        {
            m_SearchThemeTable.UncheckEditor(folder).DisposePackage(tree.previousWindow.ToLower());
        }

        void ClearLoading(string folder)
        {
            m_SearchThemeTable.UncheckEditor(folder).IsLoading = false;
        }
    }
}
