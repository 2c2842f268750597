/*
 * Turns Type 1 font files into PDF font resources and measures text set in them. AfmParser reads
 * text AFM metrics and PfmParser reads binary PFM metrics; each fills a Type1FontInfo that holds
 * defaults for anything the file omits. PdfType1Font builds the Font and FontDescriptor
 * dictionaries and a 256-entry width table from that info, optionally embedding the program that
 * PfbReader pulls from a PFB stream. It can also wrap a font dictionary already in a document.
 * Either way, LoadFontMetrics then reads the descriptor back into fontMetrics, so the dictionary
 * must be assigned to RegisterComponent first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Collects Type 1 metrics from a parser; the constructor's defaults are what an AFM file gets
	/// for every key it does not supply.
	/// </summary>
	internal class Type1FontInfo
	{
		private string fontName;
		private string fullName;
		private string familyName;
		private string weight;
		private double italicAngle;
		private bool isFixedPitch;
		private string characterSet;
		private double[] fontBBox;
		private double underlinePosition;
		private double underlineThickness;
		private string encodingScheme;
		private double capHeight;
		private double xHeight;
		private double ascender;
		private double descender;
		private double stdHW;
		private double stdVW;
		/// <summary>
		/// Maps a character code to its advance width; AFM input can also store a -1 key for
		/// unencoded glyphs.
		/// </summary>
		private Dictionary<int, double> charWidths;
		private double defaultWidth;
		private double maxWidth;
		private int firstChar;
		private int lastChar;

		internal Type1FontInfo()
		{
			fontName = "";
			fullName = "";
			familyName = "";
			weight = "";
			italicAngle = 0d;
			isFixedPitch = false;
			characterSet = "";
			// Defaults are a generic box and line metrics; DefaultWidth, MaxWidth, FirstChar and
			// LastChar are not set here and stay zero until a parser assigns them.
			fontBBox = new double[] { -50d, -200d, 1000d, 900d };
			underlinePosition = -100d;
			underlineThickness = 50d;
			encodingScheme = "FontSpecific";
			capHeight = 700d;
			xHeight = 480d;
			ascender = 800d;
			descender = -200d;
			stdHW = 0d;
			stdVW = 80d;
			charWidths = new Dictionary<int, double>();
		}

		internal string FontName { get => fontName; set => fontName = value; }
		internal string FullName { get => fullName; set => fullName = value; }
		internal string FamilyName { get => familyName; set => familyName = value; }
		internal string Weight { get => weight; set => weight = value; }
		internal double ItalicAngle { get => italicAngle; set => italicAngle = value; }
		internal bool IsFixedPitch { get => isFixedPitch; set => isFixedPitch = value; }
		internal string CharacterSet { get => characterSet; set => characterSet = value; }
		internal double[] FontBBox { get => fontBBox; set => fontBBox = value; }
		internal double UnderlinePosition { get => underlinePosition; set => underlinePosition = value; }
		internal double UnderlineThickness { get => underlineThickness; set => underlineThickness = value; }
		internal string EncodingScheme { get => encodingScheme; set => encodingScheme = value; }
		internal double CapHeight { get => capHeight; set => capHeight = value; }
		internal double XHeight { get => xHeight; set => xHeight = value; }
		internal double Ascender { get => ascender; set => ascender = value; }
		internal double Descender { get => descender; set => descender = value; }
		internal double StdHW { get => stdHW; set => stdHW = value; }
		internal double StdVW { get => stdVW; set => stdVW = value; }
		internal Dictionary<int, double> CharWidths => charWidths;
		/// <summary>
		/// Builds the PDF font descriptor flags from the metrics, one bit per test; for example
		/// fixed pitch, StandardEncoding, ItalicAngle -12 and Weight "Bold" give 1 + 32 + 64 +
		/// 262144 = 262241.
		/// </summary>
		internal int Flags
		{
			get
			{
				int flags = 0;

				if (IsFixedPitch)
				{
					flags |= 1;
				}

				// Only these two scheme names count as nonsymbolic (bit 1 << 5); any other value,
				// including the default FontSpecific, sets the symbolic bit 1 << 2 instead.
				if (EncodingScheme == "AdobeStandardEncoding" || EncodingScheme == "StandardEncoding")
				{
					flags |= (1 << 5);
				}
				else
				{
					flags |= (1 << 2);
				}

				// Only a negative angle sets the italic bit, so a positive slant leaves it clear.
				if (ItalicAngle < 0)
				{
					flags |= (1 << 6);
				}
				// The small-cap bit comes from the name alone: "Caps" anywhere in it or a trailing
				// "SC", both case-sensitive.
				if (FontName.IndexOf("Caps", StringComparison.Ordinal) >= 0 || FontName.EndsWith("SC", StringComparison.Ordinal))
				{
					flags |= (1 << 17);
				}

				// An exact, case-sensitive match is needed, so "Semibold" or "bold" do not set the
				// force-bold bit.
				if (Weight == "Bold")
				{
					flags |= (1 << 18);
				}

				return flags;
			}
		}
		internal double DefaultWidth { get => defaultWidth; set => defaultWidth = value; }
		internal double MaxWidth { get => maxWidth; set => maxWidth = value; }
		internal int FirstChar { get => firstChar; set => firstChar = value; }
		internal int LastChar { get => lastChar; set => lastChar = value; }
	}
}



namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the Type1 font resource in PDF document.
	/// </summary>
	public class PdfType1Font : PdfFont
	{
		/// <summary>
		/// Holds widths for codes 0 to 255, indexed by the first encoded byte in ShowBitmap.
		/// </summary>
		private double[] charWidths;

		/// <summary>
		/// Order matters: the metrics are parsed, CreateFontDictionary fills charWidths and returns
		/// the dictionary, and only after RegisterComponent holds it can LoadFontMetrics read the
		/// descriptor.
		/// </summary>
		internal PdfType1Font(Stream metricsStream, bool isAfm, Stream fontStream, double size, bool embed)
		{
			Size = size;
			Type1FontInfo fontInfo = isAfm ? AfmParser.Parse(metricsStream) : (new PfmParser("")).Parse(metricsStream);
			// The font program stream is passed only when embedding is asked for; otherwise the
			// descriptor gets no FontFile entry.
			RegisterComponent = CreateFontDictionary(fontInfo, embed ? fontStream : null);
			encoding = StoreSettings.SaveStore;
			LoadFontMetrics();
		}
		/// <summary>
		/// Wraps a font dictionary that already exists, so the widths and encoding come from its
		/// entries instead of from a metrics file.
		/// </summary>
		internal PdfType1Font(PdfCosDictionary fontDictionary)
		{
			RegisterComponent = fontDictionary;
			if (fontDictionary[PdfNames.Widths] is PdfCosArray widthsArray)
			{
				// Widths[0] belongs to FirstChar, so each code looks up its width at code -
				// FirstChar; for FirstChar 32 and 95 widths, codes 32 to 126 are filled and all
				// other codes stay zero.
				double[] widths = widthsArray.ExtractXmlFile();
				int firstChar = fontDictionary.AttachControl("/FirstChar", 0);
				int lastChar = fontDictionary.AttachControl("/LastChar", 255);
				charWidths = new double[256];
				// The loop start is clamped at zero and the end at 255 and at the length of
				// Widths, whichever comes first, so out-of-range FirstChar or LastChar values
				// cannot index outside either array.
				for (int code = Math.Max(firstChar, 0); code <= lastChar && code < charWidths.Length; code++)
				{
					// Computed as long so the subtraction cannot overflow for extreme FirstChar
					// values.
					long index = (long)code - firstChar;
					if (index >= widths.Length)
					{
						break;
					}
					charWidths[code] = widths[index];
				}
			}
			// The encoding is taken from the dictionary's own Encoding entry, unlike the metrics
			// constructor, which always uses StoreSettings.SaveStore.
			encoding = PdfEncoding.QuoteNode(fontDictionary[PdfNames.Encoding]);
			LoadFontMetrics();
		}

		/// <summary>
		/// Creates the Type1 font from the AFM format.
		/// </summary>
		/// <param name="metricsStream">The AFM font metrics stream.</param>
		/// <param name="fontStream">The Type1 font program stream (*.pfb).</param>
		/// <param name="size">The font size.</param>
		/// <param name="embed">Sets whether to embed font into the document.</param>
		public static PdfType1Font CreateWithAfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
		{
			return new PdfType1Font(metricsStream, true, fontStream, size, embed);
		}

		/// <summary>
		/// Creates the Type1 font from the PFM format.
		/// </summary>
		/// <param name="metricsStream">The PFM font metrics stream.</param>
		/// <param name="fontStream">The Type1 font program stream (*.pfb).</param>
		/// <param name="size">The font size.</param>
		/// <param name="embed">Sets whether to embed font into the document.</param>
		public static PdfType1Font CreateWithPfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
		{
			return new PdfType1Font(metricsStream, false, fontStream, size, embed);
		}

		/// <summary>
		/// Builds the Font dictionary with a nested FontDescriptor; the width table written here is
		/// also kept in charWidths for ShowBitmap.
		/// </summary>
		private PdfCosDictionaryContainer CreateFontDictionary(Type1FontInfo fontInfo, Stream fontStream)
		{
			charWidths = new double[256];
			// Codes the metrics do not list get DefaultWidth, which the parsers set to the space
			// width, or zero when code 32 is absent.
			for (int code = 0; code < 256; code++)
			{
				if (fontInfo.CharWidths.ContainsKey(code))
				{
					charWidths[code] = fontInfo.CharWidths[code];
				}
				else
				{
					charWidths[code] = fontInfo.DefaultWidth;
				}
			}
			PdfCosDictionaryContainer descriptor = new PdfCosDictionaryContainer();

			descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
			// The same name string is prefixed with "/" and used for FontName here and for
			// BaseFont and Name below, keeping the three entries equal.
			descriptor[PdfNames.FontName] = new PdfCosName("/" + OutlineResolver.SearchBuilder(fontInfo.FontName));
			descriptor[PdfNames.CapHeight] = new PdfCosNumber(fontInfo.CapHeight);
			descriptor[PdfNames.Ascent] = new PdfCosNumber(fontInfo.Ascender);
			descriptor[PdfNames.Descent] = new PdfCosNumber(fontInfo.Descender);
			descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(fontInfo.ItalicAngle);
			descriptor[PdfNames.StemV] = new PdfCosNumber(fontInfo.StdVW);
			descriptor[PdfNames.FontBBox] = new PdfCosArray(fontInfo.FontBBox);
			descriptor[PdfNames.Flags] = new PdfCosNumber(fontInfo.Flags);

			if (fontStream != null)
			{
				int[] sectionLengths;
				// sectionLengths comes back with the three PFB section lengths, which become
				// Length1 to Length3 of the embedded stream.
				PdfBlockStream fontProgram = PfbReader.Read(fontStream, out sectionLengths);

				PdfCosStream fontFile = new PdfCosStream();
				fontFile.InternalStream = FileTree.ShowControl(fontProgram);
				// The PfbReader output is disposed once FileTree.ShowControl has produced the
				// stream's content.
				fontProgram.Dispose();
				fontProgram = null;
				fontFile[PdfNames.Filter] = PdfNames.FlateDecode;
				fontFile[PdfNames.Length1] = new PdfCosNumber(sectionLengths[0]);
				fontFile[PdfNames.Length2] = new PdfCosNumber(sectionLengths[1]);
				fontFile[PdfNames.Length3] = new PdfCosNumber(sectionLengths[2]);
				descriptor[PdfNames.FontFile] = fontFile;
			}

			PdfCosDictionaryContainer fontDictionary = new PdfCosDictionaryContainer();

			fontDictionary[PdfNames.Type] = PdfNames.Font;
			fontDictionary[PdfNames.Subtype] = PdfNames.Type1;
			fontDictionary[PdfNames.BaseFont] = new PdfCosName("/" + OutlineResolver.SearchBuilder(fontInfo.FontName));
			fontDictionary[PdfNames.Name] = new PdfCosName("/" + OutlineResolver.SearchBuilder(fontInfo.FontName));
			// Encoding is fixed to WinAnsiEncoding with FirstChar 0 and LastChar 255, matching the
			// 256 widths written below.
			fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
			fontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
			fontDictionary[PdfNames.LastChar] = new PdfCosNumber(255);

			PdfCosArray widthsArray = new PdfCosArray(charWidths);

			fontDictionary[PdfNames.Widths] = widthsArray;
			fontDictionary[PdfNames.FontDescriptor] = descriptor;

			return fontDictionary;
		}

		/// <summary>
		/// Rebuilds fontMetrics from the FontDescriptor of RegisterComponent; if no descriptor is
		/// present, fontMetrics is left unchanged.
		/// </summary>
		private void LoadFontMetrics()
		{
			if (RegisterComponent[PdfNames.FontDescriptor] is PdfCosDictionary fontDescriptor)
			{
				// Substring(1) drops the first character, the leading slash of the name, before
				// OutlineResolver.SplitMenu is applied.
				string fontName = OutlineResolver.SplitMenu(fontDescriptor.ExtractRegistry("/FontName", "/").Substring(1));
				PdfCosArray bbox = fontDescriptor[PdfNames.FontBBox] as PdfCosArray;
				if (bbox == null)
				{
					// A missing FontBBox becomes an all-zero box, so PdfFontMetrics always
					// receives four values.
					bbox = new PdfCosArray(new double[] { 0d, 0d, 0d, 0d });
				}
				double ascent = fontDescriptor.OpenMemory("/Ascent", 0);
				double descent = fontDescriptor.OpenMemory("/Descent", 0);
				double leading = fontDescriptor.OpenMemory("/Leading", 0);
				double capHeight = fontDescriptor.OpenMemory("/CapHeight", 0);
				double xHeight = fontDescriptor.OpenMemory("/XHeight", 0);
				double stemV = fontDescriptor.OpenMemory("/StemV", 0);
				double stemH = fontDescriptor.OpenMemory("/StemH", 0);
				double avgWidth = fontDescriptor.OpenMemory("/AvgWidth", 0);
				double maxWidth = fontDescriptor.OpenMemory("/MaxWidth", 0);
				fontMetrics = new PdfFontMetrics(
					fontName,
					ascent,
					descent,
					leading,
					capHeight,
					xHeight,
					stemV,
					stemH,
					avgWidth,
					maxWidth,
					bbox.ExtractXmlFile());
			}
		}

		/// <summary>
		/// Scales the cap height, in thousandths of the font size, to the current Size; with Size
		/// 12 and CapHeight 700 it returns 12 * 700 / 1000 = 8.4.
		/// </summary>
		internal override double BatchBuildTemplate
		{
			get
			{
				double capHeight = 750;

				if (RegisterComponent[PdfNames.FontDescriptor] is PdfCosDictionary fontDescriptor)
				{
					capHeight = fontDescriptor.OpenMemory("/CapHeight", -1);
					// A negative CapHeight falls back to Ascent, and a negative Ascent to 750, the
					// same value used when there is no descriptor.
					if (capHeight < 0)
					{
						capHeight = fontDescriptor.OpenMemory("/Ascent", -1);
						if (capHeight < 0)
						{
							capHeight = 750;
						}
					}
				}

				return (Size * capHeight) / 1000.0;
			}
		}

		internal override double EnableToolbox
		{
			get
			{
				return Size;
			}
		}
		internal override bool QuoteNode
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Wraps the text in parentheses, as a PDF literal string, after ResolvePciture has
		/// processed it, then encodes it with the font's encoding.
		/// </summary>
		internal override byte[] ExitImage(string text, bool flag)
		{
			text = "(" + ResolvePciture(text) + ")";
			return encoding.SplitProject(text);
		}
		/// <summary>
		/// Looks up the width by the first byte StoreSettings.SaveStore produces for the character,
		/// not by the font's own encoding; a character that yields several bytes is measured by its
		/// first byte alone.
		/// </summary>
		internal override double ShowBitmap(char ch)
		{
			byte[] codes = StoreSettings.SaveStore.SplitProject(ch.ToString());
			double width = 0;
			if (codes[0] < charWidths.Length)
			{
				width = charWidths[codes[0]];
			}
			return width;
		}
	}
}
namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Reads the three PFB segments in order and writes their bodies, without headers, into one
	/// stream; each segment header is a 0x80 marker, a type byte (1, 2, 1 expected) and a
	/// little-endian 32-bit length.
	/// </summary>
	internal class PfbReader
	{
		internal static PdfBlockStream Read(Stream stream, out int[] sectionLengths)
		{
			int streamLength = (int)stream.Length;
			var sectionLength = 0;
			PdfBlockStream output = new PdfBlockStream();
			sectionLengths = new int[3];
			byte[] sectionTypes = new byte[] { 1, 2, 1 };
			for (int section = 0; section < 3; section++)
			{
				if (stream.ReadByte() != 0x80)
				{
					throw new Exception("Section " + section + " identifier is invalid in PDF stream");
				}
				if (stream.ReadByte() != sectionTypes[section])
				{
					throw new Exception("Section " + section + " type is invalid in PFB stream");
				}
				// The four length bytes are read low byte first, so bytes 10 27 00 00 give 0x10 +
				// 0x27 * 256 = 10000.
				sectionLength = stream.ReadByte();
				sectionLength += (stream.ReadByte() << 8);
				sectionLength += (stream.ReadByte() << 16);
				sectionLength += (stream.ReadByte() << 24);
				sectionLengths[section] = sectionLength;
				int bytesToRead = sectionLength;
				if (section == 2)
				{
					// The third segment's size is taken from what is left of the stream rather
					// than from its header: total length minus the three 6-byte headers (18 bytes)
					// minus the first two bodies.
					bytesToRead = streamLength - 18 - sectionLengths[0] - sectionLengths[1];
				}
				byte[] buffer = new byte[bytesToRead];
				stream.Read(buffer, 0, buffer.Length);
				output.Write(buffer, 0, bytesToRead);
			}
			return output;
		}
	}
	/// <summary>
	/// Field order follows the order ReadHeader reads values, which is the PFM file layout;
	/// reordering either side breaks parsing.
	/// </summary>
	internal class PfmHeader
	{
		internal ushort version;
		internal ulong size;
		internal byte[] copyright;
		internal ushort type;
		internal ushort points;
		internal ushort vertRes;
		internal ushort horizRes;
		internal ushort ascent;
		internal ushort internalLeading;
		internal ushort externalLeading;
		internal byte italic;
		internal byte underline;
		internal byte strikeOut;
		internal ushort weight;
		internal byte charSet;
		internal ushort pixWidth;
		internal ushort pixHeight;
		internal byte pitchAndFamily;
		internal ushort avgWidth;
		internal ushort maxWidth;
		internal byte firstChar;
		internal byte lastChar;
		internal byte defaultChar;
		internal byte breakChar;
		internal ushort widthBytes;
		internal ulong device;
		internal ulong face;
		internal ulong bitsPointer;
		internal ulong bitsOffset;
		internal ushort sizeFields;
		internal ulong extMetricsOffset;
		internal ulong extentTable;
		internal ulong originTable;
		internal ulong pairKernTable;
		internal ulong trackKernTable;
		internal ulong driverInfo;
	}
	/// <summary>
	/// Field order follows ReadExtension, which starts reading at the header's extMetricsOffset.
	/// </summary>
	internal class PfmExtension
	{
		internal ushort size;
		internal byte[] scalingData;
		internal ushort capHeight;
		internal ushort xHeight;
		internal ushort lowerCaseAscent;
		internal ushort lowerCaseDescent;
		internal short slant;
		internal short superScript;
		internal short subScript;
		internal short superScriptSize;
		internal short subScriptSize;
		internal short underlineOffset;
		internal short underlineWidth;
	}
}
namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Reads an AFM stream in three passes: header keys up to StartCharMetrics, one metrics line
	/// per character up to EndCharMetrics, then lines up to EndFontMetrics; any marker not found
	/// throws.
	/// </summary>
	internal class AfmParser
	{
		internal static Type1FontInfo Parse(Stream stream)
		{
			var reader = new StreamReader(stream, Encoding.UTF8);
			string line = reader.ReadLine();
			if (line == null)
			{
				throw new Exception("The AFM stream is empty.");
			}
			if (!line.StartsWith("StartFontMetrics"))
			{
				throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");
			}
			Type1FontInfo fontInfo = new Type1FontInfo();
			var charMetricsStarted = false;
			do
			{
				line = reader.ReadLine();
				if (line == null)
				{
					break;
				}
				// Lines are split on spaces, and only lines with a key and at least one value are
				// looked at, so a bare keyword never matches.
				string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 1)
				{
					string key = parts[0];
					switch (key)
					{
						case "StartCharMetrics":
							charMetricsStarted = true;
							break;
						case "UnderlinePosition":
							fontInfo.UnderlinePosition = Double.Parse(parts[1]);
							break;
						case "FullName":
							// Only the first word after the key is kept, since the line was split
							// on spaces.
							fontInfo.FullName = parts[1];
							break;
						case "FamilyName":
							fontInfo.FamilyName = parts[1];
							break;
						case "XHeight":
							fontInfo.XHeight = Double.Parse(parts[1]);
							break;
						case "Weight":
							fontInfo.Weight = parts[1];
							break;
						case "CapHeight":
							fontInfo.CapHeight = Double.Parse(parts[1]);
							break;
						case "ItalicAngle":
							fontInfo.ItalicAngle = Double.Parse(parts[1]);
							break;
						case "Descender":
							fontInfo.Descender = Double.Parse(parts[1]);
							break;
						case "FontName":
							fontInfo.FontName = parts[1];
							break;
						case "FontBBox":
							fontInfo.FontBBox = new double[] { Double.Parse(parts[1]), Double.Parse(parts[2]), Double.Parse(parts[3]), Double.Parse(parts[4]) };
							break;
						case "StdVW":
							fontInfo.StdVW = Double.Parse(parts[1]);
							break;
						case "UnderlineThickness":
							fontInfo.UnderlineThickness = Double.Parse(parts[1]);
							break;
						case "EncodingScheme":
							fontInfo.EncodingScheme = parts[1];
							break;
						case "IsFixedPitch":
							fontInfo.IsFixedPitch = parts[1] == "true";
							break;
						case "Ascender":
							fontInfo.Ascender = Double.Parse(parts[1]);
							break;
						case "CharacterSet":
							fontInfo.CharacterSet = parts[1];
							break;
						case "StdHW":
							fontInfo.StdHW = Double.Parse(parts[1]);
							break;
					}
				}
			} while (!charMetricsStarted);
			// Reached with the flag still false only when the stream ended before
			// StartCharMetrics.
			if (!charMetricsStarted)
			{
				throw new Exception("The StartCharMetrics section is missing in AFM stream.");
			}
			bool charMetricsEnded = false;
			double spaceWidth = 0;
			double maxWidth = 0;
			// firstChar starts above any one-byte code so the first listed code replaces it;
			// lastChar starts at 0.
			int firstChar = 999;
			int lastChar = 0;
			do
			{
				line = reader.ReadLine();
				if (line == null)
				{
					break;
				}
				if (line.StartsWith("EndCharMetrics"))
				{
					charMetricsEnded = true;
					break;
				}
				// Splitting on spaces and semicolons turns "C 32 ; WX 250 ; N space ;" into C, 32,
				// WX, 250, N, space, so CharWidths[32] = 250 and spaceWidth becomes 250.
				string[] parts = line.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
				int charCode = 0;
				for (int i = 0; i < parts.Length; i++)
				{
					bool widthFound = false;
					string token = parts[i];
					switch (token)
					{
						case "C":
							charCode = Int32.Parse(parts[i + 1]);
							break;
						case "WX":
							fontInfo.CharWidths[charCode] = Double.Parse(parts[i + 1]);
							widthFound = true;
							break;
					}
					// Scanning stops at the first WX, so tokens after it on the line are not read.
					if (widthFound)
					{
						break;
					}
				}
				// Code -1 marks a glyph with no code; its width is still stored under key -1, but
				// it does not affect the first, last and widest values.
				if (charCode != -1)
				{
					if (charCode == 32)
					{
						spaceWidth = fontInfo.CharWidths[charCode];
					}
					if (charCode < firstChar)
					{
						firstChar = charCode;
					}
					if (charCode > lastChar)
					{
						lastChar = charCode;
					}
					if (fontInfo.CharWidths[charCode] > maxWidth)
					{
						maxWidth = fontInfo.CharWidths[charCode];
					}
				}
			} while (true);
			// DefaultWidth is the space width, or zero if code 32 never appears.
			fontInfo.DefaultWidth = spaceWidth;
			fontInfo.FirstChar = firstChar;
			fontInfo.LastChar = lastChar;
			fontInfo.MaxWidth = maxWidth;
			if (!charMetricsEnded)
			{
				throw new Exception("The EndCharMetrics section is missing in AFM stream.");
			}
			var fontMetricsEnded = false;
			do
			{
				line = reader.ReadLine();
				if (line == null)
				{
					break;
				}
				fontMetricsEnded = line.StartsWith("EndFontMetrics");
			} while (!fontMetricsEnded);
			if (!fontMetricsEnded)
			{
				throw new Exception("The EndFontMetrics section is missing in AFM stream.");
			}
			return fontInfo;
		}
	}
}
namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Reads a binary PFM stream: the header from the start, then the extension, face name and
	/// width table at offsets the header gives.
	/// </summary>
	internal class PfmParser
	{
		protected string fileName;
		internal PfmParser(string fileName)
		{
			this.fileName = fileName;
		}
		internal Type1FontInfo Parse(Stream stream)
		{
			Pciture reader = new Pciture(stream);
			PfmHeader header = ReadHeader(reader);
			PfmExtension extension = ReadExtension(reader, (long)header.extMetricsOffset);
			string fontName = ReadFaceName(reader, (long)header.driverInfo);
			// With no face name in the file, the name is taken from fileName between the last
			// backslash and the last dot, so "dir\\Name.pfm" gives "Name".
			if (fontName == "")
			{
				int start = this.fileName.LastIndexOf("\\");
				start = (start == -1) ? 0 : (start + 1);
				int end = this.fileName.LastIndexOf(".");
				end = (end == -1) ? (this.fileName.Length) : (end);
				fontName = this.fileName.Substring(start, end - start);
			}
			int[] widths = ReadWidths(reader, (long)header.extentTable, header.firstChar, header.lastChar);
			Type1FontInfo fontInfo = new Type1FontInfo();
			fontInfo.FontName = fontName;
			// Fixed pitch is assumed if the low bit of pitchAndFamily is set or the average and
			// maximum widths are equal.
			fontInfo.IsFixedPitch = ((header.pitchAndFamily & 1) == 1) || (header.avgWidth == header.maxWidth);
			fontInfo.Ascender = header.ascent;
			fontInfo.CapHeight = extension.capHeight;
			fontInfo.Descender = extension.lowerCaseDescent;
			// The box is derived from the metrics, not read from the file; with fixed pitch,
			// lowerCaseDescent 200, maxWidth 600 and ascent 800 it is {-20, -205, 610, 805}.
			fontInfo.FontBBox = new double[] { fontInfo.IsFixedPitch ? -20 : -100, -(extension.lowerCaseDescent + 5), header.maxWidth + 10, header.ascent + 5 };
			// slant is divided by ten, so a stored -120 becomes an angle of -12.
			fontInfo.ItalicAngle = extension.slant / 10f;
			fontInfo.StdVW = 80;
			fontInfo.XHeight = extension.xHeight;
			fontInfo.FirstChar = header.firstChar;
			fontInfo.LastChar = header.lastChar;
			double spaceWidth = 0;
			// Widths are indexed from firstChar, so code firstChar takes widths[0]; only codes in
			// this range get CharWidths entries.
			for (int code = header.firstChar; code <= header.lastChar; code++)
			{
				fontInfo.CharWidths[code] = widths[code - header.firstChar];
				if (code == 32)
				{
					spaceWidth = widths[code - header.firstChar];
				}
			}
			fontInfo.DefaultWidth = spaceWidth;
			return fontInfo;
		}
		private PfmHeader ReadHeader(Pciture reader)
		{
			PfmHeader header = new PfmHeader();
			header.version = reader.BatchBuildConnection();
			header.size = reader.SplitMenu();
			header.copyright = reader.IncreaseDrive(60);
			header.type = reader.BatchBuildConnection();
			header.points = reader.BatchBuildConnection();
			header.vertRes = reader.BatchBuildConnection();
			header.horizRes = reader.BatchBuildConnection();
			header.ascent = reader.BatchBuildConnection();
			header.internalLeading = reader.BatchBuildConnection();
			header.externalLeading = reader.BatchBuildConnection();
			header.italic = (byte)reader.RemoveIcon();
			header.underline = (byte)reader.RemoveIcon();
			header.strikeOut = (byte)reader.RemoveIcon();
			header.weight = reader.BatchBuildConnection();
			header.charSet = (byte)reader.RemoveIcon();
			header.pixWidth = reader.BatchBuildConnection();
			header.pixHeight = reader.BatchBuildConnection();
			header.pitchAndFamily = (byte)reader.RemoveIcon();
			header.avgWidth = reader.BatchBuildConnection();
			header.maxWidth = reader.BatchBuildConnection();
			header.firstChar = (byte)reader.RemoveIcon();
			header.lastChar = (byte)reader.RemoveIcon();
			header.defaultChar = (byte)reader.RemoveIcon();
			header.breakChar = (byte)reader.RemoveIcon();
			header.widthBytes = reader.BatchBuildConnection();
			header.device = reader.SplitMenu();
			header.face = reader.SplitMenu();
			header.bitsPointer = reader.SplitMenu();
			header.bitsOffset = reader.SplitMenu();
			header.sizeFields = reader.BatchBuildConnection();
			header.extMetricsOffset = reader.SplitMenu();
			header.extentTable = reader.SplitMenu();
			header.originTable = reader.SplitMenu();
			header.pairKernTable = reader.SplitMenu();
			header.trackKernTable = reader.SplitMenu();
			header.driverInfo = reader.SplitMenu();
			return header;
		}
		private PfmExtension ReadExtension(Pciture reader, long offset)
		{
			// Seeks from the start of the stream, so the offset is absolute; the size field is
			// followed by 12 bytes kept as scalingData.
			reader.DisposePane.Seek(offset, SeekOrigin.Begin);
			PfmExtension extension = new PfmExtension();
			extension.size = reader.BatchBuildConnection();
			extension.scalingData = reader.IncreaseDrive(12);
			extension.capHeight = reader.BatchBuildConnection();
			extension.xHeight = reader.BatchBuildConnection();
			extension.lowerCaseAscent = reader.BatchBuildConnection();
			extension.lowerCaseDescent = reader.BatchBuildConnection();
			extension.slant = reader.ReduceTreeNode();
			extension.superScript = reader.ReduceTreeNode();
			extension.subScript = reader.ReduceTreeNode();
			extension.superScriptSize = reader.ReduceTreeNode();
			extension.subScriptSize = reader.ReduceTreeNode();
			extension.underlineOffset = reader.ReduceTreeNode();
			extension.underlineWidth = reader.ReduceTreeNode();
			return extension;
		}
		/// <summary>
		/// Reads a fixed 256-byte block and decodes only the bytes before the first zero; with no
		/// zero, all 256 bytes are decoded.
		/// </summary>
		private string ReadFaceName(Pciture reader, long offset)
		{
			reader.DisposePane.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = reader.IncreaseDrive(256);
			int length = 0;
			while (length < 256)
			{
				if (buffer[length] == 0x0)
				{
					break;
				}
				length++;
			}
			return StoreSettings.SaveStore.IncreasePath(buffer, 0, length);
		}
		private int[] ReadWidths(Pciture reader, long offset, byte firstChar, byte lastChar)
		{
			// One entry per code from firstChar to lastChar inclusive, so 32 to 255 gives 224
			// widths, each stored as an int.
			int[] widths = new int[lastChar - firstChar + 1];
			reader.DisposePane.Seek(offset, SeekOrigin.Begin);
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] = reader.BatchBuildConnection();
			}
			return widths;
		}
	}
}
