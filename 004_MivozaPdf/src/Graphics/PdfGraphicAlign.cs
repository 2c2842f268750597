// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Alignment of a graphic in its box.
	/// </summary>
	public enum PdfGraphicAlign
	{
		Near,
		Center,
		Far,
	}
}
