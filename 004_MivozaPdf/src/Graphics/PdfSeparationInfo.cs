// The separation (colour plate) a page's content was made for: the type of
// PdfPageContent.SeparationInfo. Missing from the tree; no caller reads a member of it, so it
// declares none.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Separation information of a page content.
	/// </summary>
	public class PdfSeparationInfo
	{
	}
}
