/*
 * Exposes a caller-supplied list of color spaces as a read-only collection that only this assembly
 * can construct.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics
{
  /// <summary>Represents collection of PdfColorSpace.</summary>
  public class PdfColorSpaceCollection : ReadOnlyCollection<PdfColorSpace>
  {
    internal PdfColorSpaceCollection(IList<PdfColorSpace> colorSpaces)
      : base(colorSpaces)
    {
    }
  }
}
