// Missing from the tree; written from its callers, which only hand it on to the image decoder.
namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// State shared by the image decodes of one content parse.
	/// </summary>
	public class PdfImageDecoderContext
	{
	}
}
