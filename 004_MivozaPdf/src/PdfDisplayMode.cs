// Missing from the tree; written from its callers.
namespace Mivoza.Pdf
{
	/// <summary>
	/// What a viewer shows with the document (catalog /PageMode).
	/// </summary>
	public enum PdfDisplayMode
	{
		UseNone,
		UseOutlines,
		UseThumbs,
		FullScreen,
		UseOC,
		UseAttachments,
	}
}
