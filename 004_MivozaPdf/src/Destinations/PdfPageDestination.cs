// Base of the destinations that point at a page position; missing from the tree, written from
// its callers and subclasses. The array is [page /Mode args...].
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// A destination to a position on a page.
	/// </summary>
	public abstract class PdfPageDestination : PdfDestination
	{
		private double? Get(int index)
		{
			PdfCosNumber number = SplitMenu.Length > index ? SplitMenu[index] as PdfCosNumber : null;
			return number == null ? (double?)null : number.Value;
		}

		private void Set(int index, double? value)
		{
			if (SplitMenu.Length == 0)
				SplitMenu.Add(PdfCosNull.Instance);
			if (SplitMenu.Length < 2)
				SplitMenu.Add(PdfNames.GetMatchingName("/XYZ"));
			while (SplitMenu.Length <= index)
				SplitMenu.Add(PdfCosNull.Instance);
			SplitMenu[index] = value.HasValue ? (PdfCosObject)new PdfCosNumber(value.Value) : PdfCosNull.Instance;
		}

		/// <summary>
		/// How the page is fitted in the window.
		/// </summary>
		public PdfDestinationZoomMode ZoomMode
		{
			get
			{
				PdfCosName mode = SplitMenu.Length > 1 ? SplitMenu[1] as PdfCosName : null;
				PdfDestinationZoomMode result;
				if (mode != null && System.Enum.TryParse(mode.Value.Substring(1), out result))
					return result;
				return PdfDestinationZoomMode.XYZ;
			}
			set
			{
				if (SplitMenu.Length == 0)
					SplitMenu.Add(PdfCosNull.Instance);
				if (SplitMenu.Length < 2)
					SplitMenu.Add(PdfCosNull.Instance);
				SplitMenu[1] = PdfNames.GetMatchingName("/" + value.ToString());
			}
		}

		/// <summary>
		/// Left edge shown (XYZ); null keeps the current one.
		/// </summary>
		public double? Left
		{
			get { return Get(2); }
			set { Set(2, value); }
		}

		/// <summary>
		/// Top edge shown (XYZ); null keeps the current one.
		/// </summary>
		public double? Top
		{
			get { return Get(3); }
			set { Set(3, value); }
		}

		/// <summary>
		/// Zoom factor (XYZ); 0 or null keeps the current one.
		/// </summary>
		public double? Zoom
		{
			get { return Get(4); }
			set { Set(4, value); }
		}
	}
}
