// Missing from the tree; written from its callers.
namespace Mivoza.Pdf
{
	/// <summary>
	/// Tab order of the annotations of a page.
	/// </summary>
	public enum PdfPageTabOrder
	{
		Row,
		Column,
		Structure,
		Annotations,
		Widgets,
	}
}
