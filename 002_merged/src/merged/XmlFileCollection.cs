using System;
using System.Linq;

using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// A table's data source that only tells the row count; the cells come from the table's
	/// delegate.
	/// </summary>
	public sealed class XmlFileCollection : NSTableViewDataSource
	{
		nint count;

		readonly bool flag;

		/// <summary>
		/// Raised when the table starts to drag rows, with the dragged rows' indexes.
		/// </summary>
		public event EventHandler<ConfigStack> urlInitialized = delegate { };

		public XmlFileCollection (bool flag)
		{
			this.flag = flag;
		}

		/// <summary>
		/// Sets the row count; call it before the table reloads.
		/// </summary>
		public void AddDomain (int rows)
		{
			count = rows;
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			return count;
		}

		/// <summary>
		/// Reports the dragged rows; nothing is written to the pasteboard, so the drag does not
		/// start.
		/// </summary>
		public override bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
		{
			urlInitialized (this, new ConfigStack (rowIndexes.Select (index => (int)index).ToArray ()));
			return false;
		}
	}
}
