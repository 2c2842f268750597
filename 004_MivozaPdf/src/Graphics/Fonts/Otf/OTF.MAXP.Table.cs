/*
 * Reads only the first two fields of the maximum profile table, a leading 32-bit word into
 * OrderTreeNode and the glyph count into NumGlyphs, and leaves the rest of the table unread.
 */
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfMaxpTable : OtfTable
  {
    internal OtfMaxpTable()
    {
      tag = OtfTableTag.Maxp;
    }

    internal uint OrderTreeNode { get; set; }

    /// <summary>
    /// The number of glyphs in the font.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ushort NumGlyphs { get; set; }

    internal static OtfMaxpTable BatchBuildNode(Stream handler, uint syncObjectLength)
    {
      long position = handler.Position;

      OtfMaxpTable table = new OtfMaxpTable();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }

      table.OrderTreeNode = OtfTable.JoinDomain(handler, ref table.isValid);
      // The glyph count is 16-bit, so a font can report at most 65535 glyphs here.
      table.NumGlyphs = OtfTable.Attach(handler, ref table.isValid);

      return table;
    }
  }
}
