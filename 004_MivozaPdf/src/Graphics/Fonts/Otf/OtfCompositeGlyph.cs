/*
 * Holds one component record of a composite glyph as plain public fields: flags, a glyph index,
 * two integer arguments and four double scale factors. Nothing in this class reads, checks or
 * fills them.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    /// <summary>
    /// EditorBrowsable(Never) only hides the type and each of its fields from IDE completion lists;
    /// they all stay public.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfCompositeGlyph
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Flags;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GlyphIndex;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Argument1;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Argument2;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double XScale;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double YScale;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Scale01;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Scale10;
    }
}
