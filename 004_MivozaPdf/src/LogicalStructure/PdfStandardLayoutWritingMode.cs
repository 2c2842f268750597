// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Direction of progression of layout.
	/// </summary>
	public enum PdfStandardLayoutWritingMode
	{
		LeftToRightTopToBottom,
		RightToLeftTopToBottom,
		TopToBottomRightToLeft,
		TopToBottomLeftToRight,
		LeftToRightBottomToTop,
		RightToLeftBottomToTop,
		BottomToTopRightToLeft,
		BottomToTopLeftToRight,
	}
}
