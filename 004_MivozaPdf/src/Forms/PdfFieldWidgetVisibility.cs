// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Visibility of a form field widget.
	/// </summary>
	public enum PdfFieldWidgetVisibility
	{
		Default,
		Visible,
		Hidden,
		VisibleNonPrintable,
		HiddenPrintable,
	}
}
