// Margins of flow content; missing from the tree, written from its callers (flow content, table
// cells and page defaults).
namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Left, top, right and bottom margins, in points.
	/// </summary>
	public class PdfFlowContentMargins
	{
		/// <summary>
		/// Initializes margins of zero.
		/// </summary>
		public PdfFlowContentMargins ()
		{
		}

		/// <summary>
		/// Initializes the four margins to the same value.
		/// </summary>
		public PdfFlowContentMargins (double margin)
		{
			Left = Top = Right = Bottom = margin;
		}

		/// <summary>
		/// Initializes the four margins.
		/// </summary>
		public PdfFlowContentMargins (double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Initializes a copy of other margins.
		/// </summary>
		public PdfFlowContentMargins (PdfFlowContentMargins source)
			: this (source.Left, source.Top, source.Right, source.Bottom)
		{
		}

		/// <summary>Gets or sets the left margin.</summary>
		public double Left { get; set; }

		/// <summary>Gets or sets the top margin.</summary>
		public double Top { get; set; }

		/// <summary>Gets or sets the right margin.</summary>
		public double Right { get; set; }

		/// <summary>Gets or sets the bottom margin.</summary>
		public double Bottom { get; set; }
	}
}
