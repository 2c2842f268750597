namespace Mivoza.Pdf.Content
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A list of images extracted from a page using <see cref="PdfVisualImageExtractor"/>.
	/// </summary>
	public class PdfVisualImageCollection : ReadOnlyCollection<PdfVisualImage>
	{
		/// <summary>
		/// The list passed in is wrapped, not copied, so later changes to it show through this
		/// collection.
		/// </summary>
		internal PdfVisualImageCollection(IList<PdfVisualImage> list) : base(list)
		{
		}
	}
}
