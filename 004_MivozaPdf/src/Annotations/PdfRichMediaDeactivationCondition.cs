// Missing from the tree; written from its callers (PdfRichMediaAnnotation, PdfRichMediaDeactivation).
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// When rich media stops playing (/Condition of the deactivation dictionary: /XD, /PC, /PI).
	/// </summary>
	public enum PdfRichMediaDeactivationCondition
	{
		ExplicitDeactivation,
		PageClose,
		PageInvisible,
	}
}
