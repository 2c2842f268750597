/*
 * Parses the font header table from the stream's current position into properties, chiefly
 * UnitsPerEm and the glyph bounding box XMin to YMax. Every read helper receives the table's
 * isValid field by reference, so all the reads share one validity flag. The calls follow the fixed
 * on-disk layout, so each field depends on all the earlier ones having been consumed first.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfHeadTable : OtfTable
  {
    internal OtfHeadTable()
    {
      tag = OtfTableTag.Head;
    }

    internal ushort ChangeEditor { get; set; }

    internal ushort SortStream { get; set; }

    internal double ShowDevice { get; set; }

    internal uint SaveReference { get; set; }

    internal uint DeployAssembly { get; set; }

    internal ushort ResolveReference { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public ushort UnitsPerEm { get; set; }

    internal double PrintPartition { get; set; }

    internal double EditReference { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public Int16 XMin { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public Int16 YMin { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public Int16 XMax { get; set; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public Int16 YMax { get; set; }

    internal ushort BatchBuildNetwork { get; set; }

    internal ushort ChangeImage { get; set; }

    internal Int16 ShowSymbol { get; set; }
    internal Int16 SortDomain { get; set; }
    internal Int16 ProcessContext { get; set; }

    internal static OtfHeadTable BatchBuildNode(Stream handler, UInt32 syncObjectLength)
    {
      long position = handler.Position;

      OtfHeadTable table = new OtfHeadTable();
      // The end-of-stream check runs only for a positive length; with length 0 the flag keeps
      // whatever value the base class starts with.
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }


      table.ChangeEditor = OtfTable.Attach(handler, ref table.isValid);
      table.SortStream = OtfTable.Attach(handler, ref table.isValid);
      table.ShowDevice = OtfTable.JoinPartition(handler, ref table.isValid);

      table.SaveReference = OtfTable.JoinDomain(handler, ref table.isValid);
      table.DeployAssembly = OtfTable.JoinDomain(handler, ref table.isValid);
      table.ResolveReference = OtfTable.Attach(handler, ref table.isValid);
      table.UnitsPerEm = OtfTable.Attach(handler, ref table.isValid);

      // The created and modified timestamps take four 32-bit words; they are read into locals and
      // not kept, and reading them is what brings the following bounding box fields onto the right
      // bytes.
      UInt32 createdTimestampValueHigh = OtfTable.JoinDomain(handler, ref table.isValid);
      UInt32 createdTimestampValueLow = OtfTable.JoinDomain(handler, ref table.isValid);
      UInt32 modifiedTimestampValueHigh = OtfTable.JoinDomain(handler, ref table.isValid);
      UInt32 modifiedTimestampValueLow = OtfTable.JoinDomain(handler, ref table.isValid);

      // The bounding box stays in signed font units, unlike the hhea and hmtx values, which are
      // rescaled to a 1000-unit em.
      table.XMin = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.YMin = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.XMax = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.YMax = OtfTable.ChangeSelection(handler, ref table.isValid);

      // The tail of the header is two unsigned words followed by three signed ones, in this order.
      table.BatchBuildNetwork = OtfTable.Attach(handler, ref table.isValid);
      table.ChangeImage = OtfTable.Attach(handler, ref table.isValid);

      table.ShowSymbol = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.SortDomain = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.ProcessContext = OtfTable.ChangeSelection(handler, ref table.isValid);

      return table;
    }
  }

}
