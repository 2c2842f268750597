/*
 * Single-byte table encoding in which position i pairs character uri[i] with byte code
 * lastName[i], and every lookup goes through that position. Encoding searches uri for a character,
 * decoding searches lastName for a byte, and ShowReference rewrites the character at a code's
 * position. Every member reads uri, which this class never assigns.
 */
using System;
using Mivoza.Pdf.Core.Encodings;

#nullable disable
namespace Mivoza.Pdf.NetStandard
{
  internal class ActivityFactory : PdfEncoding
  {
    protected string uri;
    protected byte[] lastName;

    /// <summary>
    /// All 256 codes start as zero, so a search for byte 0 finds position 0 until the table is
    /// filled.
    /// </summary>
    internal ActivityFactory() => this.lastName = new byte[256];

    internal override void ShowReference(int code, string text)
    {
      // The code is truncated to a byte, and only the first position holding it is rewritten;
      // codes not in the table are ignored.
      int num = Array.IndexOf<byte>(this.lastName, (byte) code);
      if (num == -1)
        return;
      string str1 = this.uri.Substring(0, num);
      string str2 = this.uri.Substring(num + 1);
      this.uri = str1 + text + str2;
    }

    internal override int SelectReference(char character)
    {
      return this.uri.IndexOf(character);
    }

    internal override char[] SplitPackage(int code)
    {
      return new char[1]
      {
        this.uri[Array.IndexOf<byte>(this.lastName, (byte) code)]
      };
    }

    internal override byte[] SplitProject(string text)
    {
      if (text == null)
        return (byte[]) null;
      byte[] numArray = new byte[text.Length];
      for (int position = 0; position < text.Length; ++position)
      {
        int index = this.uri.IndexOf(text[position]);
        // An unmapped character up to U+00FF is written as its own value and anything higher as a
        // space: 'é' gives 0xE9, '€' gives 0x20.
        numArray[position] = index >= 0 ? this.lastName[index] : (text[position] <= 'ÿ' ? (byte) text[position] : (byte) 32);
      }
      return numArray;
    }

    internal override int SplitProject(
      string text,
      byte[] buffer)
    {
      if (string.IsNullOrEmpty(text))
        return 0;
      // Writes at most buffer.Length bytes and returns the count written; null or empty text
      // writes nothing.
      int num = Math.Min(text.Length, buffer.Length);
      for (int position = 0; position < num; ++position)
      {
        int index = this.uri.IndexOf(text[position]);
        buffer[position] = index >= 0 ? this.lastName[index] : (text[position] <= 'ÿ' ? (byte) text[position] : (byte) 32);
      }
      return num;
    }

    internal override string IncreasePath(byte[] data, int offset, int count)
    {
      if (data == null)
        return (string) null;
      char[] chArray = new char[count];
      for (int index = offset; index < offset + count; ++index)
      {
        int num = Array.IndexOf<byte>(this.lastName, data[index]);
        chArray[index - offset] = this.uri[num];
      }
      return new string(chArray);
    }

    internal override bool CopyResource(string text)
    {
      if (text != null)
      {
        for (int index = 0; index < text.Length; ++index)
        {
          if (this.uri.IndexOf(text[index]) == -1)
            return false;
        }
      }
      return true;
    }
  }
}
