// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Vertical text alignment.
	/// </summary>
	public enum PdfStringVerticalAlign
	{
		Top,
		Middle,
		Bottom,
	}
}
