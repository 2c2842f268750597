// Missing from the tree; written from its callers.
namespace Mivoza.Pdf
{
	/// <summary>
	/// Page layout a viewer opens the document with (catalog /PageLayout).
	/// </summary>
	public enum PdfPageLayout
	{
		SinglePage,
		OneColumn,
		TwoColumnLeft,
		TwoColumnRight,
		TwoPageLeft,
		TwoPageRight,
	}
}
