// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Rich media kind.
	/// </summary>
	public enum PdfRichMediaType
	{
		Unknown,
		ThreeD,
		Flash,
		Sound,
		Video,
	}
}
