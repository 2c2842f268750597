// Applies a transform to a page; missing from the tree, written from its caller
// (PdfContentExtractor.ExtractContentStreamOperators).
namespace Mivoza.Pdf.Transforms
{
	/// <summary>
	/// Applies content transforms to a page.
	/// </summary>
	public class PdfPageTransformer
	{
		private PdfPage page;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageTransformer"/> class.
		/// </summary>
		/// <param name="page">The page to transform.</param>
		public PdfPageTransformer (PdfPage page)
		{
			this.page = page;
		}

		/// <summary>
		/// Applies the transform to the page content.
		/// </summary>
		public void ApplyTransform (PdfPageTransform transform)
		{
			transform.context = this.page;
			transform.RemoveAddin ();
		}
	}
}
