// The document's output intents (catalog /OutputIntents); missing from the tree, written from
// its callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Output intents of the document (intended output devices or colour profiles).
	/// </summary>
	public class PdfOutputIntentCollection
	{
		private PdfCosArray cosArray;

		/// <summary>
		/// No output intents.
		/// </summary>
		public PdfOutputIntentCollection()
		{
			cosArray = new PdfCosArray();
		}

		internal PdfOutputIntentCollection(PdfCosArray cosArray)
		{
			this.cosArray = cosArray;
		}

		/// <summary>
		/// The /OutputIntents array.
		/// </summary>
		internal PdfCosArray CosArrayContainer
		{
			get { return cosArray; }
		}
	}
}
