// Missing from the tree; written from its callers. The member names are the PDF values of the
// standard structure attribute (they are read and written by name).
namespace Mivoza.Pdf.LogicalStructure
{
	public enum PdfStandardLayoutTextAlign
	{
		Start,
		Center,
		End,
		Justify,
	}
}
