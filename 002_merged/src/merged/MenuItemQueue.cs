using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace merged
{
    public sealed class MenuItemQueue : NSTableViewDataSource
    {
        private List<string> devices;
        public MenuItemQueue()
        {
            Devices = new List<string>();
        }

        public List<string> Devices
        {
            get { return devices; }
            set { devices = value; }
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // AppKit may ask for a row past the list if Devices changes before the table reloads;
            // returning null avoids an index exception.
            if (row >= Devices.Count)
                return null;

            return new NSString(Devices[(int)row]);
        }

        /// <summary>
        /// The row count is read live from Devices, so the table must be reloaded after that list
        /// is replaced or changed.
        /// </summary>
        public override nint GetRowCount(NSTableView tableView)
        {
            return this.Devices.Count;
        }
    }
}
