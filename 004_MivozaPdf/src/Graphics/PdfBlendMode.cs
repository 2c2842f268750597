// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Blend mode of transparent drawing.
	/// </summary>
	public enum PdfBlendMode
	{
		Normal,
	}
}
