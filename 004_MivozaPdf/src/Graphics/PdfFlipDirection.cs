// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Image flip direction.
	/// </summary>
	public enum PdfFlipDirection
	{
		NoFlip,
		HorizontalFlip,
		VerticalFlip,
	}
}
