// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// How a push button looks while pressed.
	/// </summary>
	public enum PdfPushButtonHighlightMode
	{
		None,
		Invert,
		Outline,
		Push,
	}
}
