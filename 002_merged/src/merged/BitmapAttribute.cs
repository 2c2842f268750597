/*
 * Declares QuoteBookmark, which by default uses deterministic order and no retry bypass, and
 * DisposeOutline.
 */
namespace merged
{
	public interface BitmapAttribute
	{
		void QuoteBookmark(bool deterministicOrder = true, bool bypassRetry = false);

		void DisposeOutline();

	}

}
