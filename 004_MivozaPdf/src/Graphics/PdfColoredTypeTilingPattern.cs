// Missing from the tree; written from its callers. The values are the PaintType of a tiling
// pattern.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Whether a tiling pattern has its own colours.
	/// </summary>
	public enum PdfColoredTypeTilingPattern
	{
		Colored = 1,
		Uncolored = 2,
	}
}
