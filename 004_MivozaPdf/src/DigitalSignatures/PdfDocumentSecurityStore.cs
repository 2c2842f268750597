// The document security store (/DSS) of signed documents; missing from the tree, written from its
// callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.DigitalSignatures
{
	/// <summary>
	/// Validation data (certificates, revocation data) kept with a signed document.
	/// </summary>
	public class PdfDocumentSecurityStore
	{
		private PdfCosDictionary cosDictionary;

		internal PdfDocumentSecurityStore(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		/// <summary>
		/// The /DSS dictionary.
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
		}
	}
}
