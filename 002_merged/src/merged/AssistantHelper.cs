using System;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Watches a connected device for its entry's details (written from its caller, AspectLoader):
	/// every two seconds it compares what the device last answered (trust, name, product type,
	/// version, battery) with the previous look and calls back when any of it changed. It reads
	/// only the values the device session holds, so it sends the device no query.
	/// </summary>
	sealed class AssistantHelper
	{
		readonly DetailsVM details;
		readonly ComponentEventArgs device;
		Timer timer;
		string lastState;
		int busy;

		public AssistantHelper(DetailsVM details, ComponentEventArgs device)
		{
			this.details = details;
			this.device = device;
			lastState = State();
		}

		/// <summary>
		/// Starts watching; a later call replaces the callback of an earlier one. The callback
		/// runs on the thread pool, never twice at once.
		/// </summary>
		public void OpenPlugin(Action changed)
		{
			timer?.Dispose();
			timer = new Timer(_ => {
				if (Interlocked.Exchange(ref busy, 1) == 1)
					return;
				try {
					var state = State();
					if (state == lastState)
						return;
					lastState = state;
					changed();
				} finally {
					busy = 0;
				}
			}, null, 2000, 2000);
		}

		/// <summary>
		/// A device that can't be read (no values yet) keeps the previous state.
		/// </summary>
		string State()
		{
			try {
				return string.Join("|", details?.title, device.Trusted, device.ToggleActivator, device.FreeCommand, device.DisableGroup, device.BatteryCurrentCapacity);
			} catch {
				return lastState;
			}
		}
	}
}
