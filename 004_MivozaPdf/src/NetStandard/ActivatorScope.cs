/*
 * Builds a font from an existing font dictionary whose first DescendantFonts entry holds the width
 * data and the font descriptor. The constructor reads per-character widths and the default width
 * from that descendant into glyphWidths and defaultWidth, and builds fontMetrics from the
 * descriptor. ShowBitmap later answers width queries from those two fields, and BatchBuildTemplate
 * scales the descriptor's cap height or ascent by Size.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;
    using System.Collections.Generic;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;

    internal class ActivatorScope : PdfFont
    {
        Dictionary<int, int> glyphWidths;
        int defaultWidth;

        internal ActivatorScope(PdfCosDictionary fontDictionary)
        {
            // Must be set before LoadFontMetrics, which reads the descendant fonts from this
            // dictionary.
            RegisterComponent = fontDictionary;
            glyphWidths = new Dictionary<int, int>();
            // Kept when the dictionary has no usable descendant font; otherwise replaced by its DW
            // value.
            defaultWidth = 1000;
            LoadFontMetrics();
        }
        internal override double BatchBuildTemplate
        {
            get
            {
                double result = 750.0;
                PdfCosDictionary fontDescriptor = null;
                fontDescriptor = ((RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)[PdfNames.FontDescriptor] as PdfCosDictionary;
                // A negative result falls through to Ascent, then to 750.
                result = fontDescriptor.OpenMemory("/CapHeight", -1);
                if(result < 0)
                {
                    result = fontDescriptor.OpenMemory("/Ascent", -1);
                    if(result < 0)
                    {
                        result = 750.0;
                    }
                }
                // The height is in thousandths of the font size: Size 12 with CapHeight 700 gives
                // 12 * 700 / 1000 = 8.4.
                return (Size * result / 1000.0);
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
                return false;
            }
        }
        private void LoadFontMetrics()
        {
            PdfCosDictionary fontDescriptor = null;
            PdfCosArray descendantFonts = RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray;
            if(descendantFonts != null)
            {
                PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
                if(descendantFont != null)
                {
                    // DW also falls back to 1000 when the descendant font lacks it.
                    defaultWidth = descendantFont.AttachControl(PdfNames.DW, 1000);

                    PdfCosArray widths = descendantFont[PdfNames.W] as PdfCosArray;
                    if(widths != null)
                    {
                        PdfCosArray widthList = null;
                        int count = widths.Length;
                        // Entries in the W array take two forms, and index advances by 2 or 3 to
                        // match the form just read.
                        for(int index = 0; index < count; )
                        {
                            int firstCode = (int)widths.GetElementAsNumber(index);
                            widthList = widths[index + 1] as PdfCosArray;
                            // Form "first [w1 w2 ...]": widths apply to consecutive codes, so [1
                            // [500 600]] sets code 1 to 500 and code 2 to 600.
                            if(widthList != null)
                            {
                                int widthCount = widthList.Length;
                                for(int offset = 0; offset < widthCount; ++offset)
                                {
                                    int width = (int)widthList.GetElementAsNumber(offset);
                                    glyphWidths[firstCode + offset] = width;
                                }
                                index += 2;
                            }
                            else
                            {
                                // Form "first last width": one width for the whole range, so [10
                                // 20 300] sets codes 10 through 20 to 300.
                                int lastCode = (int)widths.GetElementAsNumber(index + 1);
                                int rangeWidth = (int)widths.GetElementAsNumber(index + 2);
                                // Widths are looked up by character, so only codes within the character range are kept.
                                int rangeStart = Math.Max(firstCode, (int)char.MinValue);
                                int rangeEnd = Math.Min(lastCode, (int)char.MaxValue);
                                // A range of 65534 to 70000 is cut to 65534 and 65535.
                                for(int code = rangeStart; code <= rangeEnd; ++code)
                                {
                                    glyphWidths[code] = rangeWidth;
                                }
                                index += 3;
                            }
                        }
                    }
                    fontDescriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
            }

            if(fontDescriptor != null)
            {
                // The first character of the FontName value is dropped before the name is passed
                // to SplitMenu.
                string fontName = OutlineResolver.SplitMenu(fontDescriptor.ExtractRegistry("/FontName", "/").Substring(1));
                PdfCosArray fontBox = fontDescriptor[PdfNames.FontBBox] as PdfCosArray;
                if(fontBox == null)
                {
                    // With no FontBBox, a box of four zeros is used so the metrics can still be
                    // built.
                    fontBox = new PdfCosArray(new double[4]);
                }

                double ascent = fontDescriptor.OpenMemory("/Ascent", 0.0);
                double descent = fontDescriptor.OpenMemory("/Descent", 0.0);
                double leading = fontDescriptor.OpenMemory("/Leading", 0.0);
                double capHeight = fontDescriptor.OpenMemory("/CapHeight", 0.0);
                double xHeight = fontDescriptor.OpenMemory("/XHeight", 0.0);
                double stemV = fontDescriptor.OpenMemory("/StemV", 0.0);
                double stemH = fontDescriptor.OpenMemory("/StemH", 0.0);
                double avgWidth = fontDescriptor.OpenMemory("/AvgWidth", 0.0);
                double maxWidth = fontDescriptor.OpenMemory("/MaxWidth", 0.0);

                // Each descriptor value missing from the dictionary is passed as 0.
                fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, fontBox.ExtractXmlFile());
            }
        }
        internal override byte[] ExitImage(string text, bool flag)
        {
            // Wraps the result of ResolvePciture in parentheses, the PDF literal string form,
            // before it is turned into bytes.
            text = "(" + ResolvePciture(text) + ")";
            return StreamScope.SaveStore.SplitProject(text);
        }
        internal override double ShowBitmap(char character)
        {
            int width = defaultWidth;
            // TryGetValue sets width to 0 when the character is absent, so the default width has
            // to be assigned again.
            if(!glyphWidths.TryGetValue(character, out width))
            {
                width = defaultWidth;
            }
            return width;
        }
    }
}
