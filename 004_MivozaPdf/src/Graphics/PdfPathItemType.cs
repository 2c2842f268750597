// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Kind of path item.
	/// </summary>
	public enum PdfPathItemType
	{
		MoveTo,
		LineTo,
		CCurveTo,
		VCurveTo,
		YCurveTo,
		Rectangle,
		CloseSubpath,
	}
}
