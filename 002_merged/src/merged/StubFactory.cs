/*
 * A table data source that reports a row count set through PublishResource. The count is zero
 * until that call is made.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
	public sealed class StubFactory : NSTableViewDataSource
	{
		int urlInitialized;

		public StubFactory() { }

		public override nint GetRowCount(NSTableView tableView) => urlInitialized;

		public void PublishResource(int count)
		{
			urlInitialized = count;
		}
	}
}
