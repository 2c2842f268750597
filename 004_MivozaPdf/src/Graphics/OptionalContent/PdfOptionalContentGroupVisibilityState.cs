// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// When an optional content group is visible.
	/// </summary>
	public enum PdfOptionalContentGroupVisibilityState
	{
		VisibleWhenOn,
		AlwaysVisible,
		NeverVisible,
	}
}
