/*
 * Parses the horizontal header table and exposes most of its metrics both raw and rescaled to a
 * 1000-unit em. The constructor keeps the em size the caller passes in, and each scaled getter
 * multiplies a raw field by 1000 and divides by that size. The caller must therefore know units
 * per em before it builds this table.
 */
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OtfHheaTable : OtfTable
  {
    /// <summary>
    /// Divisor for every scaled getter; it is set once in the constructor and never changed.
    /// </summary>
    private int unitsPerEm;

    internal OtfHheaTable(int unitsPerEm)
    {
      tag = OtfTableTag.Hhea;
      this.unitsPerEm = unitsPerEm;
    }

    internal ushort ChangeEditor { get; set; }

    internal ushort SortStream { get; set; }

    ///<Summary>
    /// Distance from baseline of highest ascender
    ///</Summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public short Ascender { get; set; }

    internal int FormatDevice
    {
      get
      {
        // Integer arithmetic truncates toward zero: Ascender 1854 at 2048 units per em gives
        // 1854000 / 2048 = 905. A unitsPerEm of 0 makes every scaled getter throw
        // DivideByZeroException.
        return Ascender * 1000 / unitsPerEm;
      }
    }

    ///<Summary>
    /// Distance from baseline of lowest descender
    ///</Summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public short Descender { get; set; }

    internal int AllocateProject
    {
      get
      {
        // Truncation toward zero also holds for negative values: Descender -434 at 2048 per em
        // gives -434000 / 2048 = -211, not -212.
        return Descender * 1000 / unitsPerEm;
      }
    }

    ///<Summary>
    /// typographic line gap
    ///</Summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public short LineGap { get; set; }

    internal int SearchStore
    {
      get
      {
        return LineGap * 1000 / unitsPerEm;
      }
    }

    ///<Summary>
    /// must be result of glyph with the greatest advance width
    ///</Summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ushort AdvanceWidthMax { get; set; }

    internal int ExtractServer
    {
      get
      {
        // The unsigned value is promoted to int before the multiplication, and 65535 * 1000 still
        // fits in an int.
        return AdvanceWidthMax * 1000 / unitsPerEm;
      }
    }

    internal short CloneClient { get; set; }

    internal int UnregisterLine
    {
      get
      {
        return CloneClient * 1000 / unitsPerEm;
      }
    }

    internal short InsertProject { get; set; }

    internal int ToggleResource
    {
      get
      {
        return InsertProject * 1000 / unitsPerEm;
      }
    }

    internal short HideDatabase { get; set; }

    internal int SaveNode
    {
      get
      {
        return HideDatabase * 1000 / unitsPerEm;
      }
    }

    internal short DeployMethod { get; set; }

    internal short FormatAssembly { get; set; }

    internal short DisposeProcess { get; set; }

    internal short InsertSelection { get; set; }

    internal short FormatComponent { get; set; }

    internal short UpdateTemplate { get; set; }

    internal short SearchMenuItem { get; set; }

    internal short CleanConnection { get; set; }

    internal ushort DisposeBitmap { get; set; }

    internal static OtfHheaTable BatchBuildNode(Stream handler, uint syncObjectLength, int unitsPerEm)
    {
      long position = handler.Position;

      OtfHheaTable table = new OtfHheaTable(unitsPerEm);
      if (syncObjectLength > 0)
      {
        table.IsValid = position + syncObjectLength <= handler.Length;
      }

      // Reads follow the on-disk order, so adding, dropping or reordering a call shifts every
      // later property; the fields from DeployMethod through CleanConnection are kept raw with no
      // scaled getter.
      table.ChangeEditor = OtfTable.Attach(handler, ref table.isValid);
      table.SortStream = OtfTable.Attach(handler, ref table.isValid);

      table.Ascender = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.Descender = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.LineGap = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.AdvanceWidthMax = OtfTable.Attach(handler, ref table.isValid);
      table.CloneClient = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.InsertProject = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.HideDatabase = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.DeployMethod = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.FormatAssembly = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.DisposeProcess = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.InsertSelection = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.FormatComponent = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.UpdateTemplate = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.SearchMenuItem = OtfTable.ChangeSelection(handler, ref table.isValid);
      table.CleanConnection = OtfTable.ChangeSelection(handler, ref table.isValid);
      // DisposeBitmap is the last field and, unlike the signed values just before it, is read as
      // unsigned.
      table.DisposeBitmap = OtfTable.Attach(handler, ref table.isValid);

      return table;
    }
  }
}
