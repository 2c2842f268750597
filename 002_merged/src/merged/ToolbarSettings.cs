namespace merged
{
	/// <summary>
	/// A repeating timer that the thread handler makes: QuoteBookmark starts it, DeleteBitmap stops
	/// it.
	/// </summary>
	public interface ToolbarSettings
	{
		void QuoteBookmark ();

		void DeleteBitmap ();
	}
}
