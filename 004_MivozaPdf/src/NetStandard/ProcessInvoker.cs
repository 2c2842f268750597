/*
 * Wraps a COS value as an indirect object with its own object and generation numbers. Three
 * context ids, compared with the save context's IncreaseDrive, make numbering, processing and
 * saving happen once per save pass. Save records the writer position under the object number in
 * saveContext.SplitProject, then writes the object header through StreamSite.SearchBuilder and
 * fixed bytes around the wrapped value.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;

#nullable disable
namespace Mivoza.Pdf.NetStandard
{
  internal class ProcessInvoker : PdfCosObject, DomainTable
  {
    private PdfCosObject value;
    private long objectNumber;
    private long generationNumber;
    private int numberContextId;
    private int processContextId;
    /// <summary>
    /// All ids start at zero, so a context whose IncreaseDrive is zero counts as already handled.
    /// </summary>
    private int saveContextId;

    internal ProcessInvoker(PdfCosObject node)
    {
      this._type = PdfCosObjectType.CosContainer;
      this.value = node;
    }

    internal PdfCosObject CloseFile => this.value;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public long Number
    {
      get => this.RebuildMethod;
      // The public setter discards the value; numbers are set through RebuildMethod or the assign
      // methods.
      set
      {
      }
    }

    internal long RebuildMethod
    {
      get => this.objectNumber;
      set => this.objectNumber = value;
    }

    internal long CopyPciture
    {
      get => this.generationNumber;
      set => this.generationNumber = value;
    }

    /// <summary>
    /// Numbers the object once per context: with context 3 and nextNumber 10, the object gets 10
    /// and 11 is returned, while a second call in context 3 returns its argument unchanged.
    /// </summary>
    internal long GenerateAssistant(MenuContext saveContext, long nextNumber)
    {
      if (saveContext.IncreaseDrive != this.numberContextId)
      {
        this.numberContextId = saveContext.IncreaseDrive;
        this.objectNumber = nextNumber;
        ++nextNumber;
      }
      return nextNumber;
    }

    /// <summary>
    /// Returns true only on the first call for a context, so callers visit the object once per
    /// pass.
    /// </summary>
    public bool ProcessObject(object saveContext)
    {
      MenuContext menuContext = saveContext as MenuContext;
      int num = this.processContextId != menuContext.IncreaseDrive ? 1 : 0;
      this.processContextId = menuContext.IncreaseDrive;
      return num != 0;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public long AssignObjectNumber(object saveContext, long objectNumber)
    {
      return this.GenerateAssistant(saveContext as MenuContext, objectNumber);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public long AssignObjectNumberNoCheck(object saveContext, long objectNumber)
    {
      // Assigns the number even if one was already given in this context.
      this.numberContextId = (saveContext as MenuContext).IncreaseDrive;
      this.objectNumber = objectNumber;
      return objectNumber = objectNumber + 1L;
    }

    internal override void Save(MenuContext saveContext, long objectNumber)
    {
      if (saveContext.IncreaseDrive == this.saveContextId)
        return;
      this.saveContextId = saveContext.IncreaseDrive;
      saveContext.SplitProject[this.objectNumber] = saveContext.SelectReference.Position;
      StreamSite.SearchBuilder(saveContext.SelectReference, this.objectNumber);
      saveContext.SelectReference.Write(PdfCosObject.dataEnabled, 0, PdfCosObject.logLength);
      this.CloseFile.Save(saveContext, this.objectNumber);
      saveContext.SelectReference.Write(PdfCosObject.lastContainer, 0, PdfCosObject.propStoreID);
    }

    /// <summary>
    /// Write and WriteNoCheck both call Save, which still skips an object already saved in this
    /// context.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Write(object saveContext, long objectNumber)
    {
      this.Save(saveContext as MenuContext, objectNumber);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void WriteNoCheck(object saveContext, long objectNumber)
    {
      this.Save(saveContext as MenuContext, objectNumber);
    }
  }
}
