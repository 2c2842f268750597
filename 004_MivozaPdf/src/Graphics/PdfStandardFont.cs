// One of the 14 standard PDF fonts (not embedded). Missing from the tree; written from its
// callers. The font metrics are the Adobe AFM data, read through the PdfPig package.
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NetStandard;
using UglyToad.PdfPig.Fonts.AdobeFontMetrics;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A standard (base 14) font.
	/// </summary>
	public class PdfStandardFont : PdfFont
	{
		private PdfStandardFontFace fontFace;
		private AdobeFontMetrics metrics;

		/// <summary>
		/// The face at the given size.
		/// </summary>
		public PdfStandardFont(PdfStandardFontFace fontFace, double size)
		{
			this.fontFace = fontFace;
			Size = size;
			string baseFont;
			Standard14Font font;
			switch (fontFace)
			{
				case PdfStandardFontFace.HelveticaBold: baseFont = "Helvetica-Bold"; font = Standard14Font.HelveticaBold; break;
				case PdfStandardFontFace.HelveticaItalic: baseFont = "Helvetica-Oblique"; font = Standard14Font.HelveticaOblique; break;
				case PdfStandardFontFace.HelveticaBoldItalic: baseFont = "Helvetica-BoldOblique"; font = Standard14Font.HelveticaBoldOblique; break;
				case PdfStandardFontFace.Courier: baseFont = "Courier"; font = Standard14Font.Courier; break;
				case PdfStandardFontFace.TimesRoman: baseFont = "Times-Roman"; font = Standard14Font.TimesRoman; break;
				case PdfStandardFontFace.ZapfDingbats: baseFont = "ZapfDingbats"; font = Standard14Font.ZapfDingbats; break;
				default: baseFont = "Helvetica"; font = Standard14Font.Helvetica; break;
			}
			metrics = Standard14.GetAdobeFontMetrics(font);
			PdfCosDictionaryContainer dictionary = new PdfCosDictionaryContainer();
			dictionary[PdfNames.Type] = PdfNames.Font;
			dictionary[PdfNames.Subtype] = PdfNames.Type1;
			dictionary[PdfNames.BaseFont] = new PdfCosName("/" + baseFont);
			if (fontFace != PdfStandardFontFace.ZapfDingbats)
				dictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
			RegisterComponent = dictionary;
			encoding = StoreSettings.SaveStore;
			fontMetrics = new PdfFontMetrics(baseFont, metrics.Ascender, metrics.Descender, 0, metrics.CapHeight, metrics.XHeight,
				metrics.VerticalStemWidth, metrics.HorizontalStemWidth, 0, 0,
				new double[] { metrics.BoundingBox.Left, metrics.BoundingBox.Bottom, metrics.BoundingBox.Right, metrics.BoundingBox.Top });
		}

		/// <summary>
		/// The face.
		/// </summary>
		public PdfStandardFontFace FontFace
		{
			get { return fontFace; }
		}

		internal override double BatchBuildTemplate
		{
			get
			{
				double ascent = metrics.Ascender > 0 ? metrics.Ascender : metrics.CapHeight > 0 ? metrics.CapHeight : 750;
				return Size * ascent / 1000;
			}
		}

		internal override bool QuoteNode
		{
			get { return true; }
		}

		internal override double ShowBitmap(char character)
		{
			string name;
			if (fontFace == PdfStandardFontFace.ZapfDingbats)
			{
				foreach (KeyValuePair<string, AdobeFontMetricsIndividualCharacterMetric> item in metrics.CharacterMetrics)
					if (item.Value.CharacterCode == StoreSettings.SaveStore.SelectReference(character))
						return item.Value.Width.X;
				return 0;
			}
			int code = StoreSettings.SaveStore.SelectReference(character);
			char mapped = code < 0 ? character : StoreSettings.SaveStore.SplitPackage(code)[0];
			name = mapped == ' ' ? "space" : PdfAdobeGlyphList.LookupGlyphName(mapped);
			AdobeFontMetricsIndividualCharacterMetric metric;
			if (name != null && metrics.CharacterMetrics.TryGetValue(name, out metric))
				return metric.Width.X;
			return 0;
		}

		internal override byte[] ExitImage(string text, bool kerning)
		{
			return StoreSettings.SaveStore.SplitProject("(" + ResolvePciture(text) + ")");
		}
	}
}
