using AppKit;

namespace merged
{
	/// <summary>
	/// Runs window code on the main thread (the non-generic DeviceDictionary beside the per-type
	/// store DeviceDictionary&lt;A&gt;).
	/// </summary>
	public static class DeviceDictionary
	{
		/// <summary>
		/// Runs the callback on the main thread and returns when it is done.
		/// </summary>
		public static void TestBuilder(ContextEventArgs action)
		{
			NSApplication.SharedApplication.InvokeOnMainThread(() => action());
		}
	}
}
