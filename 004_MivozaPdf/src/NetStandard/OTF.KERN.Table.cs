/*
 * Parses the kerning table: a version and a subtable count, followed by that many subtables read
 * one after another from the current position. Each ServerAttribute splits its coverage word into
 * flags and a format. For format 0 it fills a dictionary keyed by glyph pair, with values rescaled
 * to a 1000-unit em. Subtables of any other format are read only up to the coverage word and keep
 * an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
  internal class ActionSite : OtfTable
  {
    private ServerAttribute[] subtables;

    internal ActionSite()
    {
      tag = OtfTableTag.Kern;
    }

    internal ServerAttribute[] ListView
    {
      get
      {
        return subtables;
      }
    }

    internal static ActionSite BatchBuildNode(Stream handler, uint syncObjectLength, ushort unitsPerEm)
    {
      long position = handler.Position;

      ActionSite table = new ActionSite();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }

      ushort version = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref table.isValid);
      ushort numSubtables = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref table.isValid);
      // A count of 0 gives an empty array; each subtable is parsed with length 0, so no bounds
      // check is made per subtable.
      table.subtables = new ServerAttribute[numSubtables];
      for (int i = 0; i < numSubtables; ++i)
      {
        table.subtables[i] = ServerAttribute.BatchBuildNode(handler, 0, unitsPerEm);
      }

      return table;
    }
  }

  internal class ServerAttribute : OtfTable
  {
    private ushort version;
    private ushort length;
    private bool horizontal;
    private bool minimum;
    private bool crossStream;
    private bool overrideValue;
    private byte format;
    /// <summary>
    /// Keys pack the left glyph into the high 16 bits and the right glyph into the low 16; each
    /// value is the scaled kerning amount.
    /// </summary>
    private Dictionary<uint, short> kerningPairs;

    internal ServerAttribute()
    {
      kerningPairs = new Dictionary<uint, short>();
    }

    internal Dictionary<uint, short> RegisterResource
    {
      get
      {
        return kerningPairs;
      }

      set
      {
        kerningPairs = value;
      }
    }

    internal static ServerAttribute BatchBuildNode(Stream handler, uint syncObjectLength, ushort unitsPerEm)
    {
      long position = handler.Position;

      ServerAttribute subtable = new ServerAttribute();
      if (syncObjectLength > 0)
      {
        subtable.IsValid = position + syncObjectLength <= handler.Length;
      }

      subtable.version = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid);
      subtable.length = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid);

      ushort coverage = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid);
      // The low four coverage bits are separate flags and the high byte is the subtable format, so
      // coverage 0x0001 means horizontal, format 0.
      subtable.horizontal = (coverage & 0x0001) == 0x0001;
      subtable.minimum = (coverage & 0x0002) == 0x0002;
      subtable.crossStream = (coverage & 0x0004) == 0x0004;
      subtable.overrideValue = (coverage & 0x0008) == 0x0008;
      subtable.format = (byte)(coverage >> 8);

      if (subtable.format == 0)
      {
        // The length covers a 6-byte subtable header and an 8-byte format-0 header, followed by
        // 6-byte pairs. A length of 614 therefore allows (614 - 14) / 6 = 100 pairs, and a larger
        // declared count is clamped to that.
        UInt16 maxPairs = (ushort)((subtable.length - 6 - 8) / 6);
        UInt16 numPairs = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid);
        if (numPairs > maxPairs)
        {
          numPairs = maxPairs;
        }


        // Skips the three unsigned search fields that follow the pair count, so the next read
        // starts at the first pair.
        long pos = handler.Seek(6, SeekOrigin.Current);

        for (int j = 0; j < numPairs; ++j)
        {
          UInt16 left = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid); // Left glyph index
          UInt16 right = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref subtable.isValid); // Right glyph index
          Int16 value = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ChangeSelection(handler, ref subtable.isValid); // Kerning value
          // -150 at 2048 per em gives -73.24 + 0.5 = -72.74, which the cast truncates to -72.
          value = (short)(value * 1000d / unitsPerEm + 0.5);
          // Left 0x0024 and right 0x0039 pack to key 0x00240039; a repeated pair overwrites the
          // earlier value.
          subtable.RegisterResource[((uint)left << 16) + right] = value;
        }
      }

      return subtable;
    }
  }
}
