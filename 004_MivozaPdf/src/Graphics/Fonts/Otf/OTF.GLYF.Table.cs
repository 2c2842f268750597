/*
 * Reads a glyf table as an opaque block: no fields are parsed, and the bytes from the stream's
 * current position are copied into the inherited tableData buffer.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfGlyfTable : OtfTable
  {
    internal OtfGlyfTable()
    {
      tag = OtfTableTag.Glyf;
    }

    internal uint OrderTreeNode { get; set; }

    internal ushort DeployBookmark { get; set; }

    internal static OtfGlyfTable BatchBuildNode(Stream handler, UInt32 syncObjectLength)
    {
      long position = handler.Position;

      OtfGlyfTable table = new OtfGlyfTable();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }


      // The buffer length is the smallest of the declared length, the bytes left in the stream and
      // int.MaxValue, so a declared 5000 bytes with 3000 remaining gives a 3000-byte buffer.
      long available = Math.Max(0L, handler.Length - position);
      int dataLength = (int)Math.Min(Math.Min((long)syncObjectLength, available), int.MaxValue);
      table.tableData = new byte[dataLength];
      int readbytes = handler.Read(table.tableData, 0, dataLength);

      return table;
    }
  }
}
