// A developer extension of the PDF version (catalog /Extensions entry); missing from the tree,
// written from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Extension level declared by a developer (e.g. /ADBE) on top of a base version.
	/// </summary>
	public class PdfVersionExtension
	{
		private PdfCosDictionary cosDictionary;

		internal PdfVersionExtension(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		/// <summary>
		/// The extension dictionary (/BaseVersion, /ExtensionLevel).
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
		}

		/// <summary>
		/// Key of the extension in /Extensions.
		/// </summary>
		internal PdfCosName ExtensionDeveloperID
		{
			get { return PdfNames.ADBE; }
		}
	}
}
