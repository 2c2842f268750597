/*
 * Table data source whose row count is whatever ResolveTextFile last stored, zero until then.
 */
using System;
using AppKit;
namespace dictionaryMac
{
	public sealed class ServerSet : NSTableViewDataSource
	{
		int rowCount;

		public ServerSet() : base() { }

		public override nint GetRowCount(NSTableView tableView)
		{
			return rowCount;
		}

		public void ResolveTextFile(int count)
		{
			rowCount = count;
		}
		}
}
