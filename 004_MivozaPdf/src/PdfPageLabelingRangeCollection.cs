// The page labelling ranges of a document (catalog /PageLabels number tree); missing from the
// tree, written from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Page labelling ranges (how page numbers are shown).
	/// </summary>
	public class PdfPageLabelingRangeCollection
	{
		private PdfCosDictionary catalog;

		internal PdfPageLabelingRangeCollection(PdfCosDictionary catalog)
		{
			this.catalog = catalog;
		}

		/// <summary>
		/// Number of ranges (pairs of the /PageLabels /Nums array).
		/// </summary>
		public int Count
		{
			get
			{
				PdfCosDictionary labels = catalog[PdfNames.PageLabels] as PdfCosDictionary;
				PdfCosArray nums = labels == null ? null : labels[PdfNames.Nums] as PdfCosArray;
				return nums == null ? 0 : nums.Length / 2;
			}
		}
	}
}
