// An extended graphics state (ExtGState resource): transparency of strokes and fills. Missing
// from the tree; written from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Extended graphics state.
	/// </summary>
	public class PdfExtendedGraphicState
	{
		private PdfCosDictionary cosDictionary;

		/// <summary>
		/// A state that changes nothing.
		/// </summary>
		public PdfExtendedGraphicState()
		{
			cosDictionary = new PdfCosDictionary();
			cosDictionary[PdfNames.Type] = PdfNames.ExtGState;
		}

		/// <summary>
		/// The ExtGState dictionary.
		/// </summary>
		internal PdfCosDictionary CheckActivator
		{
			get { return cosDictionary; }
		}

		/// <summary>Opacity of strokes, 0 to 1 (/CA).</summary>
		public double StrokeAlpha
		{
			get { return cosDictionary.GetKeyValueAsNumber(PdfNames.GetMatchingName("/CA"), 1); }
			set { cosDictionary[PdfNames.GetMatchingName("/CA")] = new PdfCosNumber(value); }
		}

		/// <summary>Opacity of fills, 0 to 1 (/ca).</summary>
		public double FillAlpha
		{
			get { return cosDictionary.GetKeyValueAsNumber(PdfNames.ca, 1); }
			set { cosDictionary[PdfNames.ca] = new PdfCosNumber(value); }
		}
	}
}
