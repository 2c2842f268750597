// Base of the geospatial coordinate systems; missing from the tree, written from its subclass
// (PdfProjectedCoordinateSystem, which sets the Type of the dictionary this base holds).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Base class of the coordinate systems of a geospatial measure.
	/// </summary>
	public abstract class PdfCoordinateSystem
	{
		/// <summary>
		/// The coordinate system dictionary.
		/// </summary>
		internal PdfCosDictionary cosCoodinateSystem = new PdfCosDictionary ();

		/// <summary>
		/// Gets the dictionary that describes the coordinate system.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get { return cosCoodinateSystem; }
		}
	}
}
