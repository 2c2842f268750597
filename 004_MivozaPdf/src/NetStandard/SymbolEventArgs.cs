/*
 * Splits a byte string into glyphs using one- and two-byte codes. A byte below 128 decodes as
 * itself. Lead bytes 129–132, 135–159 and 224–234 join the next byte into one code that is looked
 * up in uriCollection. Bytes 161–223 index firstName from 161, and any other byte yields no glyph.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.NetStandard
{
  internal partial class SymbolEventArgs : DriveHelper
  {
    private int[] firstName;
    private static Dictionary<int, int> uriCollection;

    internal override List<PdfTextGlyph> SelectMenuItem(byte[] data)
    {
      List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();

      for (int index = 0; index < data.Length; index++)
      {
        byte current = data[index];
        PdfTextGlyph glyph = null;

        if (current < 128)
        {
          glyph = new PdfTextGlyph();
          glyph.SearchBuilder = current;
          glyph.Text = ((char) current).ToString();
        }
        else if ((current >= 129 && current <= 132) || (current >= 135 && current <= 159) || (current >= 224 && current <= 234))
        {
          glyph = new PdfTextGlyph();
          // Lead byte 136 and trail byte 159 give code 136 * 256 + 159 = 34975; index++ then skips
          // the trail byte.
          glyph.SearchBuilder = current * 256 + data[index + 1];
          glyph.SplitMenu = 2;
          glyph.Text = ((char) uriCollection[glyph.SearchBuilder]).ToString();
          index++;
        }
        else if (current >= 161 && current <= 223)
        {
          glyph = new PdfTextGlyph();
          glyph.SearchBuilder = current;
          glyph.Text = ((char) firstName[current - 161]).ToString();
        }

        if (glyph != null)
          glyphs.Add(glyph);
      }

      return glyphs;
    }
  }
}
