// Base of the fonts; missing from the tree, written from its callers and subclasses.
using System;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Base class for fonts.
	/// </summary>
	public abstract class PdfFont
	{
		private static int lastFontID;

		/// <summary>
		/// Metrics of the font.
		/// </summary>
		protected PdfFontMetrics fontMetrics;

		/// <summary>
		/// Encoding of text shown with the font.
		/// </summary>
		protected PdfEncoding encoding;

		private string resourceName;

		protected PdfFont()
		{
			resourceName = "/F" + System.Threading.Interlocked.Increment(ref lastFontID).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Font size in points.
		/// </summary>
		public double Size { get; set; }

		/// <summary>True for bold text.</summary>
		public bool Bold { get; set; }

		/// <summary>True for italic text.</summary>
		public bool Italic { get; set; }

		/// <summary>True to underline text.</summary>
		public bool Underline { get; set; }

		/// <summary>True to strike text through.</summary>
		public bool Strikethrough { get; set; }

		/// <summary>Distance of the strike-through line above the baseline; 0 for half the ascent.</summary>
		public double StrikethroughOffset { get; set; }

		/// <summary>Extra space between characters.</summary>
		public double CharacterSpacing { get; set; }

		/// <summary>How glyphs are painted.</summary>
		public PdfTextRenderingMode TextRenderingMode { get; set; }

		/// <summary>
		/// Gets the font metrics.
		/// </summary>
		public PdfFontMetrics Metrics
		{
			get { return fontMetrics; }
		}

		/// <summary>
		/// The font dictionary.
		/// </summary>
		internal PdfCosDictionary RegisterComponent { get; set; }

		/// <summary>
		/// Name of the font in page resources.
		/// </summary>
		internal string PrintDockingPane
		{
			get { return resourceName; }
		}

		/// <summary>
		/// The encoding.
		/// </summary>
		internal PdfEncoding DisconnectMenuItem
		{
			get { return encoding; }
		}

		/// <summary>
		/// Ascent at the current size.
		/// </summary>
		internal abstract double BatchBuildTemplate { get; }

		/// <summary>
		/// Line height at the current size.
		/// </summary>
		internal virtual double EnableToolbox
		{
			get { return Size; }
		}

		/// <summary>
		/// True for a simple (single byte) font.
		/// </summary>
		internal abstract bool QuoteNode { get; }

		/// <summary>
		/// True when text is drawn with kerning.
		/// </summary>
		internal virtual bool UpdateCondition
		{
			get { return false; }
		}

		/// <summary>
		/// Width of a character in 1/1000 of the font size.
		/// </summary>
		internal abstract double ShowBitmap(char character);

		/// <summary>
		/// Text as a string operand of a content stream (literal or hexadecimal).
		/// </summary>
		internal abstract byte[] ExitImage(string text, bool kerning);

		/// <summary>
		/// Width of text at the current size.
		/// </summary>
		internal virtual double RebuildPane(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			double width = 0;
			for (int i = 0; i < text.Length; i++)
				width += ShowBitmap(text[i]);
			return width * Size / 1000 + CharacterSpacing * text.Length;
		}

		/// <summary>
		/// Notes the characters of text as used (for subsetting).
		/// </summary>
		internal virtual void SortComponent(string text)
		{
		}

		/// <summary>
		/// Text as a string operand stretched to width by word spacing (Tw) when align is true.
		/// </summary>
		internal virtual byte[] DisposeEmulator(string text, double width, bool align)
		{
			return ExitImage(text, UpdateCondition);
		}

		/// <summary>
		/// Encodes text with the font's encoding.
		/// </summary>
		public virtual byte[] EncodeString(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			return encoding.SplitProject(ResolvePciture(text));
		}

		/// <summary>
		/// Escapes the characters that end or escape a literal string.
		/// </summary>
		internal string ResolvePciture(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length + 8);
			foreach (char c in text)
			{
				if (c == '(' || c == ')' || c == '\\')
					sb.Append('\\');
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// A font for an existing font dictionary (of a form field or annotation appearance).
		/// </summary>
		internal static PdfFont DisposeConfig(PdfCosDictionary fontDictionary)
		{
			if (fontDictionary == null)
				return null;
			switch (fontDictionary.ExtractRegistry("/Subtype", ""))
			{
				case "/TrueType":
					return new PdfTrueTypeFont(fontDictionary, true);
				case "/Type0":
					return new NetStandard.ActivatorScope(fontDictionary);
				default:
					return new PdfType1Font(fontDictionary);
			}
		}

		/// <summary>
		/// How many characters of text fit in width. A result below zero means the line was cut
		/// inside a word (the count is its absolute value).
		/// </summary>
		internal int GetFittedTextLength(string text, double width, PdfStringLayoutOptions options)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			double used = 0;
			int lastBreak = -1;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\n')
					return i + 1;
				used += ShowBitmap(c) * Size / 1000 + CharacterSpacing;
				if (used > width)
				{
					if (lastBreak >= 0)
						return lastBreak + 1;
					return -Math.Max(1, i);
				}
				if (c == ' ' || c == '\t' || c == '-')
					lastBreak = i;
			}
			return text.Length;
		}
	}
}
