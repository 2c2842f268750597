using System;

namespace merged
{
	/// <summary>
	/// Watches for phones that are plugged in or taken away. The watch over the system's device
	/// connections (a device service with its own native client) is not part of this tree: the
	/// listener holds its events and its mode and reports no device.
	/// </summary>
	public sealed class ToolboxSet
	{
		/// <summary>
		/// A device was connected.
		/// </summary>
		public event VectorTable userDataHandle = delegate { };

		/// <summary>
		/// A device was disconnected.
		/// </summary>
		public event VectorTable childOutput = delegate { };

		DiskStack connectionMode;

		/// <summary>
		/// Starts listening in the given connection mode; onError is told why when the watch
		/// can't start.
		/// </summary>
		public void FreeDevice (DiskStack mode, Action<string> onError)
		{
			connectionMode = mode;
		}

		/// <summary>
		/// Stops listening; the watch holds nothing to release.
		/// </summary>
		public void FreeBitmap ()
		{
		}
	}
}
