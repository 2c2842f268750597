// A stencil mask: a 1 bit image painted in the brush colour where its bits are 0. Missing from
// the tree; written from its callers (PdfGraphics.DrawStencilMask).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A 1 bit image mask.
	/// </summary>
	public class PdfStencilMask
	{
		private PdfCosStream image;

		/// <summary>
		/// A mask of width x height pixels; rows of bits, each row padded to a whole byte.
		/// </summary>
		public PdfStencilMask(int width, int height, byte[] bits)
		{
			image = new PdfCosStream();
			image[PdfNames.Type] = PdfNames.XObject;
			image[PdfNames.Subtype] = PdfNames.Image;
			image[PdfNames.Width] = new PdfCosNumber(width);
			image[PdfNames.Height] = new PdfCosNumber(height);
			image[PdfNames.ImageMask] = PdfCosBoolean.True;
			image[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
			image[PdfNames.Filter] = PdfNames.FlateDecode;
			PdfBlockStream data = new PdfBlockStream();
			data.Write(bits, 0, bits.Length);
			image.InternalStream = FileTree.ShowControl(data);
		}

		/// <summary>
		/// The image XObject of the mask.
		/// </summary>
		internal PdfCosObject ReduceTreeNode()
		{
			return image;
		}
	}
}
