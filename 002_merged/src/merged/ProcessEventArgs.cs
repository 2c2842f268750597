using System;

using AppKit;

namespace merged
{
	/// <summary>
	/// One row of the actions list: its text and icon, whether it is busy, and what a click on it
	/// runs (null when the row can't be chosen).
	/// </summary>
	public sealed class ProcessEventArgs
	{
		public string urlInitialized;

		public Action userDataHandle;

		public NSImage childOutput;

		public bool idHandle;
	}
}
