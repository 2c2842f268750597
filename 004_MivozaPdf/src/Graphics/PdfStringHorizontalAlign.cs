// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Horizontal text alignment.
	/// </summary>
	public enum PdfStringHorizontalAlign
	{
		Left,
		Center,
		Right,
		Justified,
	}
}
