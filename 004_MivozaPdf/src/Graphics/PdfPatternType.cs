// Missing from the tree; written from its callers. The values are the PatternType of a pattern
// dictionary.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Kind of pattern.
	/// </summary>
	public enum PdfPatternType
	{
		Tiling = 1,
		Shading = 2,
	}
}
