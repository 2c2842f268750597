// Missing from the tree; written from its callers. Path comes first: PdfPathVisualObject's
// constructor sets no type, so a path object carries the default value.
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Kind of a visual object found on a page.
	/// </summary>
	public enum PdfVisualObjectType
	{
		Path,
		Text,
		Image,
		Shading,
		FormXObject,
	}
}
