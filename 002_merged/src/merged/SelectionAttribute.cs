/*
 * Holds an observable list of call rows rebuilt whenever a new call array is supplied, newest
 * first.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.ObjectModel;
using AppKit;
using Mono.Data.Sqlite;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class SelectionAttribute
	{
		ObservableCollection <BookmarkSettings> items = new ObservableCollection <BookmarkSettings> ();
		public ObservableCollection <BookmarkSettings> Items {
			get{ return items;}
		}
		Call[] calls;
		public void ToggleRegistry(Call[] calls)
		{
			this.calls = calls;
			Populate(calls);
		}
		void Populate(Call[] calls)
		{
			Items.Clear();
			// Clearing happens before this check, so a null or empty array leaves the list empty.
			if (calls == null || calls.Length == 0) {
				return;
			}
			int index = 0;
			// Calls without a start time sort as DateTime.MinValue, placing them last; indices are
			// assigned after sorting.
			foreach (Call call in calls.OrderByDescending(contact => contact.Start ?? DateTime.MinValue)) {
				BookmarkSettings item = new BookmarkSettings(index, DirectoryCollection.ToggleRegistry(call.Start), EmulatorQueue.ResolveTextFile(call.contact) ?? PartitionFactory.ToggleRegistry(74059), call.Actor, !call.Connected, call.Duration, call.Incoming, call.BandwidthUsage);
				Items.Add(item);
				index++;
			}
		}
	}
}
