using System;
using System.Collections.Generic;
using MsgPack;
using MsgPack.Serialization;
using merged;

namespace norbera.presenter.Command
{
    /// <summary>
    /// Tracks whether the file and folder lists are loaded, and relays scan results as added and
    /// removed metadata entries.
    /// </summary>
    public sealed class MenuItemEventArgs : ProjectTree
    {
        #region Actions
        public event Action<PackageSerializer> UncheckPlugin;
        public event Action<PackageSerializer> AttachBitmap;
        public event Action<PackageSerializer> CheckRegistry;
        #endregion

        #region Filelist
        private bool _FilelistIsPopulated;
        public bool ResolveTextFile
        {
            get => _FilelistIsPopulated; 
            set 
            {
                // Only a real change acts, so setting the same value twice never starts a second
                // scan.
                if (value != _FilelistIsPopulated)
                {
                    _FilelistIsPopulated = value;

                    // Becoming true queues the background scan; becoming false calls the empty
                    // ViewEditMetaDataBag.
                    if (_FilelistIsPopulated)
                        ViewSortItemsBag();
                    else
                        ViewEditMetaDataBag();
                }
            }
        }
            
        #endregion

        #region Folderlist
        public event Action<bool> SplitCommand;
        private bool _FolderlistIsPopulated;

        public bool EditProject
        {
            get => _FolderlistIsPopulated; private set
            {
                _FolderlistIsPopulated = value;
                // Listeners get every assignment, even when the value does not change.
                SplitCommand(value);
            }
        }
        #endregion

        #region Constructifs
        private readonly Dictionary<string, MemoryInfo> _ProjectMetaDataBag;
        private readonly ActivityInfo _ProjectScan;
        public MenuItemEventArgs()
        {
            // Empty delegates mean the events never hold null, so raising them needs no null
            // check.
            UncheckPlugin = delegate { };
            AttachBitmap = delegate { };
            CheckRegistry = delegate { };

            SplitCommand = delegate { };

            _ProjectMetaDataBag = new Dictionary<string, MemoryInfo>();
            _ProjectScan = new ActivityInfo();
        }
        #endregion

        /// <summary>
        /// Subscribes one handler to added entries and one to removed entries.
        /// </summary>
        public void CheckOutline(Action<PackageSerializer> a, Action<PackageSerializer> b)
        {
            UncheckPlugin += a;
            AttachBitmap += b;
        }
        /// <summary>
        /// True only if an entry with this key is currently held.
        /// </summary>
        public bool CheckOutline(string a)
        {
            return _ProjectMetaDataBag.ContainsKey(a);
        }

        void ViewSortItemsBag()
        {
            DialogEventArgs.ajw.threadHandler.EditProject(new NetworkContext(SetProjectScan));
        }

        void ViewEditMetaDataBag() { }

        /// <summary>
        /// Handles an added entry. Dictionary.Add throws on a duplicate key, so the same key must
        /// not be reported twice without a removal in between.
        /// </summary>
        void CheckOutline(object a, BitmapStack b)
        {
            PageTree data = b.ResolveTextFile;
            MemoryInfo DirtyMetaData = new MemoryInfo(new Bookmark(data, false));
            _ProjectMetaDataBag.Add(data.ResolveTextFile, DirtyMetaData);
            UncheckPlugin(DirtyMetaData);
        }

        /// <summary>
        /// Handles a removed entry. The item is flagged to stop scanning even when no entry for it
        /// is held.
        /// </summary>
        void DeleteLine(object a, BitmapStack b)
        {
            PageTree data = b.ResolveTextFile;
            data.StopScanning = true;
            // Unknown keys are skipped, so a removal that arrives before its add raises nothing.
            if (_ProjectMetaDataBag.ContainsKey(data.ResolveTextFile))
            {
                var DirtyMetaData = _ProjectMetaDataBag[b.ResolveTextFile.ResolveTextFile];
                bool removed = _ProjectMetaDataBag.Remove(data.ResolveTextFile);
                AttachBitmap(DirtyMetaData);
            }
        }
        /// <summary>
        /// Runs on the background thread that ViewSortItemsBag queues.
        /// </summary>
        void SetProjectScan()
        {
            try
            {
                // The scan starts before the handlers are attached, so anything it reports before
                // then reaches neither handler.
                _ProjectScan.SplitCommand();

                _ProjectScan.ResolveTextFile += CheckOutline;
                _ProjectScan.SplitCommand    += DeleteLine;
            }
            catch (ActionInfo)
            {
                // On an ActionInfo failure the user gets a message instead of the exception
                // propagating.
                DialogEventArgs.ajw.message.ResolveTextFile(MenuScope.ResolveTextFile(17958), MenuScope.ResolveTextFile(18037));
            }
        }
    }
}
