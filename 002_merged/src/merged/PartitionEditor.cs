using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace merged
{
	/// <summary>
	/// Written from its caller (DiskInfo, the calls view): the delegate of the calls details
	/// table. JoinSelection takes the rows to show; each row is the call's date, the contact and
	/// number, and its duration.
	/// </summary>
	public sealed class PartitionEditor : NSTableViewDelegate
	{
		DomainProvider [] rows = new DomainProvider [0];

		public void JoinSelection (IEnumerable<DomainProvider> items)
		{
			rows = items.ToArray ();
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var item = rows [(int)row];
			return NSTextField.CreateLabel (string.Join (" ", new [] { item.Title, item.Contact, item.Number, item.Duration }.Where (field => !string.IsNullOrEmpty (field))));
		}
	}
}
