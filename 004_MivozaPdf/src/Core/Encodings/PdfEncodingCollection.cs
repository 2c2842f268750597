using System.Collections.ObjectModel;
using Mivoza.Pdf.NetStandard;

#nullable disable
namespace Mivoza.Pdf.Core.Encodings
{
  /// <summary>
  /// Represents a collection of glyph encodings.
  /// </summary>
  public class PdfEncodingCollection : Collection<PdfEncoding>
  {
    internal PdfEncodingCollection()
    {
    }
  }
}
