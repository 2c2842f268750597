// Stand-in for AppKit.NSTableViewDataSource, continued: the drag of table rows, which the table asks
// its data source to write to the pasteboard.
using Foundation;

namespace AppKit
{
	public partial class NSTableViewDataSource
	{
		[Export ("tableView:writeRowsWithIndexes:toPasteboard:")]
		public virtual bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard) => false;
	}
}
