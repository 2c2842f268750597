/*
 * Holds one run of extracted text: its glyphs, font names and sizes, pen and brush, and the four
 * corner points that place it on the page. Assigning Glyphs rebuilds Text from the glyph texts,
 * and SplitProject derives the fragment corners from the first and last glyph, so a fragment built
 * from glyphs needs both steps, as SplitPackage does. SplitPackage cuts a sub-fragment out of a
 * glyph range and returns the same instance when the range covers everything. GetEmbeddedFontData
 * reads embedded font bytes by walking the font dictionary held in SelectReference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    public sealed class PdfTextFragment
    {
        /// <summary>
        /// The Glyphs setter rebuilds this from the glyphs, but Text can also be assigned directly,
        /// and whichever assignment comes last wins.
        /// </summary>
        private string text;

        private string postScriptFontName;

        private double fontSize;

        private double transformedFontSize;

        /// <summary>
        /// Holds four points from construction on; SplitProject fills indexes 0 and 3 from the
        /// first glyph and indexes 1 and 2 from the last glyph.
        /// </summary>
        private PdfPoint[] fragmentCorners;

        private PdfTextGlyphCollection glyphs;

        private PdfPen pen;

        private PdfBrush brush;

        /// <summary>
        /// GetEmbeddedFontData reads this dictionary; it is reached internally through
        /// SelectReference.
        /// </summary>
        private PdfCosDictionary fontDictionary;

        internal PdfTextFragment()
        {
            fragmentCorners = new PdfPoint[]
            {
                new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint()
            };
        }

        public string Text
        {
            get
            {
                return text;
            }

            internal set
            {
                text = value;
            }
        }

        public string PostScriptFontName
        {
            get
            {
                return postScriptFontName;
            }

            internal set
            {
                postScriptFontName = value;
            }
        }

        /// <summary>
        /// Builds a base name followed by style flags. Oblique is rewritten as Italic, and the
        /// suffix checks run once each in the fixed order BoldItalic, Bold, SemiBold, Italic. The
        /// MT and PS endings and the first "MT-" are then removed, and the flags are appended as
        /// /Bold, /SemiBold and /Italic. For "ArialMT-BoldItalic" the suffix sets bold and italic
        /// and leaves "ArialMT", the MT ending goes, and the result is "Arial/Bold/Italic". Expects
        /// PostScriptFontName to be non-null.
        /// </summary>
        public string FriendlyFontName
        {
            get
            {
                var name = postScriptFontName;
                var isBold = false;
                var isItalic = false;
                var isSemiBold = false;
                // Handled on its own because "-Oblique", with its hyphen, does not occur inside
                // "-BoldOblique"; "Helvetica-BoldOblique" becomes "Helvetica-BoldItalic" and ends
                // as "Helvetica/Bold/Italic".
                if (name.IndexOf("-BoldOblique") != -1)
                {
                    name = name.Replace("-BoldOblique", "-BoldItalic");
                }

                if (name.IndexOf("-Oblique") != -1)
                {
                    name = name.Replace("-Oblique", "-Italic");
                }

                if (name.EndsWith("-BoldItalic"))
                {
                    isBold = true;
                    isItalic = true;
                    name = name.Remove(name.Length - 11, 11);
                }

                if (name.EndsWith("-Bold"))
                {
                    isBold = true;
                    name = name.Remove(name.Length - 5, 5);
                }

                if (name.EndsWith("-SemiBold"))
                {
                    isSemiBold = true;
                    name = name.Remove(name.Length - 9, 9);
                }

                if (name.EndsWith("-Italic"))
                {
                    isItalic = true;
                    name = name.Remove(name.Length - 7, 7);
                }

                if (name.EndsWith("MT"))
                {
                    name = name.Remove(name.Length - 2, 2);
                }

                if (name.EndsWith("PS"))
                {
                    name = name.Remove(name.Length - 2, 2);
                }

                // Only the first occurrence of "MT-" is removed.
                var mtIndex = name.IndexOf("MT-");
                if (mtIndex != -1)
                {
                    name = name.Remove(mtIndex, 3);
                }

                if (isBold)
                {
                    name += "/Bold";
                }

                if (isSemiBold)
                {
                    name += "/SemiBold";
                }

                if (isItalic)
                {
                    name += "/Italic";
                }

                return name;
            }
        }

        public double FontSize
        {
            get
            {
                return fontSize;
            }

            // Also resets TransformedFontSize to the same value, so a transformed size must be
            // assigned after FontSize or it is lost.
            internal set
            {
                fontSize = value;
                transformedFontSize = fontSize;
            }
        }

        public double TransformedFontSize
        {
            get
            {
                return transformedFontSize;
            }

            internal set
            {
                transformedFontSize = value;
            }
        }

        public PdfPoint[] FragmentCorners
        {
            get
            {
                return fragmentCorners;
            }

            internal set
            {
                fragmentCorners = value;
            }
        }

        /// <summary>
        /// Axis-aligned box around all four corners, so it still encloses rotated or skewed text.
        /// Corners (10,20), (50,30), (45,50) and (5,40) give minimums 5 and 20 and maximums 50 and
        /// 50, which is a rectangle at (5,20) with width 45 and height 30.
        /// </summary>
        public PdfVisualRectangle VisualBounds
        {
            get
            {
                var corner0 = fragmentCorners[0];
                var corner3 = fragmentCorners[3];
                var corner1 = fragmentCorners[1];
                var corner2 = fragmentCorners[2];
                var minX = Math.Min(Math.Min(corner0.X, corner1.X), Math.Min(corner2.X, corner3.X));
                var minY = Math.Min(Math.Min(corner0.Y, corner1.Y), Math.Min(corner2.Y, corner3.Y));
                var maxX = Math.Max(Math.Max(corner0.X, corner1.X), Math.Max(corner2.X, corner3.X));
                var maxY = Math.Max(Math.Max(corner0.Y, corner1.Y), Math.Max(corner2.Y, corner3.Y));
                return new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY);
            }
        }

        public PdfTextGlyphCollection Glyphs
        {
            get
            {
                return glyphs;
            }

            // Rebuilds text by joining each glyph's Text in order; a null glyph Text adds nothing.
            // The corners are left unchanged, so call SplitProject after assigning glyphs.
            internal set
            {
                glyphs = value;
                var stringBuilder = new StringBuilder();
                for (var i = 0; i < glyphs.Count; i++)
                {
                    stringBuilder.Append(glyphs[i].Text);
                }

                text = stringBuilder.ToString();
            }
        }

        public PdfPen Pen
        {
            get
            {
                return pen;
            }

            internal set
            {
                pen = value;
            }
        }

        public PdfBrush Brush
        {
            get
            {
                return brush;
            }

            internal set
            {
                brush = value;
            }
        }

        /// <summary>
        /// Must be set before GetEmbeddedFontData is called.
        /// </summary>
        internal PdfCosDictionary SelectReference
        {
            get
            {
                return fontDictionary;
            }

            set
            {
                fontDictionary = value;
            }
        }

        public override string ToString()
        {
            return text;
        }

        /// <summary>
        /// If the font has DescendantFonts, the first descendant is used instead of the font
        /// itself. Its FontDescriptor is searched for FontFile, then FontFile2, then FontFile3, and
        /// the first stream found is read whole from its decoded form. Returns null when there is
        /// no descriptor or no font file.
        /// </summary>
        public byte[] GetEmbeddedFontData()
        {
            byte[] fontData = null;
            var font = fontDictionary;
            var descendantFonts = font[PdfNames.DescendantFonts] as PdfCosArray;
            if (descendantFonts != null)
            {
                if (descendantFonts.Length > 0)
                {
                    font = descendantFonts[0] as PdfCosDictionary;
                }
            }

            if (font != null)
            {
                var fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                if (fontDescriptor != null)
                {
                    var fontFile = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
                    if (fontFile == null)
                    {
                        fontFile = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
                        if (fontFile == null)
                        {
                            fontFile = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
                        }
                    }

                    if (fontFile != null)
                    {
                        var decodedStream = fontFile.DecodedStream;
                        fontData = new byte[decodedStream.Length];
                        decodedStream.Read(fontData, 0, fontData.Length);
                        // Rewinds the decoded stream so that later readers of the same stream
                        // start at its beginning.
                        decodedStream.Position = 0L;
                    }
                }
            }

            return fontData;
        }

        /// <summary>
        /// Clamps the range to the glyphs that exist: with 10 glyphs, startIndex 7 and count 5
        /// becomes glyphs 7 to 9. A range covering every glyph returns this instance, not a copy.
        /// Otherwise the new fragment refers to the same glyph objects and takes its corners from
        /// those glyphs.
        /// </summary>
        internal PdfTextFragment SplitPackage(int startIndex, int count)
        {
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (startIndex + count > glyphs.Count)
            {
                count = glyphs.Count - startIndex;
            }

            if (startIndex == 0)
            {
                if (count == glyphs.Count)
                {
                    return this;
                }
            }

            var fragment = new PdfTextFragment();
            fragment.PostScriptFontName = postScriptFontName;
            // Through the setter, this also sets the new fragment's TransformedFontSize to the
            // plain font size.
            fragment.FontSize = fontSize;
            fragment.Pen = pen;
            fragment.Brush = brush;
            var glyphList = new List<PdfTextGlyph>();
            for (var i = startIndex; i < startIndex + count; i++)
            {
                glyphList.Add(glyphs[i]);
            }

            fragment.Glyphs = new PdfTextGlyphCollection(glyphList);
            // Needed because the Glyphs setter updates only the text.
            fragment.SplitProject();
            return fragment;
        }

        /// <summary>
        /// Takes the outline from the glyphs: the start side (corners 0 and 3) of the first glyph
        /// and the end side (corners 1 and 2) of the last glyph. With no glyphs, every corner
        /// becomes the origin.
        /// </summary>
        internal void SplitProject()
        {
            if (glyphs.Count > 0)
            {
                fragmentCorners[0] = glyphs[0].GlyphCorners[0];
                fragmentCorners[1] = glyphs[glyphs.Count - 1].GlyphCorners[1];
                fragmentCorners[2] = glyphs[glyphs.Count - 1].GlyphCorners[2];
                fragmentCorners[3] = glyphs[0].GlyphCorners[3];
                return;
            }

            fragmentCorners[0] = new PdfPoint(0.0, 0.0);
            fragmentCorners[1] = new PdfPoint(0.0, 0.0);
            fragmentCorners[2] = new PdfPoint(0.0, 0.0);
            fragmentCorners[3] = new PdfPoint(0.0, 0.0);
        }
    }
}
