using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Wraps PDF colored tiling pattern.
	/// </summary>
	public class PdfColoredTilingPattern : PdfTilingPattern
	{
		/// <summary>
		/// Constructs a new colored tiling pattern.
		/// </summary>
		/// <param name="width">Width of the pattern cell.</param>
		/// <param name="height">Height of the pattern cell.</param>
		public PdfColoredTilingPattern(double width, double height)
			: base(width, height)
		{
			// The paint type is set after the base constructor has built the pattern form and its
			// dictionary.
			this.PatternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber((int)PdfColoredTypeTilingPattern.Colored);
		}
	}
}
