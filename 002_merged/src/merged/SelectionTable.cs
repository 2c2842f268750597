using System;

using AppKit;

namespace merged
{
	/// <summary>
	/// Runs the window code on the main thread.
	/// </summary>
	public partial class SelectionTable
	{
		/// <summary>
		/// Runs action on the main thread and returns when it is done.
		/// </summary>
		public static void DeleteBitmap (Action action)
		{
			NSApplication.SharedApplication.InvokeOnMainThread (action);
		}
	}
}
