using System;
using System.Collections.Generic;
using AppKit;

namespace merged
{
    /// <summary>
    /// Written from its callers: the apps view's app list side (DiskResolver.menu); the view
    /// controller hands it its app table once the nib has loaded. ToolboxProvider adds the apps
    /// one by one (BuildDisk) and empties the list before a new load (ToggleRegistry); the table
    /// shows each app's name. Changes run on the main thread.
    /// </summary>
    public sealed class XmlFileLoader : NetworkEditor
    {
        readonly List<NetworkRequest> apps = new List<NetworkRequest>();

        PackageService table;

        public PackageService UncheckEditor
        {
            get { return table; }
            set
            {
                table = value;
                if (table != null)
                    table.Source = new AppSource(this);
            }
        }

        public void BuildDisk(NetworkRequest entry)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                apps.Add(entry);
                table?.ReloadData();
            });
        }

        public void ToggleRegistry()
        {
            SelectionTable.DeleteBitmap(() =>
            {
                apps.Clear();
                table?.ReloadData();
            });
        }

        sealed class AppSource : NSTableViewSource
        {
            readonly XmlFileLoader owner;

            public AppSource(XmlFileLoader owner)
            {
                this.owner = owner;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return owner.apps.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                return NSTextField.CreateLabel(owner.apps[(int)row].childOutput?.AppName ?? "");
            }
        }
    }
}
