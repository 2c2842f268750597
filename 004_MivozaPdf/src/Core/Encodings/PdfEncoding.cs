/*
 * Defines the base glyph encoding and three ways to build one: from a binary stream, from a PDF
 * encoding name, or from an encoding dictionary. CreateEncoding reads a text header line and then
 * four-byte code-to-Unicode records. QuoteNode resolves a name through EnableToolbox, or resolves
 * a dictionary's BaseEncoding and then applies its Differences array. Each factory returns a
 * subclass whose overrides fill in the virtual members, which map nothing in this base class.
 */
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Encodings
{
  public class PdfEncoding
  {
    string encodingName;

    public PdfEncoding()
    {
    }

    public static PdfEncoding CreateEncoding(Stream stream)
    {
      NetStandard.DriveHelper encoding = new NetStandard.DriveHelper();

      // The header line may hold at most 32 bytes before its newline; reaching end of stream or a
      // 33rd byte throws InvalidDataException.
      byte[] buffer = new byte[32];
      int length = 0;
      int value;

      while((value = stream.ReadByte()) != '\n')
      {
        if(value == -1 || length == buffer.Length)
          throw new InvalidDataException("Invalid encoding header.");

        buffer[length++] = (byte) value;
      }

      // The last byte before the newline is dropped (length - 1), so a header ending in CR LF
      // loses its carriage return; the name is decoded with StoreSettings.SaveStore.
      encoding.ExitImage = NetStandard.StoreSettings.SaveStore.IncreasePath(buffer, 0, length - 1);

      int code = 0;
      int unicode = 0;

      // Each record is a big-endian code followed by a big-endian UTF-16 unit: bytes 00 41 00 61
      // map code 65 to "a". Reading stops at the first read that returns fewer than four bytes.
      while(stream.Read(buffer, 0, 4) == 4)
      {
        code = buffer[0] * 256 + buffer[1];
        unicode = buffer[2] * 256 + buffer[3];

        encoding.ShowReference(code, ((char) unicode).ToString());
      }

      return encoding;
    }

    /// <summary>
    /// Maps a PDF name, leading slash included, to an encoding: /MacRomanEncoding gives
    /// GroupDesigner, /Identity-H and the listed Uni CMaps give StreamScope, and /WinAnsiEncoding
    /// or any unknown name keeps StoreSettings.
    /// </summary>
    internal static PdfEncoding EnableToolbox(string name)
    {
      PdfEncoding encoding = new NetStandard.StoreSettings();

      switch(name)
      {
        case "/WinAnsiEncoding":
          break;

        case "/MacRomanEncoding":
          encoding = new NetStandard.GroupDesigner();
          break;

        case "/Identity-H":
        case "/UniJIS-UCS2-H":
        case "/UniJIS-UTF16-H":
        case "/UniKS-UCS2-H":
        case "/UniKS-UTF16-H":
        case "/UniCNS-UCS2-H":
        case "/UniCNS-UTF16-H":
        case "/UniGB-UCS2-H":
        case "/UniGB-UTF16-H":
          encoding = new NetStandard.StreamScope();
          break;
      }

      return encoding;
    }

    internal static PdfEncoding QuoteNode(PdfCosObject node)
    {
      PdfEncoding encoding = new NetStandard.StoreSettings();
      PdfCosName name = node as PdfCosName;

      if(name != null)
      {
        encoding = EnableToolbox(name.Value);
        return encoding;
      }

      PdfCosDictionary dictionary = node as PdfCosDictionary;

      if(dictionary == null)
        return encoding;

      name = dictionary[PdfNames.BaseEncoding] as PdfCosName;

      if(name != null)
        encoding = EnableToolbox(name.Value);

      // In Differences, a number sets the code, and each name after it is mapped to that code. The
      // slash is stripped before the glyph-list lookup, and a name that is only a slash is
      // skipped.
      PdfCosArray array = dictionary[PdfNames.Differences] as PdfCosArray;

      if(array != null)
      {
        int code = 0;

        for(int index = 0; index < array.Length; ++index)
        {
          if(array[index] is PdfCosNumber number)
            code = (int) number.Value;

          if(array[index] is PdfCosName glyphName && glyphName.Value.Length > 1)
          {
            char ch = (char) PdfAdobeGlyphList.LookupGlyphCode(glyphName.Value.Substring(1));
            encoding.ShowReference(code, ch.ToString());
          }
        }
      }

      return encoding;
    }

    internal string ExitImage
    {
      get
      {
        return encodingName;
      }
      set
      {
        encodingName = value;
      }
    }

    internal virtual void ShowReference(int code, string text)
    {
    }

    internal virtual int SelectReference(char character)
    {
      return -1;
    }

    internal virtual char[] SplitPackage(int code)
    {
      return null;
    }

    internal virtual byte[] SplitProject(string text)
    {
      return null;
    }

    internal virtual int SplitProject(string text, byte[] buffer)
    {
      return 0;
    }

    internal string IncreasePath(byte[] data)
    {
      return data != null ? this.IncreasePath(data, 0, data.Length) : (string) null;
    }

    internal virtual string IncreasePath(byte[] data, int offset, int count)
    {
      return null;
    }

    internal virtual bool CopyResource(string text)
    {
      return true;
    }

    /// <summary>
    /// Returns true when some character of text has no code in a new StoreSettings encoding; null,
    /// empty or fully mapped text gives false.
    /// </summary>
    internal static bool DisposeEmulator(string text)
    {
      if(text == null)
        return false;

      NetStandard.StoreSettings encoding = new NetStandard.StoreSettings();

      for(int index = 0; index < text.Length; ++index)
      {
        if(encoding.SelectReference(text[index]) == -1)
          return true;
      }

      return false;
    }
  }
}
