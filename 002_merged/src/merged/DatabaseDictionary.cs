/*
 * Hosts eleven detail cards, each a MethodFactory whose ToggleRegistry view is added into its
 * matching outlet container and passed with that container to DiskInfo.ToggleRegistry. A
 * DetailsContainer is observed through ActivityManager; on any change OnDetailsChanged looks up
 * one entry per card by key and hands it to that card's BuildDisk. The observer is activated only
 * at the end of AwakeFromNib, so an update arriving earlier waits until the cards are attached.
 */
using System;
using Foundation;
using AppKit;
using norbera.presenter;

namespace merged
{
    [Register ("MetadataInfoViewController")]
    public sealed class DatabaseDictionary : NSViewController
    {
        /// <summary>
        /// Created with no extractors, so it observes only the DetailsContainer itself and rebuilds
        /// every card on any change to it.
        /// </summary>
        ActivityManager<DetailsContainer> detailsObserver;

        /// <summary>
        /// Each card lives as long as the controller; adding one takes a field, an outlet, a pair
        /// of lines in AwakeFromNib and a lookup in OnDetailsChanged.
        /// </summary>
        private readonly MethodFactory backupDetailsCard = new MethodFactory();
        private readonly MethodFactory accountInformationCard = new MethodFactory();
        private readonly MethodFactory hardwareInformationCard = new MethodFactory();
        private readonly MethodFactory hardwareIdentifiersCard = new MethodFactory();
        private readonly MethodFactory mobileDeviceIdentifiersCard = new MethodFactory();
        private readonly MethodFactory simProviderDataCard = new MethodFactory();
        private readonly MethodFactory mobileDeviceIdentifiers2Card = new MethodFactory();
        private readonly MethodFactory simProviderData2Card = new MethodFactory();
        private readonly MethodFactory firmwareDetailsCard = new MethodFactory();
        private readonly MethodFactory manufacturingDetailsCard = new MethodFactory();
        private readonly MethodFactory networkInformationCard = new MethodFactory();
        #region Constructors

        // Called when created from unmanaged code
        public DatabaseDictionary (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public DatabaseDictionary (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public DatabaseDictionary () : base (PartitionFactory.ToggleRegistry(151568), NSBundle.MainBundle)
        {
            Initialize ();
        }

        /// <summary>
        /// All constructors call this, so detailsObserver exists before AwakeFromNib or
        /// ToggleRegistry(DetailsVM) use it.
        /// </summary>
        void Initialize()
        {
            detailsObserver = new ActivityManager<DetailsContainer> (OnDetailsChanged);
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            // Each pair adds a card's view to its outlet container and then passes both, with
            // true, to DiskInfo.ToggleRegistry; outlets are connected only once the nib has
            // loaded, which is why this runs here and not in Initialize.
            this.BackupDetails.AddSubview(backupDetailsCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (backupDetailsCard.ToggleRegistry, BackupDetails, true);
            this.AccountInformation.AddSubview(accountInformationCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (accountInformationCard.ToggleRegistry, AccountInformation, true);
            this.HardwareInformation.AddSubview(hardwareInformationCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (hardwareInformationCard.ToggleRegistry, HardwareInformation, true);
            this.HardwareIdentifiers.AddSubview(hardwareIdentifiersCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (hardwareIdentifiersCard.ToggleRegistry, HardwareIdentifiers, true);
            this.ManufacturingDetails.AddSubview(manufacturingDetailsCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (manufacturingDetailsCard.ToggleRegistry, ManufacturingDetails, true);
            this.FirmwareDetails.AddSubview(firmwareDetailsCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (firmwareDetailsCard.ToggleRegistry, FirmwareDetails, true);
            this.MobileDeviceIdentifiers.AddSubview(mobileDeviceIdentifiersCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (mobileDeviceIdentifiersCard.ToggleRegistry, MobileDeviceIdentifiers, true);
            this.SIMProviderData.AddSubview(simProviderDataCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (simProviderDataCard.ToggleRegistry, SIMProviderData, true);
            this.MobileDeviceIdentifiers2.AddSubview(mobileDeviceIdentifiers2Card.ToggleRegistry);
            DiskInfo.ToggleRegistry (mobileDeviceIdentifiers2Card.ToggleRegistry, MobileDeviceIdentifiers2, true);
            this.SIMProviderData2.AddSubview(simProviderData2Card.ToggleRegistry);
            DiskInfo.ToggleRegistry (simProviderData2Card.ToggleRegistry, SIMProviderData2, true);
            this.NetworkInformation.AddSubview(networkInformationCard.ToggleRegistry);
            DiskInfo.ToggleRegistry (networkInformationCard.ToggleRegistry, NetworkInformation, true);
            // Activates the observer last, so a container set earlier is delivered only now that
            // every card is attached.
            detailsObserver.ToggleRegistry ();
        }

        [Outlet]
        public NSView BackupDetails { get; set; }
        [Outlet]
        public NSView HardwareInformation { get; set; }
        [Outlet]
        public NSView ManufacturingDetails { get; set; }
        [Outlet]
        public NSView AccountInformation { get; set; }
        [Outlet]
        public NSView MobileDeviceIdentifiers { get; set; }
        [Outlet]
        public NSView SIMProviderData { get; set; }
        [Outlet]
        public NSView MobileDeviceIdentifiers2 { get; set; }
        [Outlet]
        public NSView SIMProviderData2 { get; set; }
        /// <summary>
        /// viewModel can be null when the observer's value was set to null; the ?[] lookups then
        /// give null to every BuildDisk and the optional key check is skipped.
        /// </summary>
        void OnDetailsChanged(DetailsContainer viewModel)
        {
            backupDetailsCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10111)]);
            accountInformationCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10184)]);
            hardwareInformationCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10261)]);
            hardwareIdentifiersCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10330)]);
            mobileDeviceIdentifiersCard.BuildDisk (viewModel?[PartitionFactory.ToggleRegistry(10476)]);
            simProviderDataCard.BuildDisk (viewModel?[PartitionFactory.ToggleRegistry(10546)]);
            mobileDeviceIdentifiers2Card.BuildDisk (viewModel?[PartitionFactory.ToggleRegistry(10599)]);
            simProviderData2Card.BuildDisk (viewModel?[PartitionFactory.ToggleRegistry(10654)]);
            firmwareDetailsCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10675)]);
            manufacturingDetailsCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10814)]);
            networkInformationCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(10857)]);
            // This key is optional: when present, its entry replaces what was just built into the
            // account information card; when absent, that card keeps the earlier entry.
            if (viewModel != null && viewModel.ContainsKey(PartitionFactory.ToggleRegistry(151521)))
            {
                accountInformationCard.BuildDisk(viewModel?[PartitionFactory.ToggleRegistry(151521)]);
            }
        }

        /// <summary>
        /// viewModel must not be null; its AllDetails becomes the observed container, and handlers
        /// on the previous one are removed.
        /// </summary>
        public void ToggleRegistry(DetailsVM viewModel)
        {
            detailsObserver.ToggleRegistry(viewModel.AllDetails);
        }

        /// <summary>
        /// Hides the base View with a typed version; the cast throws if the loaded view is not a
        /// ConnectionToken.
        /// </summary>
        public new ConnectionToken View
        {
            get
            {
                return (ConnectionToken)base.View;
            }
        }
        [Outlet]
        NSView FirmwareDetails { get; set; }
        [Outlet]
        NSView HardwareIdentifiers { get; set; }
        [Outlet]
        NSView NetworkInformation { get; set; }
        #endregion
    }
}
