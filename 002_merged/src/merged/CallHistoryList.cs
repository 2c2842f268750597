using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (DiskInfo, the calls view): the source of the calls details table.
	/// QuoteBookmark takes the picked calls and DisposeOutline hands back one row (DomainProvider)
	/// each, newest first, as another version's call-history list (SelectionAttribute) built them.
	/// </summary>
	public sealed class CallHistoryList
	{
		DomainProvider [] rows = new DomainProvider [0];

		public IEnumerable<DomainProvider> DisposeOutline => rows;

		/// <summary>
		/// A null or empty array leaves no rows; calls without a start time sort last.
		/// </summary>
		public void QuoteBookmark (Call [] calls)
		{
			if (calls == null) {
				rows = new DomainProvider [0];
				return;
			}
			rows = calls.OrderByDescending (call => call.Start ?? DateTime.MinValue)
				.Select ((call, index) => new DomainProvider (index, call.Start.HasValue ? call.Start.Value.ToString ("g") : string.Empty, EmulatorQueue.ResolveTextFile (call.contact) ?? PartitionFactory.ToggleRegistry (74059), call.Actor, !call.Connected, call.Duration, call.Incoming, call.BandwidthUsage))
				.ToArray ();
		}
	}
}
