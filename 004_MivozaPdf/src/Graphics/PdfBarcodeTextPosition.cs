// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Where a barcode draws its text.
	/// </summary>
	public enum PdfBarcodeTextPosition
	{
		None,
		Top,
		Bottom,
		TopEmbedded,
		BottomEmbedded,
	}
}
