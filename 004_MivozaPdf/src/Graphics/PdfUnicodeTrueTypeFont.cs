using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF TrueType font with Unicode support.
    /// </summary>
    public class PdfUnicodeTrueTypeFont : PdfTrueTypeFont
    {
        /// <summary>
        /// Create PdfTrueTypeFont
        /// </summary>
        internal PdfUnicodeTrueTypeFont(PdfCosDictionary fontDictionary, bool loadFontFile)
            : base(fontDictionary, loadFontFile)
        {
        }

        /// <summary>
        /// Creates the PdfUnicodeTrueTypeFont from the font file (*.ttf).
        /// </summary>
        /// <param name="path">TrueType font file name.</param>
        /// <param name="size">Font size.</param>
        public PdfUnicodeTrueTypeFont(string path, double size, bool embed)
            : base(path, 0, size, embed, true, null)
        {
        }

        /// <summary>
        /// Creates the PdfUnicodeTrueTypeFont from the font file (*.ttf).
        /// </summary>
        /// <param name="path">True Type font file name.</param>
        /// <param name="index">The font index in True Type collection (*.ttc) file. Ignored if font is not from collection.</param>
        /// <param name="size">Font size.</param>
        public PdfUnicodeTrueTypeFont(string path, int index, double size, bool embed)
            : base(path, index, size, embed, true, null)
        {
        }

        /// <summary>
        /// Creates the PdfUnicodeTrueTypeFont from the stream.
        /// </summary>
        /// <param name="stream">TrueType font stream.</param>
        /// <param name="size">Font size.</param>
        public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed)
            : base(stream, 0, size, embed, true, null)
        {
        }

        /// <summary>
        /// Creates the PdfUnicodeTrueTypeFont from the stream.
        /// </summary>
        /// <param name="stream">TrueType font stream.</param>
        /// <param name="index">The font index in TrueType collection (*.ttc) file. Ignored if font is not from collection.</param>
        /// <param name="size">Font size.</param>
        public PdfUnicodeTrueTypeFont(Stream stream, int index, double size, bool embed)
            : base(stream, index, size, embed, true, null)
        {

        }

        /// <summary>
        /// Create PdfUnicodeTrueTypeFont from another font by creating new subset.
        /// </summary>
        /// <param name="font">The source font.</param>
        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font)
            : base(font)
        {
        }

        /// <summary>
        /// Create PdfUnicodeTrueTypeFont from another font by creating new subset.
        /// </summary>
        /// <param name="font">The source font.</param>
        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font, double size)
            : this(font)
        {
            // The copy keeps the source font's size until this line replaces it.
            this.Size = size;
        }

        /// <summary>
        /// Get or set enable text copying to the clipboard.
        /// </summary>
        public bool EnableTextCopy
        {
            get
            {
                return enableTextCopy;
            }
            // Read by SortComponent: when false, the Unicode-to-glyph map stays unfilled for later
            // calls.
            set
            {
                this.enableTextCopy = value;
            }
        }
    }
}
