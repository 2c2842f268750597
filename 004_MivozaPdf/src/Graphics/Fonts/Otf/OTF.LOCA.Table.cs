/*
 * Builds the glyph offset table with numGlyphs + 1 entries, so glyph i spans Offsets[i] to
 * Offsets[i + 1], and turns the short format into byte offsets.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfLocaTable : OtfTable
  {
    internal OtfLocaTable()
    {
      tag = OtfTableTag.Loca;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public UInt32[] Offsets { get; set; }

    internal static OtfLocaTable BatchBuildNode(Stream handler, uint syncObjectLength, int indexToLocFormat, int numGlyphs)
    {
      long position = handler.Position;

      OtfLocaTable table = new OtfLocaTable();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }



      table.Offsets = new UInt32[numGlyphs + 1];
      switch (indexToLocFormat)
      {
        // The short format stores half offsets, so a stored 0x0010 becomes byte offset 32. The
        // buffer is capped at the number of 2-byte entries the declared length holds; if that is
        // fewer than numGlyphs + 1, the table is marked invalid and the remaining offsets stay 0.
        case 0: // Offsets are Int16 values therefore stored in byte-pairs.
          UInt16[] buffer = new UInt16[Math.Min(table.Offsets.Length, syncObjectLength / 2)];
          table.isValid = table.isValid && table.Offsets.Length == buffer.Length;
          OtfTable.CloneContext(handler, buffer, ref table.isValid);
          for (int i = 0; i < buffer.Length; ++i)
          {
            table.Offsets[i] = buffer[i] * 2U;
          }
          break;
        // Formats 1 and 256 both read full 32-bit offsets directly into the array; any other
        // format leaves every offset at 0.
        case 1: // Offsets Int32 values therefore stored in 4-byte words.
        case 256:
          OtfTable.GenerateControl(handler, table.Offsets, ref table.isValid);
          break;
      }

      return table;
    }
  }
}
