// Missing from the tree; written from its callers (PdfRichMediaAnnotation, PdfRichMediaActivation).
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// When rich media begins playing (/Condition of the activation dictionary: /XA, /PO, /PV).
	/// </summary>
	public enum PdfRichMediaActivationCondition
	{
		ExplicitActivation,
		PageOpen,
		PageVisible,
	}
}
