// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Where a push button places its icon relative to its caption.
	/// </summary>
	public enum PdfPushButtonIconLayout
	{
		NoIcon,
		IconOnly,
		IconTop,
		IconBottom,
		IconLeft,
		IconRight,
		IconOverlay,
	}
}
