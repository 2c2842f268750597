/*
 * Encoding that maps nothing: added codes are discarded, character lookup returns -1, and the
 * encode and decode members return null or 0. CopyResource is not overridden, so it still reports
 * any text as encodable.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
  internal class ReferenceFactory : PdfEncoding
  {
    public ReferenceFactory()
    {
    }

    internal override void ShowReference(int code, string text)
    {
    }

    internal override int SelectReference(char character)
    {
      return -1;
    }

    internal override char[] SplitPackage(int code)
    {
      return null;
    }

    internal override byte[] SplitProject(string text)
    {
      return null;
    }

    internal override int SplitProject(string text, byte[] buffer)
    {
      return 0;
    }

    internal override string IncreasePath(byte[] data, int offset, int count)
    {
      return null;  
    }
  }
}
