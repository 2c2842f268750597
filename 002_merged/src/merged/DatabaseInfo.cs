/*
 * A table data source backed by an ordered list of key and view-model pairs. JoinCommand replaces
 * that list and GetRowCount reports its size, while PublishResource exposes the same list
 * read-only.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using norbera.presenter;

namespace merged
{
	[Register("MetadataDetailsDataSource")]
	public sealed class DatabaseInfo : NSTableViewDataSource
	{
		#region Declarations

		readonly List<KeyValuePair<string, ObservableDetailVM>> entries = new List<KeyValuePair<string, ObservableDetailVM>>();

		#endregion

		#region Computed Properties
		public IReadOnlyList<KeyValuePair<string, ObservableDetailVM>> PublishResource
			=> entries;

		#endregion

		#region Constructors

		public DatabaseInfo()
		{
		}

		#endregion
  
		#region Methods

		/// <summary>
		/// Clearing first means rows from an earlier call never survive; duplicate keys in
		/// collection stay as separate rows.
		/// </summary>
		public void JoinCommand(IEnumerable<KeyValuePair<string, ObservableDetailVM>> collection)
		{
			entries.Clear();
			entries.AddRange(collection);
		}

		public override nint GetRowCount(NSTableView tableView) => entries.Count;
		
		#endregion
	}
}
