// Base of the barcodes; missing from the tree, written from its callers (PdfGraphics.DrawBarcode).
// A barcode draws itself on the graphics it is given, at the position it is given.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Base class for barcodes.
	/// </summary>
	public abstract class PdfBarcode
	{
		/// <summary>X of the left edge to draw at.</summary>
		internal double SortPane { get; set; }

		/// <summary>Y of the top edge to draw at.</summary>
		internal double SelectControl { get; set; }

		/// <summary>The graphics to draw on.</summary>
		internal PdfGraphics ChangeDockingPane { get; set; }

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		internal abstract void Render();
	}
}
