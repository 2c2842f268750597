// Pattern colour; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A colour that paints with a pattern.
	/// </summary>
	public class PdfPatternColor : PdfColor
	{
		/// <summary>
		/// A colour painting with the pattern of colorSpace.
		/// </summary>
		public PdfPatternColor(PdfPatternColorSpace colorSpace) : base(colorSpace)
		{
		}

		public override PdfColor Copy()
		{
			return new PdfPatternColor(ColorSpace as PdfPatternColorSpace);
		}

		internal override int DetachDockingPane(double[] values, int offset)
		{
			return 0;
		}
	}
}
