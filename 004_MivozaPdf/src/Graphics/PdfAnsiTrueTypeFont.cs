using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Every public constructor passes false and null for the last two base arguments, so these
    /// fonts differ from the base only in those settings.
    /// </summary>
    public class PdfAnsiTrueTypeFont : PdfTrueTypeFont
    {
        #region Constructors

        /// <summary>
        /// Wraps a font dictionary already in a document instead of loading font data from a file
        /// or stream.
        /// </summary>
        internal PdfAnsiTrueTypeFont(PdfCosDictionary dictionary, bool isFallBackFont)
            : base(dictionary, isFallBackFont)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
        /// </summary>
        /// <param name="path">Path to the *.ttf font file.</param>
        /// <param name="size">Font size.</param>
        /// <param name="embed">If set to true will embed entire font into the document.</param>
        public PdfAnsiTrueTypeFont(string path, double size, bool embed)
            : base(path, 0, size, embed, false, null)
        {
        }

        /// <summary>
        /// Same as the path constructor, but index picks which font to load from the file rather
        /// than always the first; the other public constructors pass 0.
        /// </summary>
        public PdfAnsiTrueTypeFont(string path, int index, double size, bool embed)
            : base(path, index, size, embed, false, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
        /// </summary>
        /// <param name="stream">A stream containing font data.</param>
        /// <param name="size">Font size.</param>
        /// <param name="embed">If set to true will embed entire font into the document.</param>
        public PdfAnsiTrueTypeFont(Stream stream, double size, bool embed)
            : base(stream, 0, size, embed, false, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
        /// </summary>
        /// <param name="stream">A stream containing font data.</param>
        /// <param name="size">Font size.</param>
        /// <param name="embed">If set to true will embed entire font into the document.</param>
        public PdfAnsiTrueTypeFont(Stream stream, int index, double size, bool embed)
            : base(stream, index, size, embed, false, null)
        {
        }

        /// <summary>
        /// Creates a copy of <see cref="PdfAnsiTrueTypeFont"/> font.
        /// </summary>
        /// <param name="font">Source font to copy.</param>
        public PdfAnsiTrueTypeFont(PdfAnsiTrueTypeFont font)
            : base(font)
        {
        }

        /// <summary>
        /// Creates a copy of the current instance of the <see cref="PdfAnsiTrueTypeFont"/> but with different font size.
        /// </summary>
        /// <param name="font">Source font.</param>
        public PdfAnsiTrueTypeFont(PdfAnsiTrueTypeFont font, double size) : this(font)
        {
            // Only the size differs from the source font; everything else comes from the copy made
            // by the chained constructor.
            Size = size;
        }

        #endregion Constructors
    }
}
