// Base of the destinations (where a link or outline item goes); missing from the tree, written
// from its callers and subclasses.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Base class for destinations.
	/// </summary>
	public abstract class PdfDestination
	{
		/// <summary>
		/// The destination kind.
		/// </summary>
		protected PdfDestinationType type;

		private PdfCosArray destinationArray = new PdfCosArray();

		/// <summary>
		/// Gets the destination kind.
		/// </summary>
		public PdfDestinationType Type
		{
			get { return type; }
		}

		/// <summary>
		/// The destination array: [page /XYZ left top zoom] and the like.
		/// </summary>
		internal PdfCosArray SplitMenu
		{
			get { return destinationArray; }
			set { destinationArray = value; }
		}

		/// <summary>
		/// The destination array.
		/// </summary>
		internal PdfCosArray DestinationArray
		{
			get { return destinationArray; }
		}
	}
}
