// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Line cap style (PDF values).
	/// </summary>
	public enum PdfLineCap
	{
		Butt = 0,
		Flat = 0,
		Round = 1,
		Square = 2,
	}
}
