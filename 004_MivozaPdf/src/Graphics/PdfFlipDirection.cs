// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Image flip direction (flags).
	/// </summary>
	[System.Flags]
	public enum PdfFlipDirection
	{
		NoFlip = 0,
		HorizontalFlip = 1,
		VerticalFlip = 2,
	}
}
