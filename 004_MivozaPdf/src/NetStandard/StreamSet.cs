/*
 * PDF stream object whose body comes from a .NET Stream and is written at save time by the
 * firstVersion callback. Its Length entry is a ProcessInvoker around a number. That number is set
 * only after the body is written, from the difference of writer positions. After writing, the
 * source stream is disposed when BuildSymbol is true.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

#nullable disable
namespace Mivoza.Pdf.NetStandard
{
  internal class StreamSet : PdfCosStream
  {
    protected Stream uri;
    private bool disposeContent;
    internal MethodEventArgs firstVersion;

    internal StreamSet(Stream content, bool disposeContent)
    {
      this.uri = content;
      this.disposeContent = disposeContent;
      // WriteNoCheck casts the Length entry back to this ProcessInvoker and its number, so the
      // entry must not be replaced with another object.
      PdfCosObject pdfCosObject = (PdfCosObject) new ProcessInvoker((PdfCosObject) new PdfCosNumber());
      this[PdfNames.Length] = pdfCosObject;
    }

    internal bool BuildSymbol
    {
      get => this.disposeContent;
      set => this.disposeContent = value;
    }

    public override string ToString()
    {
      // For object 5, generation 0, this gives "5 0 obj", the dictionary text, and a stream whose
      // body is shown as "...".
      return string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj", (object) this.RebuildMethod, (object) this.CopyPciture, (object) base.ToString());
    }

    internal override void Save(MenuContext saveContext, long objectNumber)
    {
      // Skipped when ViewMemory is false and the context's ShowReference flag is set, or when the
      // stream was already saved in this context.
      if (!this.ViewMemory && saveContext.ShowReference || saveContext.IncreaseDrive == this.saveContextID)
        return;
      this.WriteNoCheck(saveContext, objectNumber);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void WriteNoCheck(object saveContextObj, long objectNumber)
    {
      MenuContext saveContext = saveContextObj as MenuContext;
      this.saveContextID = saveContext.IncreaseDrive;
      saveContext.SplitProject[this.RebuildMethod] = saveContext.SelectReference.Position;
      StreamSite.SearchBuilder(saveContext.SelectReference, this.RebuildMethod);
      saveContext.SelectReference.Write(PdfCosObject.dataEnabled, 0, PdfCosObject.logLength);
      this.CloneNode(saveContext, this.RebuildMethod);
      saveContext.SelectReference.Write(PdfCosObject.categoryMap, 0, PdfCosObject.timerInitialized);
      // Length is the difference of the positions taken before and after the callback; with no
      // callback it is 0.
      long position1 = saveContext.SelectReference.Position;
      if (this.firstVersion != null)
        this.firstVersion(this.uri, saveContext, this.RebuildMethod);
      long position2 = saveContext.SelectReference.Position;
      saveContext.SelectReference.Write(PdfCosObject.lineDisposed, 0, PdfCosObject.parentLog);
      saveContext.SelectReference.Write(PdfCosObject.lastContainer, 0, PdfCosObject.propStoreID);
      ((this[PdfNames.Length] as ProcessInvoker).CloseFile as PdfCosNumber).Value = (double) (position2 - position1);
      if (!this.disposeContent)
        return;
      this.uri.Dispose();
    }
  }
}
