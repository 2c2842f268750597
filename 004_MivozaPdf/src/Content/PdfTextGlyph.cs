/*
 * Describes one decoded glyph: its text, the character code and code length kept in SearchBuilder
 * and SplitMenu, and four corner points from which Width and Height are measured.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    public sealed class PdfTextGlyph
    {
        private int charCode;

        private int codeLength;

        private string text;

        private PdfPoint[] glyphCorners;

        internal PdfTextGlyph()
        {
            glyphCorners = new PdfPoint[]
            {
                new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint()
            };
            // A glyph defaults to a one-byte code; the decoders in RegistryDictionary set 2 for
            // two-byte codes.
            codeLength = 1;
        }

        internal int SearchBuilder
        {
            get
            {
                return charCode;
            }

            set
            {
                charCode = value;
            }
        }

        internal int SplitMenu
        {
            get
            {
                return codeLength;
            }

            set
            {
                codeLength = value;
            }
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

        public PdfPoint[] GlyphCorners
        {
            get
            {
                return glyphCorners;
            }

            internal set
            {
                glyphCorners = value;
            }
        }

        /// <summary>
        /// Distance from corner 0 to corner 1, so it does not change with rotation; corners (0,0)
        /// and (3,4) give 5.
        /// </summary>
        public double Width
        {
            get
            {
                return Math.Sqrt((glyphCorners[0].X - glyphCorners[1].X) * (glyphCorners[0].X - glyphCorners[1].X) +
                                 (glyphCorners[0].Y - glyphCorners[1].Y) * (glyphCorners[0].Y - glyphCorners[1].Y));
            }
        }

        /// <summary>
        /// Distance from corner 0 to corner 3, the other edge that leaves corner 0.
        /// </summary>
        public double Height
        {
            get
            {
                return Math.Sqrt((glyphCorners[0].X - glyphCorners[3].X) * (glyphCorners[0].X - glyphCorners[3].X) +
                                 (glyphCorners[0].Y - glyphCorners[3].Y) * (glyphCorners[0].Y - glyphCorners[3].Y));
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
