// Base of the measure dictionaries (ISO 32000 12.9). Missing from the tree; written from its
// callers (PdfRectilinearMeasure, PdfViewport and PdfFormXObject).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Describes the mapping between the units of a page area and a real-world unit system.
	/// </summary>
	public abstract class PdfMeasure
	{
		internal PdfCosDictionary cosMeasure;

		protected PdfMeasure()
		{
			cosMeasure = new PdfCosDictionary();
			cosMeasure[PdfNames.Type] = PdfNames.Measure;
		}

		/// <summary>
		/// The measure dictionary.
		/// </summary>
		internal PdfCosDictionary IncreaseDrive
		{
			get { return cosMeasure; }
		}

		/// <summary>
		/// The measure object for a stored measure dictionary, by its Subtype; null for a subtype
		/// the library has no class for.
		/// </summary>
		internal static PdfMeasure SelectReference(PdfCosDictionary measure)
		{
			if (measure.ExtractRegistry("/Subtype", "/RL") == "/RL")
				return new PdfRectilinearMeasure(measure);
			return null;
		}
	}
}
