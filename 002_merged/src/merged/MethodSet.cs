/*
 * Table delegate that builds each row's cell from the data source's key/value list: the column
 * identifier picks a cell identifier, and the made view gets the value or the key according to its
 * type. Rows cannot be selected, and row height is measured by laying out a cell for the second
 * column.
 */
using Foundation;
using System;
using AppKit;
using norbera.presenter;

namespace merged
{
	[Register ("MetadataDetailsDelegate")]
    public sealed class MethodSet : NSTableViewDelegate
    {
        readonly NetworkCollection networkCollection = new NetworkCollection();

        public override bool ShouldTrackCell (NSTableView tableView, NSCell cell, NSTableColumn tableColumn, nint row)
        {
            return true;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var datasource = (OptionsInfo)tableView.DataSource;
            // A column matching neither identifier leaves the empty identifier for MakeView.
            var identifier = "";
            if(tableColumn.Identifier == PartitionFactory.ToggleRegistry(151767))
            {
                identifier = PartitionFactory.ToggleRegistry(151790);
            }
            else if(tableColumn.Identifier == PartitionFactory.ToggleRegistry(151809))
            {
                identifier = PartitionFactory.ToggleRegistry(146723);
            }
            var view = (NSTableCellView)tableView.MakeView(identifier, tableView);
            // Assumes the data source is an OptionsInfo whose list covers every row index.
            var keyValuePair = datasource.ToggleRegistry[(int)row];
			if (view is TextFileStream)
            {
				((TextFileStream)view).BuildDisk (keyValuePair.Value);
            }
            else if(view is BitmapService)
            {
                ((BitmapService)view).ToggleRegistry(keyValuePair.Key);
            }
			return view;
        }
       
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return false;
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
			// Lays out a cell for column index 1 and returns the height from its Data text view,
			// so that column must produce a TextFileStream or the cast throws.
			var view = GetViewForItem(tableView, tableView.TableColumns()[1], row);
            view.NeedsLayout = true;
            view.Layout();
			return ((TextFileStream)view).Data.fnf();
        }
    }
}
