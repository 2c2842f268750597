// Decoded image pixels as 32-bit ARGB values (the JPEG reader fills it for progressive output).
// Missing from the tree; written from its caller.

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// A stream whose pixels are kept as one ARGB int each, row after row.
	/// </summary>
	internal class PdfArgbStream : PdfBlockStream
	{
		private int[] buffer;

		internal PdfArgbStream(int width, int height)
		{
			buffer = new int[width * height];
		}

		/// <summary>
		/// The pixels, 0xAARRGGBB.
		/// </summary>
		internal int[] Buffer
		{
			get { return buffer; }
		}
	}
}
