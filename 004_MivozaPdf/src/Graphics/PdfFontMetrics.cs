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

		/// <summary>
		/// Reads the metrics of a font dictionary: the glyph widths (/Widths, or /W of a composite
		/// font's descendant, or the standard-14 AFM data by the encoding's glyph names) and the
		/// descriptor's values.
		/// </summary>
		internal static PdfFontMetrics SaveStore(Mivoza.Pdf.Core.Cos.PdfCosDictionary font, Mivoza.Pdf.Core.Encodings.PdfEncoding encoding)
		{
			Mivoza.Pdf.Core.Cos.PdfCosDictionary widthsFont = font;
			if (font.ExtractRegistry("/Subtype", "") == "/Type0" && font["/DescendantFonts"] is Mivoza.Pdf.Core.Cos.PdfCosArray descendants && descendants.Length > 0)
				widthsFont = descendants[0] as Mivoza.Pdf.Core.Cos.PdfCosDictionary ?? font;
			Mivoza.Pdf.Core.Cos.PdfCosDictionary descriptor = widthsFont["/FontDescriptor"] as Mivoza.Pdf.Core.Cos.PdfCosDictionary ?? new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			string name = font.ExtractRegistry("/BaseFont", "").TrimStart('/');
			UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetrics afm = null;
			if (font["/Widths"] == null && widthsFont == font)
				afm = UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14.GetAdobeFontMetrics(name);
			Mivoza.Pdf.Core.Cos.PdfCosArray box = descriptor["/FontBBox"] as Mivoza.Pdf.Core.Cos.PdfCosArray;
			double[] bbox = box != null ? box.ExtractXmlFile() : afm != null
				? new double[] { afm.BoundingBox.Left, afm.BoundingBox.Bottom, afm.BoundingBox.Right, afm.BoundingBox.Top } : null;
			double ascent = Number(descriptor, "/Ascent", afm != null ? afm.Ascender : 0);
			double descent = Number(descriptor, "/Descent", afm != null ? afm.Descender : 0);
			double capHeight = Number(descriptor, "/CapHeight", afm != null ? afm.CapHeight : 0);
			double xHeight = Number(descriptor, "/XHeight", afm != null ? afm.XHeight : 0);
			double stemV = Number(descriptor, "/StemV", afm != null ? afm.VerticalStemWidth : 0);
			double stemH = Number(descriptor, "/StemH", afm != null ? afm.HorizontalStemWidth : 0);
			double leading = Number(descriptor, "/Leading", 0);
			double average = Number(descriptor, "/AvgWidth", 0);
			double maximum = Number(descriptor, "/MaxWidth", 0);
			if (widthsFont != font)
			{
				Mivoza.Pdf.NetStandard.ToolboxQueue composite = new Mivoza.Pdf.NetStandard.ToolboxQueue(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, average, maximum, bbox);
				composite.IncreaseFile = Number(widthsFont, "/DW", 1000);
				Mivoza.Pdf.Core.Cos.PdfCosArray w = widthsFont["/W"] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				// /W holds "c [w1 w2 ...]" runs and "cFirst cLast w" ranges.
				for (int i = 0; w != null && i + 1 < w.Length; )
				{
					int first = (int)Number(w[i]);
					if (w[i + 1] is Mivoza.Pdf.Core.Cos.PdfCosArray run)
					{
						for (int j = 0; j < run.Length; j++)
							composite.ReplaceConfig[first + j] = Number(run[j]);
						i += 2;
					}
					else if (i + 2 < w.Length)
					{
						for (int c = first; c <= (int)Number(w[i + 1]); c++)
							composite.ReplaceConfig[c] = Number(w[i + 2]);
						i += 3;
					}
					else
						break;
				}
				return composite;
			}
			Mivoza.Pdf.NetStandard.FileContext simple = new Mivoza.Pdf.NetStandard.FileContext(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, average, maximum, bbox);
			if (font["/Widths"] is Mivoza.Pdf.Core.Cos.PdfCosArray widths)
			{
				int firstChar = font.AttachControl("/FirstChar", 0);
				for (int i = 0; i < widths.Length && firstChar + i < 256; i++)
					if (firstChar + i >= 0)
						simple.ReplaceConfig[firstChar + i] = (int)Number(widths[i]);
			}
			else if (afm != null)
			{
				for (int code = 0; code < 256; code++)
				{
					foreach (var metric in afm.CharacterMetrics)
					{
						if (encoding == null && metric.Value.CharacterCode == code)
							simple.ReplaceConfig[code] = (int)metric.Value.Width.X;
					}
					if (encoding != null)
					{
						char[] text = encoding.SplitPackage(code);
						string glyph = text != null && text.Length > 0 ? (text[0] == ' ' ? "space" : Mivoza.Pdf.Core.Encodings.PdfAdobeGlyphList.LookupGlyphName(text[0])) : null;
						UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetricsIndividualCharacterMetric m;
						if (glyph != null && afm.CharacterMetrics.TryGetValue(glyph, out m))
							simple.ReplaceConfig[code] = (int)m.Width.X;
					}
				}
			}
			return simple;
		}

		private static double Number(Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary, string key, double defaultValue)
		{
			Mivoza.Pdf.Core.Cos.PdfCosNumber number = dictionary[key] as Mivoza.Pdf.Core.Cos.PdfCosNumber;
			return number != null ? number.Value : defaultValue;
		}

		private static double Number(Mivoza.Pdf.Core.Cos.PdfCosObject value)
		{
			Mivoza.Pdf.Core.Cos.PdfCosNumber number = value as Mivoza.Pdf.Core.Cos.PdfCosNumber;
			return number != null ? number.Value : 0;
		}
	}
}
