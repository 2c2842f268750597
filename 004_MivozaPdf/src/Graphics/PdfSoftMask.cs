// A soft mask of an image: a grayscale image whose values are the image's alpha. Missing from the
// tree; written from its callers (SvgUtilities, PdfImage.Mask).
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A soft mask: a 1 component image giving the opacity of each pixel of the masked image.
	/// </summary>
	public class PdfSoftMask
	{
		/// <summary>
		/// A soft mask made of a 1 component image.
		/// </summary>
		public PdfSoftMask(PdfImage image)
		{
			Image = image;
		}

		/// <summary>The mask's image.</summary>
		public PdfImage Image { get; private set; }
	}
}
