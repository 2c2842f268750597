/*
 * Reads the naming table to find a font's family and PostScript names. BatchBuildNode first reads
 * the header and every PageStream record in sequence. It then seeks to each record's string, found
 * at the table start plus the storage offset plus the record's own offset, and decodes it. Name ID
 * 1 fills PrintStore and ID 6 fills ShowTextFile; since the literal "Unknown" marks an unset name,
 * the first match for each wins, and the scan stops once both are set.
 */
using System.IO;
using System.Text;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
  internal class ToolboxResolver : OtfTable
  {
    /// <summary>
    /// Backs ShowTextFile, the PostScript name; a name actually spelled "Unknown" would be treated
    /// as not found.
    /// </summary>
    private string categoryCollection;
    /// <summary>
    /// Backs PrintStore, the family name, with the same "Unknown" convention.
    /// </summary>
    private string colorMap;

    internal ToolboxResolver()
    {
      tag = OtfTableTag.Name;
      categoryCollection = "Unknown";
      colorMap = "Unknown";
    }

    internal string ShowTextFile
    {
      get
      {
        return categoryCollection;
      }
      set
      {
        categoryCollection = value;
      }
    }

    internal string PrintStore
    {
      get
      {
        return colorMap;
      }
      set
      {
        colorMap = value;
      }
    }

    internal ushort OrderTreeNode { get; set; }

    internal ushort GenerateOptions { get; set; }

    internal ushort CloseControl { get; set; }

    internal PageStream[] JoinGroup { get; set; }

    internal static ToolboxResolver BatchBuildNode(Stream handler, uint syncObjectLength)
    {
      long position = handler.Position;

      ToolboxResolver table = new ToolboxResolver();
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }

      table.OrderTreeNode = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref table.isValid);
      table.GenerateOptions = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref table.isValid);
      table.CloseControl = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref table.isValid);
      // GenerateOptions is the record count and CloseControl is the offset of string storage from
      // the table start; records are parsed with length 0, so they get no bounds check.
      table.JoinGroup = new PageStream[table.GenerateOptions];
      for (int i = 0; i < table.GenerateOptions; ++i)
      {
        table.JoinGroup[i] = PageStream.BatchBuildNode(handler, 0);
      }

      for (int i = 0; i < table.GenerateOptions; ++i)
      {
        int platformID = table.JoinGroup[i].ChangeComponent;
        ushort nameID = table.JoinGroup[i].UpdateForm;
        int nameStringLength = table.JoinGroup[i].BatchBuildClient;
        int nameStringOffset = table.JoinGroup[i].DisconnectStore;

        // All records must be read before this loop, because each seek moves the stream away from
        // the record array.
        long ofs = handler.Seek(position + table.CloseControl + nameStringOffset, SeekOrigin.Begin);
        byte[] buffer = new byte[nameStringLength];
        int result = handler.Read(buffer, 0, nameStringLength);

        // Even-length strings are decoded as big-endian UTF-16; odd-length ones cannot be whole
        // UTF-16 units and go to StoreSettings.SaveStore.IncreasePath instead.
        string nameString = nameStringLength % 2 == 0 ? Encoding.BigEndianUnicode.GetString(buffer, 0, buffer.Length) : StoreSettings.SaveStore.IncreasePath(buffer, 0, buffer.Length);

        // Any platform other than 0 or 3 is decoded with IncreasePath regardless of length,
        // replacing the choice made above.
        if (platformID != 0 && platformID != 3)
        {
          nameString = StoreSettings.SaveStore.IncreasePath(buffer, 0, buffer.Length);
        }

        if (nameID == 1) // Family name
        {
          if (table.colorMap == "Unknown")
          {
            table.colorMap = nameString;
          }
        }

        if (nameID == 6) // Postscript name
        {
          if (table.categoryCollection == "Unknown")
          {
            table.categoryCollection = nameString;
          }
        }

        // Once both names are set, the remaining records are not visited.
        if (table.colorMap != "Unknown" && table.categoryCollection != "Unknown")
        {
          break;
        }
      }

      // With no PostScript name the family name is used instead; if neither was found, both stay
      // "Unknown".
      if (table.categoryCollection == "Unknown")
      {
        table.categoryCollection = table.colorMap;
      }

      // Spaces are removed only from ShowTextFile, so a family of "Demo Serif" gives "DemoSerif"
      // there while PrintStore keeps the space.
      table.categoryCollection = table.categoryCollection.Replace(" ", "");

      return table;
    }
  }

  /// <summary>
  /// One naming-table record of six unsigned words read in order. The name parser uses
  /// ChangeComponent as the platform, UpdateForm as the name ID, BatchBuildClient as the string
  /// length in bytes, and DisconnectStore as the offset into string storage.
  /// </summary>
  internal class PageStream : OtfTable
  {
    internal PageStream()
    {
    }

    internal ushort ChangeComponent { get; set; }

    internal ushort RebuildClient { get; set; }

    internal ushort PublishControl { get; set; }

    internal ushort UpdateForm { get; set; }

    internal ushort BatchBuildClient { get; set; }

    internal ushort DisconnectStore { get; set; }

    internal static PageStream BatchBuildNode(Stream handler, int syncObjectLength)
    {
      long position = handler.Position;

      PageStream nameRecord = new PageStream();
      if (syncObjectLength > 0)
      {
        nameRecord.IsValid = position + syncObjectLength <= handler.Length;
      }

      nameRecord.ChangeComponent = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      // RebuildClient and PublishControl fill the two slots between platform and name ID, and the
      // name parser does not use them.
      nameRecord.RebuildClient = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      nameRecord.PublishControl = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      nameRecord.UpdateForm = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      nameRecord.BatchBuildClient = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      nameRecord.DisconnectStore = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.Attach(handler, ref nameRecord.isValid);
      return nameRecord;
    }
  }
}
