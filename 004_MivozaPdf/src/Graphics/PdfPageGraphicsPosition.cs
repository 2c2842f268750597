// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Where new graphics go relative to the page content.
	/// </summary>
	public enum PdfPageGraphicsPosition
	{
		UnderExistingPageContent,
		OverExistingPageContent,
	}
}
