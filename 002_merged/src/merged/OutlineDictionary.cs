/*
 * Table data source whose row count is the integer last passed to PublishResource; it supplies no
 * cell values.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
	public sealed class OutlineDictionary : NSTableViewDataSource
	{
		int urlInitialized;

		public OutlineDictionary ()
		{
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			return urlInitialized;
		}

		public void PublishResource (int a)
		{
			urlInitialized = a;
		}
	}
}
