using System.Diagnostics;

namespace merged
{
	/// <summary>
	/// Hands an address or a file to the system, which opens it in the user's browser or in the
	/// application registered for it.
	/// </summary>
	public static class ControlDictionary
	{
		public static void QuoteBookmark(string url)
		{
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}

		public static void DeleteBitmap(string path)
		{
			Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
		}
	}
}
