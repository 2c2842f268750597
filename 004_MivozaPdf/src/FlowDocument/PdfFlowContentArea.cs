// The area flow content takes in a table cell; missing from the tree, written from its caller
// (PdfFlowTableCompositeCell, which aligns content of the default area to the cell's alignment).
namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// The area flow content takes in a composite table cell.
	/// </summary>
	internal enum PdfFlowContentArea
	{
		/// <summary>The content's own width, aligned in the cell.</summary>
		Default
	}
}
