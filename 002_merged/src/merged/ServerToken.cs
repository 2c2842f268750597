using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
    [Register("iCloudMFACodeController")]
    public sealed partial class ServerToken : PackageOptions
    {
        // Called when created from unmanaged code
        public ServerToken(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ServerToken(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Null until a device is sent; cancelling leaves it unchanged.
        /// </summary>
        private string _deviceSelected;
        /// <summary>
        /// Set to true only by the cancel action, so callers can tell a cancel from a device
        /// choice.
        /// </summary>
        public bool parentAddress;
        private MenuItemQueue _dataSource;

        public string SelectedDevice { get => _deviceSelected; set => _deviceSelected = value; }

        public void AllocatePackage()
        {
            UpdateToolbox();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Outlets are connected only by the time AwakeFromNib runs, so tableDevices can be
            // used here and not in the constructors.
            DataSource = new MenuItemQueue();
            tableDevices.DataSource = DataSource;
        }

        private MenuItemQueue DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// Throws InvalidCastException if the window is not an obnovex.MenuHelper.
        /// </summary>
        public obnovex.MenuHelper UnregisterMenu => (obnovex.MenuHelper)Window;

        private NSScrollView deviceListView;
        [Outlet]
        NSScrollView DeviceList
        {
            get { return deviceListView; }
            set { deviceListView = value; }
        }

        private NSTableView listDevicesView;
        [Outlet]
        NSTableView ListDevices
        {
            get { return listDevicesView; }
            set { listDevicesView = value; }
        }

        private NSTableView tableDevicesView;
        [Outlet]
        NSTableView tableDevices
        {
            get { return tableDevicesView; }
            set { tableDevicesView = value; }
        }

        [Action("GoBack:")]
        void CancelSelection(NSObject sender)
        {
            parentAddress = true;
            ConnectRegistry();
        }

        [Action("SendSelectedDevice:")]
        void SendSelectedDevice(NSObject sender)
        {
            // Reads the highlighted row; ApplyDevices selects row 0 after each reload, so a
            // non-empty list starts with the first device chosen.
            SelectedDevice = DataSource.Devices[(int)tableDevices.SelectedRow];
            ConnectRegistry();
        }

        /// <summary>
        /// Each outlet is nulled after Dispose, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (DeviceList != null)
            {
                DeviceList.Dispose();
                DeviceList = null;
            }

            if (ListDevices != null)
            {
                ListDevices.Dispose();
                ListDevices = null;
            }

            if (tableDevices != null)
            {
                tableDevices.Dispose();
                tableDevices = null;
            }
        }

        /// <summary>
        /// Holds the owner and the new names so the whole refresh runs as one step.
        /// </summary>
        private sealed class DeviceListUpdate
        {
            public ServerToken owner;
            public string[] devices;
            internal void ApplyDevices()
            {
                owner.UnregisterMenu.Title = MemoryDesigner.PublishResource(145791);
                owner.DataSource.Devices.Clear();
                // The list copies the array, so later changes to devices do not reach the table.
                owner.DataSource.Devices = new List<string>(devices);
                owner.tableDevices.ReloadData();
                // Passing false replaces any earlier selection instead of adding to it.
                owner.tableDevices.SelectRow(0, false);
            }
        }
    }
}
