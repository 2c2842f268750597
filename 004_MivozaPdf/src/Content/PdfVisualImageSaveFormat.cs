// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Format an extracted image is saved in.
	/// </summary>
	public enum PdfVisualImageSaveFormat
	{
		Native,
		Raw,
		Png,
		Tiff,
		TiffLzwCompressed,
		TiffZipCompressed,
	}
}
