// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Line ending symbol.
	/// </summary>
	public enum PdfLineEndSymbol
	{
		None,
		OpenArrow,
		ClosedArrow,
		Circle,
	}
}
