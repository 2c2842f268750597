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
		/// Applies the rules to the document (a PdfFixedDocument); final is true at the end of
		/// the save. The document is passed untyped so the save context, and with it the COS
		/// layer, does not depend on the document classes.
		/// </summary>
		internal abstract void DisposePane(object document, bool final);

		/// <summary>
		/// Completes the document-level entries the standard asks for.
		/// </summary>
		internal abstract void IncreaseDrive(object document);
	}
}
