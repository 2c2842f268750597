using System;

using AppKit;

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
	}
}
