namespace merged {
    using System;
    using System.Collections.Generic;
    using norbera.presenter;
    using System.Diagnostics;
    using TemplateDictionary = norbera.services.TemplateDictionary;
    
    
    /// <summary>
    /// Toolbar entry for a single backup. It reads its details from the backup and builds its view
    /// model on demand.
    /// </summary>
    internal sealed class ToolbarSite : ToolboxSet {
        
        private readonly Path keywordsID;
        
        public readonly EditorStream za;
        
        public readonly TemplateDictionary zb;
        
        private System.Action<ToolboxSet> zc;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BookmarkConverter zd;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BookmarkConverter idMap;
        
        /// <summary>
        /// The icon keeps its default unless the backup kind matches one of the three cases in the
        /// switch.
        /// </summary>
        public ToolbarSite(EditorStream backup) {
            // Starts with a handler that does nothing, so the event field is never null when it is
            // combined or read.
            this.zc = ListDomain;
            this.keywordsID = TextFileContext.anp.mainView;
            this.za = backup;
            // Built only after keywordsID is assigned, because the value is passed into it.
            this.zb = new TemplateDictionary(backup, this.keywordsID);
            this.groupIcon = DomainStack.CloseDisk(backup.aid);
            switch (backup.keywordsID) {
                case PackageStream.keywordsID:
                    this.icon = BookmarkConverter.idMap;
                    break;
                case PackageStream.propStoreDisposed:
                    this.icon = BookmarkConverter.managerToken;
                    break;
                case PackageStream.idMap:
                    this.icon = BookmarkConverter.lastLine;
                    break;
            }
        }
        
        /// <summary>
        /// This represents the SortSolution property.
        /// </summary>
        public MethodSet SortSolution {
            get {
                return za;
            }
        }
        
        /// <summary>
        /// This event is raised when [GenerateFunction] occurs.
        /// </summary>
        public event Action<ToolboxSet> GenerateFunction {
            // Lock-free subscribe. It retries CompareExchange until no other thread has replaced
            // the delegate between the read and the write, so a concurrent add or remove is never
            // lost.
            add {
                Action<ToolboxSet> d = this.zc;
                Action<ToolboxSet> d2;
                do {
                    d2 = d;
                    d = System.Threading.Interlocked.CompareExchange(ref this.zc, ((Action<ToolboxSet>)(Delegate.Combine(d2, value))), d);
                } while ((object.ReferenceEquals(d, d2) == false));
            }
            // Lock-free unsubscribe that uses the same retry loop as add.
            remove {
                Action<ToolboxSet> d = this.zc;
                Action<ToolboxSet> d2;
                do {
                    d2 = d;
                    d = System.Threading.Interlocked.CompareExchange(ref this.zc, ((Action<ToolboxSet>)(Delegate.Remove(d2, value))), d);
                } while ((object.ReferenceEquals(d, d2) == false));
            }
        }
        
        /// <summary>
        /// This represents the SearchToolbox property.
        /// </summary>
        public IconSerializer SearchToolbox {
            get {
                return IconSerializer.nameID;
            }
        }
        
        /// <summary>
        /// This represents the CheckFile property.
        /// </summary>
        public System.DateTime CheckFile {
            get {
                return za.aic;
            }
        }
        
        /// <summary>
        /// This represents the PublishDockingPane property.
        /// </summary>
        public bool PublishDockingPane {
            // Always true for this entry.
            get {
                return true;
            }
        }
        
        /// <summary>
        /// This represents the groupIcon property.
        /// </summary>
        public BookmarkConverter groupIcon {
            get {
                return this.zd;
            }
            private set {
                this.zd = value;
            }
        }
        
        /// <summary>
        /// This represents the DisposeDevice property.
        /// </summary>
        public string DisposeDevice {
            get {
                return za.idMap;
            }
        }
        
        /// <summary>
        /// This represents the BatchBuildBookmark property.
        /// </summary>
        public string BatchBuildBookmark {
            get {
                return za.propStoreDisposed;
            }
        }
        
        /// <summary>
        /// This represents the icon property.
        /// </summary>
        public BookmarkConverter icon {
            get {
                return this.idMap;
            }
            private set {
                this.idMap = value;
            }
        }
        
        /// <summary>
        /// This represents the CloseDisk property.
        /// </summary>
        public string CloseDisk {
            // Formatted from the same timestamp that CheckFile exposes.
            get {
                return IconService.CloseDisk(za.aic);
            }
        }

        /// <summary>
        /// Builds a fresh view model and passes it, together with crs as the callback, to
        /// DomainStack.
        /// </summary>
        public void SearchClient() {
            norbera.presenter.BackupVM vm = this.ListDomain();
            
            DomainStack.CloseDisk(
                this.za,
                TextFileContext.anp,
                vm,
                DriveTree.CloseDisk(19345),
                new PluginQueue(this.crs));
        }
        
        /// <summary>
        /// This method represents the DisconnectXmlFile operation.
        /// </summary>
        public void DisconnectXmlFile() {
            this.zb.DisposeDevice();
        }
        
        /// <summary>
        /// This method represents the ListDomain operation.
        /// </summary>
        public BackupVM ListDomain() {
            // A new snapshot is taken on every call, so changes to the backup only show up the
            // next time this is called.
            BackupVM vm = new BackupVM() {
                deviceType = IconService.csv(za.aid), 
                deviceColour = AssemblyDesigner.keywordsID, 
                firmware = za.nameID, 
                imei = za.urlHandle, 
                name = za.propStoreDisposed, 
                serial = za.idMap, 
                date = za.aic, 
                folderName = System.IO.Path.GetFileName(za.syncObjectHandle), 
                directory = za.syncObjectHandle
            };
            // Status is made of three pieces joined in order: one of two texts picked by aie, a
            // fixed separator, then one of two texts picked by aif.
            vm.status = vm.status = (za.aie ? DriveTree.CloseDisk(19114) : DriveTree.CloseDisk(19358)) + DriveTree.CloseDisk(19379) + (za.aif ? DriveTree.CloseDisk(19390) : DriveTree.CloseDisk(19409));
            return vm;
        }
        
        /// <summary>
        /// Empty handler used as the starting value of the event field.
        /// </summary>
        private static void ListDomain(ToolboxSet s) { }
        
        /// <summary>
        /// Passes the ImageManager overload of ListDomain to zb as its callback.
        /// </summary>
        void crs() {
            this.zb.CheckFile(ListDomain);
        }
        
        /// <summary>
        /// The default value and idMap take the same path and reload the backup. propStoreDisposed
        /// does nothing, and any other value falls through the switch with no effect.
        /// </summary>
        void ListDomain(ImageManager p) {
            switch (p) {
                case default(ImageManager):
                case ImageManager.idMap: {
                        
                        // Runs before the reload call so that the call sees the state SortSolution
                        // sets.
                        this.za.SortSolution();
                        DomainStack.CloseDisk(this.za, this.za.csl(), ListDomain);
                        this.keywordsID.CloneSymbol = VectorStream.nameID;
                        break;
                    }
                case ImageManager.propStoreDisposed: {
                        break;
                    }
            }
        }
        
        /// <summary>
        /// Creates a view for the given text using the shared ui factory.
        /// </summary>
        static ViewList ListDomain(string p) {
            return (TextFileContext.anp.uiFactory).CloseDisk(ProjectOptions.keywordsID, p);
        }
    }
}
