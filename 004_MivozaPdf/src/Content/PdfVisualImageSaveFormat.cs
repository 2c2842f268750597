// Missing from the tree; written from its callers. The TIFF members come first: SaveAsTiff hands
// the value on to TiffEncoder.EncodeFrame as its compression (0 none, 1 zip, other LZW).
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Format an extracted image is saved in.
	/// </summary>
	public enum PdfVisualImageSaveFormat
	{
		Tiff,
		TiffZipCompressed,
		TiffLzwCompressed,
		Png,
		Raw,
		Native,
	}
}
