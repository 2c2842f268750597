// Missing from the tree; written from its caller (PluginInfo.SelectReference): one of the predefined
// CJK fonts that a reader supplies, written as a Type0 font over a UCS-2 CMap with no font embedded.
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	internal class FormSite : PdfFont
	{
		internal FormSite(PageList face, double size)
		{
			Size = size;
			string baseFont, cmap, ordering;
			switch (face)
			{
				case PageList.firstVersion: baseFont = "KozMinPro-Regular"; cmap = "UniJIS-UCS2-H"; ordering = "Japan1"; break;
				case PageList.lockLength: baseFont = "HYGoThic-Medium"; cmap = "UniKS-UCS2-H"; ordering = "Korea1"; break;
				default: baseFont = "STSong-Light"; cmap = "UniGB-UCS2-H"; ordering = "GB1"; break;
			}

			PdfCosDictionary systemInfo = new PdfCosDictionary();
			systemInfo[PdfNames.Registry] = new PdfCosString("Adobe");
			systemInfo[PdfNames.Ordering] = new PdfCosString(ordering);
			systemInfo[PdfNames.Supplement] = new PdfCosNumber(2);

			PdfCosDictionary descriptor = new PdfCosDictionary();
			descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
			descriptor[PdfNames.FontName] = new PdfCosName("/" + baseFont);
			descriptor[PdfNames.Flags] = new PdfCosNumber(6);
			descriptor[PdfNames.FontBBox] = new PdfCosArray(new double[] { 0, -120, 1000, 880 });
			descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(0);
			descriptor[PdfNames.Ascent] = new PdfCosNumber(880);
			descriptor[PdfNames.Descent] = new PdfCosNumber(-120);
			descriptor[PdfNames.CapHeight] = new PdfCosNumber(880);
			descriptor[PdfNames.StemV] = new PdfCosNumber(80);

			PdfCosDictionary descendant = new PdfCosDictionary();
			descendant[PdfNames.Type] = PdfNames.Font;
			descendant[PdfNames.Subtype] = PdfNames.GetMatchingName("/CIDFontType0");
			descendant[PdfNames.BaseFont] = new PdfCosName("/" + baseFont);
			descendant[PdfNames.CIDSystemInfo] = systemInfo;
			descendant[PdfNames.FontDescriptor] = descriptor;
			descendant[PdfNames.DW] = new PdfCosNumber(1000);

			PdfCosDictionaryContainer dictionary = new PdfCosDictionaryContainer();
			dictionary[PdfNames.Type] = PdfNames.Font;
			dictionary[PdfNames.Subtype] = PdfNames.Type0;
			dictionary[PdfNames.BaseFont] = new PdfCosName("/" + baseFont + "-" + cmap);
			dictionary[PdfNames.Encoding] = new PdfCosName("/" + cmap);
			PdfCosArray descendants = new PdfCosArray();
			descendants.Add(descendant);
			dictionary[PdfNames.DescendantFonts] = descendants;
			RegisterComponent = dictionary;
			encoding = StreamScope.SaveStore;
		}

		internal override double BatchBuildTemplate
		{
			get { return Size * 880 / 1000; }
		}

		internal override bool QuoteNode
		{
			get { return false; }
		}

		/// <summary>
		/// Half-width for Latin characters, full width for the rest.
		/// </summary>
		internal override double ShowBitmap(char character)
		{
			return character < 0x7F ? 500 : 1000;
		}

		internal override byte[] ExitImage(string text, bool kerning)
		{
			// Two-byte codes are written as a hex string.
			StringBuilder hex = new StringBuilder("<");
			foreach (byte b in StreamScope.SaveStore.SplitProject(text ?? string.Empty))
			{
				hex.Append(b.ToString("X2"));
			}

			hex.Append('>');
			return Encoding.ASCII.GetBytes(hex.ToString());
		}
	}
}
