// Missing from the tree; written from its callers. The values are the /P entries of the DocMDP
// transform parameters.
namespace Mivoza.Pdf.DigitalSignatures
{
	/// <summary>
	/// Changes allowed to a certified document.
	/// </summary>
	public enum PdfDigitalSignatureAllowedChanges
	{
		NoChanges = 1,
		FillForms = 2,
		FillFormsAndAnnotate = 3,
	}
}
