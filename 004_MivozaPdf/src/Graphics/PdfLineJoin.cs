// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Line join style (PDF values).
	/// </summary>
	public enum PdfLineJoin
	{
		Miter = 0,
		Round = 1,
		Bevel = 2,
	}
}
