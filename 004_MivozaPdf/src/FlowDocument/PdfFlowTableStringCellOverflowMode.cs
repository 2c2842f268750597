// Overflow of the text of a flow table string cell; missing from the tree, written from its caller
// (PdfFlowTableStringCell, which clips single-line text to the cell in NoOverflow mode).
namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// What happens to single-line text wider than its cell.
	/// </summary>
	public enum PdfFlowTableStringCellOverflowMode
	{
		/// <summary>The text is clipped to the cell.</summary>
		NoOverflow,

		/// <summary>The text runs past the cell.</summary>
		Overflow
	}
}
