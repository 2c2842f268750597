// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// How a link is highlighted when clicked.
	/// </summary>
	public enum PdfLinkAnnotationHighlightStyle
	{
		None,
		Invert,
		Outline,
		Push,
	}
}
