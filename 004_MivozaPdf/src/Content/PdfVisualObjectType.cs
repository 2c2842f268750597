// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Kind of a visual object found on a page.
	/// </summary>
	public enum PdfVisualObjectType
	{
		Text,
		Image,
		Path,
		Shading,
		FormXObject,
	}
}
