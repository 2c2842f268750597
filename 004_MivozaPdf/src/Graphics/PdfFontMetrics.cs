// Font metrics in thousandths of the font size; missing from the tree, written from its callers
// and subclasses.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Metrics of a font, in 1/1000 of the font size.
	/// </summary>
	public class PdfFontMetrics
	{
		internal PdfFontMetrics(string fontName, double ascent, double descent, double leading, double capHeight, double xHeight,
			double stemV, double stemH, double averageWidth, double maximumWidth, double[] boundingBox)
		{
			FontName = fontName;
			Ascent = ascent;
			Descent = descent;
			Leading = leading;
			CapHeight = capHeight;
			XHeight = xHeight;
			StemV = stemV;
			StemH = stemH;
			AverageWidth = averageWidth;
			MaximumWidth = maximumWidth;
			BoundingBox = boundingBox != null && boundingBox.Length >= 4
				? new PdfStandardRectangle(boundingBox[0], boundingBox[1], boundingBox[2], boundingBox[3])
				: new PdfStandardRectangle();
		}

		/// <summary>Font name.</summary>
		public string FontName { get; private set; }

		/// <summary>Height above the baseline.</summary>
		public double Ascent { get; private set; }

		/// <summary>Depth below the baseline (negative).</summary>
		public double Descent { get; private set; }

		/// <summary>Space between lines.</summary>
		public double Leading { get; private set; }

		/// <summary>Height of capital letters.</summary>
		public double CapHeight { get; private set; }

		/// <summary>Height of lower case letters.</summary>
		public double XHeight { get; private set; }

		/// <summary>Vertical stem width.</summary>
		public double StemV { get; private set; }

		/// <summary>Horizontal stem width.</summary>
		public double StemH { get; private set; }

		/// <summary>Average glyph width.</summary>
		public double AverageWidth { get; private set; }

		/// <summary>Maximum glyph width.</summary>
		public double MaximumWidth { get; private set; }

		/// <summary>Box enclosing all glyphs.</summary>
		public PdfStandardRectangle BoundingBox { get; private set; }

		/// <summary>
		/// Width of the glyph with the given code; 0 when unknown.
		/// </summary>
		internal virtual int ExtractPciture(int code)
		{
			return 0;
		}
	}
}
