// Borders of a flow table cell; missing from the tree, written from its callers (the table cells,
// which fall back to the table's border on a side whose pen is null unless that side ignores it).
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// The pens of the four borders of a table cell.
	/// </summary>
	public class PdfFlowContentBorders
	{
		/// <summary>
		/// Initializes borders with no pens.
		/// </summary>
		public PdfFlowContentBorders ()
		{
		}

		/// <summary>
		/// Initializes the four borders with the same pen.
		/// </summary>
		public PdfFlowContentBorders (PdfPen pen)
		{
			Top = Right = Bottom = Left = pen;
		}

		/// <summary>
		/// Initializes a copy of other borders.
		/// </summary>
		public PdfFlowContentBorders (PdfFlowContentBorders source)
		{
			Top = source.Top;
			Right = source.Right;
			Bottom = source.Bottom;
			Left = source.Left;
			IgnoreTableTop = source.IgnoreTableTop;
			IgnoreTableRight = source.IgnoreTableRight;
			IgnoreTableBottom = source.IgnoreTableBottom;
			IgnoreTableLeft = source.IgnoreTableLeft;
		}

		/// <summary>Gets or sets the pen of the top border.</summary>
		public PdfPen Top { get; set; }

		/// <summary>Gets or sets the pen of the right border.</summary>
		public PdfPen Right { get; set; }

		/// <summary>Gets or sets the pen of the bottom border.</summary>
		public PdfPen Bottom { get; set; }

		/// <summary>Gets or sets the pen of the left border.</summary>
		public PdfPen Left { get; set; }

		/// <summary>Gets or sets whether a null top pen draws no border instead of the table's.</summary>
		public bool IgnoreTableTop { get; set; }

		/// <summary>Gets or sets whether a null right pen draws no border instead of the table's.</summary>
		public bool IgnoreTableRight { get; set; }

		/// <summary>Gets or sets whether a null bottom pen draws no border instead of the table's.</summary>
		public bool IgnoreTableBottom { get; set; }

		/// <summary>Gets or sets whether a null left pen draws no border instead of the table's.</summary>
		public bool IgnoreTableLeft { get; set; }
	}
}
