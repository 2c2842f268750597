// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Orientation of image data (as in TIFF).
	/// </summary>
	public enum PdfImageOrientation
	{
		TopLeft,
		TopRight,
		BottomRight,
		BottomLeft,
		LeftTop,
		RightTop,
		RightBottom,
		LeftBottom,
	}
}
