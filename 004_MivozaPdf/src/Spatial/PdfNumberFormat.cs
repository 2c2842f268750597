// A number format dictionary (ISO 32000 12.9, table 262): unit label and conversion factor.
// Missing from the tree; written for PdfNumberFormatCollection, which PdfRectilinearMeasure uses.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// One step of a measurement unit chain: the unit label and the factor from the previous unit.
	/// </summary>
	public class PdfNumberFormat
	{
		internal PdfCosDictionary handler;

		/// <summary>
		/// Initializes a new number format with the given unit label and conversion factor.
		/// </summary>
		public PdfNumberFormat(string unitLabel, double conversionFactor)
		{
			handler = new PdfCosDictionary();
			handler[PdfNames.Type] = PdfNames.GetMatchingName("/NumberFormat");
			handler[PdfNames.U] = new PdfCosString(unitLabel);
			handler[PdfNames.C] = new PdfCosNumber(conversionFactor);
		}

		internal PdfNumberFormat(PdfCosDictionary handler)
		{
			this.handler = handler;
		}

		/// <summary>
		/// Gets the unit label.
		/// </summary>
		public string UnitLabel
		{
			get { return handler.ExtractRegistry("/U", null); }
		}
	}
}
