// A paragraph of formatted content as a split left it; missing from the tree, written from its
// caller (PdfFlowTextContent, which drops the spacing after a paragraph cut at a page end).
namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// One paragraph of content cut off by PdfFormattedContent.SplitByBox.
	/// </summary>
	internal class PdfFormattedContentPiece
	{
		internal PdfFormattedContentPiece (PdfFormattedParagraph paragraph, bool cut)
		{
			SelectMenuItem = paragraph;
			ShowReference = cut;
		}

		/// <summary>The paragraph.</summary>
		internal PdfFormattedParagraph SelectMenuItem { get; private set; }

		/// <summary>Whether the paragraph was cut, its rest staying behind.</summary>
		internal bool ShowReference { get; private set; }
	}
}
