// The viewer preferences of a document (catalog /ViewerPreferences); missing from the tree,
// written from its callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// How a viewer presents the document.
	/// </summary>
	public class PdfViewerPreferences
	{
		private PdfCosDictionary cosDictionary;

		/// <summary>
		/// Default preferences.
		/// </summary>
		public PdfViewerPreferences()
		{
			cosDictionary = new PdfCosDictionary();
		}

		internal PdfViewerPreferences(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		/// <summary>
		/// The /ViewerPreferences dictionary.
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
		}
	}
}
