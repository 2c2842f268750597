using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace merged
{
    [Register ("DeviceRestoreController")]
    public sealed class MemoryType : PackageOptions, MemoryProvider {
        private ConnectionSettings dataSource;
        private ToolboxQueue selectedDevice;
        private StoreContext cancelButton;
        private StoreContext restoreButton;
        private NSTextField selectLabel;
        private NSTableView devicesTable;
        public MemoryType (IntPtr handle) : base (handle) {
        }
        [Export ("initWithCoder:")]
        public MemoryType (NSCoder coder) : base (coder) {
        }
        public MemoryType () : base (MemoryDesigner.PublishResource (142047)) {
        }
        private ConnectionSettings DataSource {
            get { return dataSource; }
            set { dataSource = value; }
        }
        /// <summary>
        /// Outlets are connected only from here on, so the handlers and data source are wired now,
        /// before EditPage fills Choices.
        /// </summary>
        public override void AwakeFromNib() {
            base.AwakeFromNib();
            btnCancel.urlInitialized += new ContextEventArgs (OnCancelClicked);
            btnRestore.urlInitialized += new ContextEventArgs (OnRestoreClicked);
            DataSource = new ConnectionSettings ();
            tableDevices.DataSource = DataSource;
        }
        /// <summary>
        /// Returns true only when Restore stored a device; Cancel leaves the result null, so this
        /// returns false.
        /// </summary>
        public bool EditPage (IEnumerable<ToolboxQueue> devices, string message, out ToolboxQueue device) {
            SelectionTable.DeleteBitmap (delegate {
                UnregisterMenu.Title = MemoryDesigner.PublishResource (142074);
                lblSelect.StringValue = message;
                // Copies the devices, so later changes to the caller's sequence don't alter the
                // rows.
                DataSource.Choices = new List<ToolboxQueue> (devices);
                tableDevices.ReloadData ();
                // Preselects the first row, so Restore without a click returns the first device.
                tableDevices.SelectRow ((nint)0, false);
            });
            QuoteNode();
            // Read after QuoteNode, so this holds whatever OnRestoreClicked stored, or null if it
            // never ran.
            device = selectedDevice;
            return device != null;
        }
        private void Cancel() {
            CloseDevice();
        }
        private ToolboxQueue GetSelectedDevice() {
            var row = (int)tableDevices.SelectedRow;
            // -1 means no row is selected; callers treat null as no choice.
            if (row == -1) {
                return null;
            }
            return DataSource.Choices [row];
        }
        public sealed class ConnectionSettings : NSTableViewDataSource {
            private List<ToolboxQueue> choices;
            public ConnectionSettings() { Choices = new List<ToolboxQueue> (); }
            public List<ToolboxQueue> Choices {
                get { return choices; }
                set { choices = value; }
            }
            public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) {
                // Rows past the end of Choices yield no value instead of throwing.
                if (row >= Choices.Count) {
                    return null;
                }
                return new NSString(Choices [(int)row].name);
            }
            public override nint GetRowCount (NSTableView tableView) {
                return Choices.Count;
            }
        }
        public LineConverter UnregisterMenu {
            // The cast throws if the window isn't a LineConverter.
            get { return (LineConverter)base.Window; }
        }
        [Outlet]
        private StoreContext btnCancel {
            get { return cancelButton; }
            set { cancelButton = value; }
        }
        [Outlet]
        private StoreContext btnRestore {
            get { return restoreButton; }
            set { restoreButton = value; }
        }
        [Outlet]
        private NSTextField lblSelect {
            get { return selectLabel; }
            set { selectLabel = value; }
        }
        [Outlet]
        private NSTableView tableDevices {
            get { return devicesTable; }
            set { devicesTable = value; }
        }
        private void ReleaseDesignerOutlets() {
            if (btnRestore != null) {
                btnRestore.Dispose ();
                btnRestore = null;
            }
            if (btnCancel != null) {
                btnCancel.Dispose ();
                btnCancel = null;
            }		
            if (lblSelect != null) {
                lblSelect.Dispose ();
                lblSelect = null;
            }
            if (tableDevices != null) {
                tableDevices.Dispose ();
                tableDevices = null;
            }
        }
        private void OnCancelClicked() {
            Cancel();
        }
        private void OnRestoreClicked() {
            // Reads the selection before closing, while the table still holds it.
            selectedDevice = GetSelectedDevice();
            CloseDevice();
        }
    }
}
