// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Line spacing mode of a paragraph.
	/// </summary>
	public enum PdfFormattedParagraphLineSpacing
	{
		Single,
		Multiple,
		Exact,
	}
}
