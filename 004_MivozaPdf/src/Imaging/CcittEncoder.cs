// Missing from the tree; written from its callers. No CCITT fax codec is in the library or served as a
// package, so encoding is not supported, as decoding (FileTree's CCITTFaxDecode) is not.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// CCITT Group 4 encoder of 1-bit images.
	/// </summary>
	internal class CcittEncoder
	{
		internal CcittEncoder(int width, int height, PdfStream data) : this(width, height, data, false)
		{
		}

		internal CcittEncoder(int width, int height, PdfStream data, bool blackIs1)
		{
		}

		/// <summary>
		/// The encoded data.
		/// </summary>
		internal PdfStream Encode()
		{
			throw new PdfInvalidDataException("CCITT fax encoding is not supported.");
		}
	}
}
