// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Native format of an extracted image.
	/// </summary>
	public enum PdfVisualImageFormat
	{
		Jpeg,
		Jpeg2000,
	}
}
