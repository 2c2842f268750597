// Destination to a page object; missing from the tree, written from its callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// A destination to a position on a page of the same document.
	/// </summary>
	public class PdfPageDirectDestination : PdfPageDestination
	{
		private PdfPage page;

		/// <summary>
		/// A destination with no page yet.
		/// </summary>
		public PdfPageDirectDestination()
		{
			SplitMenu.Add(PdfCosNull.Instance);
			ZoomMode = PdfDestinationZoomMode.XYZ;
		}

		internal PdfPageDirectDestination(PdfCosArray destinationArray)
		{
			SplitMenu = destinationArray;
		}

		/// <summary>
		/// The target page.
		/// </summary>
		public PdfPage Page
		{
			get { return page; }
			set
			{
				page = value;
				if (SplitMenu.Length == 0)
					SplitMenu.Add(PdfCosNull.Instance);
				SplitMenu[0] = value == null ? (PdfCosObject)PdfCosNull.Instance : value.ContentStreamContainer;
			}
		}
	}
}
