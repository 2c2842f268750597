// Where and how a string is laid out; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Layout of a string: its box or anchor point, alignment, rotation and line spacing.
	/// </summary>
	public class PdfStringLayoutOptions
	{
		/// <summary>
		/// Default options: top-left anchor, left and top aligned.
		/// </summary>
		public PdfStringLayoutOptions()
		{
			HorizontalAlign = PdfStringHorizontalAlign.Left;
			VerticalAlign = PdfStringVerticalAlign.Top;
		}

		/// <summary>X of the anchor or box.</summary>
		public double X { get; set; }

		/// <summary>Y of the anchor or box.</summary>
		public double Y { get; set; }

		/// <summary>Width of the box; 0 for no wrapping.</summary>
		public double Width { get; set; }

		/// <summary>Height of the box; 0 for no limit.</summary>
		public double Height { get; set; }

		/// <summary>Rotation in degrees.</summary>
		public double Rotation { get; set; }

		/// <summary>Horizontal alignment.</summary>
		public PdfStringHorizontalAlign HorizontalAlign { get; set; }

		/// <summary>Vertical alignment.</summary>
		public PdfStringVerticalAlign VerticalAlign { get; set; }

		/// <summary>Added to the distance between lines.</summary>
		public double LineSpacingAdjustment { get; set; }

		/// <summary>True to break words longer than the width.</summary>
		public bool ForceLongWordsWrap { get; set; }
	}
}
