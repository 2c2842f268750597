// Missing from the tree; written from its callers. The member names are the PDF values of the
// standard structure attribute (they are read and written by name).
namespace Mivoza.Pdf.LogicalStructure
{
	public enum PdfStandardLayoutBorderStyle
	{
		None,
		Hidden,
		Dotted,
		Dashed,
		Solid,
		Double,
		Groove,
		Ridge,
		Inset,
		Outset,
	}
}
