// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Colour space family.
	/// </summary>
	public enum PdfColorSpaceType
	{
		Gray,
		Rgb,
		Cmyk,
		CalGray,
		CalRgb,
		Lab,
		IccBased,
		Indexed,
		Pattern,
		Separation,
		DeviceN,
	}
}
