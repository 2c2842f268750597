// Missing from the tree; written from its callers. The member names are the PDF values of the
// standard structure attribute (they are read and written by name).
namespace Mivoza.Pdf.LogicalStructure
{
	public enum PdfStandardListNumbering
	{
		None,
		Disc,
		Circle,
		Square,
		Decimal,
		UpperRoman,
		LowerRoman,
		UpperAlpha,
		LowerAlpha,
	}
}
