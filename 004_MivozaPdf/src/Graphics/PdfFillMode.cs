// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Path fill rule.
	/// </summary>
	public enum PdfFillMode
	{
		Alternate = 0,
		EvenOdd = 0,
		Winding = 1,
		NonZero = 1,
		NonZeroWinding = 1,
		Nonzero = 1,
	}
}
