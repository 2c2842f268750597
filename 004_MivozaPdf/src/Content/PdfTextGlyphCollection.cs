/*
 * Read-only view of glyphs whose internal methods insert into and remove from the wrapped list;
 * both fail if that list is fixed-size.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    public sealed class PdfTextGlyphCollection : ReadOnlyCollection<PdfTextGlyph>
    {
        internal PdfTextGlyphCollection(IList<PdfTextGlyph> glyphs) : base(glyphs)
        {
        }

        internal void GenerateEmulator(int index, PdfTextGlyph glyph)
        {
            Items.Insert(index, glyph);
        }

        internal void CheckActivator(int index)
        {
            Items.RemoveAt(index);
        }
    }
}
