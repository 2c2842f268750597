/*
 * Reads the horizontal metrics records, keeping each advance width in font units in RegisterEditor
 * and a copy in SelectClient scaled to a 1000-unit em and rounded.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfHmtxTable : OtfTable
  {
    internal OtfHmtxTable()
    {
      tag = OtfTableTag.Hmtx;
    }

    internal ushort[] SelectClient { get; set; }

    internal ushort[] RegisterEditor { get; set; }

    internal static OtfHmtxTable BatchBuildNode(Stream handler, UInt32 syncObjectLength, Int32 numHMetrics, Int32 unitsPerEm)
    {
      long position = handler.Position;

      OtfHmtxTable table = new OtfHmtxTable();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }

      // Only numHMetrics records are read; a count of 0 gives two empty arrays.
      table.SelectClient = new UInt16[numHMetrics];
      table.RegisterEditor = new UInt16[numHMetrics];
      for (int i = 0; i < numHMetrics; ++i)
      {
        table.RegisterEditor[i] = OtfTable.Attach(handler, ref table.isValid); // advanceWidth
        // Adding 0.5 before the cast rounds to nearest: an advance of 1229 at 2048 per em gives
        // 600.09 + 0.5 = 600.59, which truncates to 600.
        table.SelectClient[i] = (UInt16)(table.RegisterEditor[i] * 1000d / unitsPerEm + 0.5);
        // The signed side bearing is read and discarded so that the next advance width is taken
        // from the right bytes.
        OtfTable.ChangeSelection(handler, ref table.isValid); // left side bearing
      }

      return table;
    }
  }
}
