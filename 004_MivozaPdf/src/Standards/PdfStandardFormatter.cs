// Base of the formatters that make a document meet a standard while it is saved. Missing from
// the tree; written from its callers (PdfFixedDocument.BeginSave/EndSave, PdfPage.Save).
namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// Applies a standard's rules to a document while it is saved.
	/// </summary>
	public abstract class PdfStandardFormatter
	{
		/// <summary>
		/// Applies the rules to the document; final is true at the end of the save.
		/// </summary>
		internal abstract void DisposePane(PdfDocument document, bool final);

		/// <summary>
		/// Completes the document-level entries the standard asks for.
		/// </summary>
		internal abstract void IncreaseDrive(PdfDocument document);
	}
}
