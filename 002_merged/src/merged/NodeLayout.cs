/*
 * Table data source that only reports a row count, which is zero until FormatMenuItem sets it; it
 * supplies no cell values.
 */
using System;
using Foundation;
using CoreGraphics;
using AppKit;
using System.Runtime.CompilerServices;
namespace merged
{
	#region Data Sources
	public sealed class NodeLayout : NSTableViewDataSource
	{
		int variableHandle;
		
		public NodeLayout ()
		{
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			return variableHandle;
		}


		public void FormatMenuItem (int count)
		{
			variableHandle = count;
		}
	}
	#endregion
}
