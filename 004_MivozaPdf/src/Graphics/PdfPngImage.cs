// A PNG image; missing from the tree, written from its callers. The decoding is the library's own
// PNG reader (RegistryStream).
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// An image read from PNG data.
	/// </summary>
	public class PdfPngImage : PdfImage
	{
		/// <summary>
		/// Reads a PNG image from stream.
		/// </summary>
		public PdfPngImage(Stream stream)
		{
			RegistryStream reader = new RegistryStream();
			reader.DisposePane(stream);
			Init(reader.IncreaseDrive());
		}
	}
}
