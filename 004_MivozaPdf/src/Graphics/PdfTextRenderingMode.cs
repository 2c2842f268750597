// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Text rendering mode (PDF values).
	/// </summary>
	public enum PdfTextRenderingMode
	{
		FillText = 0,
		StrokeText = 1,
		FillStrokeText = 2,
		FillAndClipText = 4,
		StrokeAndClipText = 5,
		FillStrokeAndClipText = 6,
	}
}
