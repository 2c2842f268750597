/*
 * Table data source that reports whatever row count the caller last stored through
 * ResolveTextFile, zero until then.
 */
using System;
using AppKit;
namespace dictionaryMac
{
	public sealed class AssistantResolver : NSTableViewDataSource
	{
		int rowCount;
		public AssistantResolver() : base() { }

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
