/*
 * Adapts one watch-data entry and its parent sidebar entry into a PackageSerializer item. The
 * constructor builds a DetailsVM once from the entry's info, and most interface properties return
 * fixed values or read through to the wrapped entry. SplitCommand passes the source, details and a
 * directory name taken from the sidebar entry to ProcessCollection.ResolveTextFile. Its completion
 * callback clears two SaveDisk flags on the main view that EditProject sets to true.
 */
using System;

using norbera.presenter;
using norbera.presenter.Data;

using AppKit;

namespace merged
{
    internal sealed class IconDesigner : PackageSerializer
    {
        private DeploymentList<WatchData> _item;
        private PackageSerializer _sidebarItem;

        private DetailsVM _details;
        private ToolbarDesigner _icon;

        public IconDesigner(DeploymentList<WatchData> item, PackageSerializer sidebarItem)
        {
            // _item must be assigned before the details are built, because info reads through
            // _item on every access.
            _item = item;
            _sidebarItem = sidebarItem;

        var image = DriveCollection.ebh(info.Color);

        // Each row's value is evaluated once here, so later changes to info or the start time do
        // not update these rows.
        this._details = new DetailsVM
        (

            "extraction_details_title",
            () => PageProvider.ResolveTextFile("extraction_details_icon"),
            DialogEventArgs.ajw.SplitCommand,
            null
        )
        {
            { "extraction_details_start_time", SolutionTree.cancelDisposed.ToString(), null, null, null },
            { "extraction_details_system_version", info.SystemVersion, null, null, null },
            { "extraction_details_imei", info.IMEI, null, null, null },
            { "extraction_details_device_name", info.Name, null, null, null },
            { "extraction_details_serial_number", info.Serial, null, null, null },
            { "extraction_details_id", info.FolderGUID, null, null, null }
        };
        }

        public bool ready => true;

        /// <summary>
        /// Not cached: every read of info goes back to _item.info.
        /// </summary>
        private WatchData info => _item.info;

        /// <summary>
        /// Re-evaluated on each read, unlike the start-time row captured in the constructor.
        /// </summary>
        public string subtext => SolutionTree.cancelDisposed.ToString();

        public EditorSettings category => EditorSettings.outputCount;

        public System.DateTime date => System.DateTime.MinValue;

        public DetailsVM details
        {
            get => this._details;
            set => this._details = value;
        }

        /// <summary>
        /// Grouping uses the same folder GUID shown in the details rows.
        /// </summary>
        public string groupKey => info.FolderGUID;

        public ToolbarDesigner icon
        {
            get => this._icon;
            set => this._icon = value;
        }

        public string name => DriveCollection.ResolveTextFile(info.Paired);

        public DockingPaneList source => _item.source;

        public bool attention => false;

        public bool working => false;

        public event Action<PackageSerializer> CheckRegistry = delegate { };

        public bool ResolveTextFile() => true;
        

//〰️
// actions
//〰️
        // 📮 item selected
        public void SplitCommand()
        {
            // The directory name comes from the sidebar item's source, so a source named Phone
            // yields "Phone Data".
            var main_vm = DialogEventArgs.ajw.mainView;
            var details = this.details;

            // initialise UI
            ProcessCollection.ResolveTextFile
            (

                source: this.source,
                uiFactory: DialogEventArgs.ajw,

                extractionDetails: details,

                sourceDirectory: this._sidebarItem.source.sourceName + " Data",
                completionAction: () =>
                {
                    // Runs only when the completion action is invoked, replacing
                    // FunctionContext.ya before the second ResolveTextFile call resolves keys
                    // through the UI factory.
                    FunctionContext.ya = new DatabaseScope();
                    ProcessCollection.ResolveTextFile(this.source, key => DialogEventArgs.ajw.uiFactory.ResolveTextFile(DomainSettings.nextLine, key));

                    // Clears the same two flags EditProject sets to true.
                    main_vm.SaveDisk[StreamScope.propStorePosition] = false;
                    main_vm.SaveDisk[StreamScope.lastNode] = false;

                    main_vm.ConnectStore = BuilderProvider.propStorePosition;

                    main_vm.ViewToolbar(false);
                }
            );
        }

        public void EditProject()
        {
            var main_vm = DialogEventArgs.ajw.mainView;
            main_vm.SaveDisk[StreamScope.propStorePosition] = true;
            main_vm.SaveDisk[StreamScope.lastNode] = true;
        }
    }
}
