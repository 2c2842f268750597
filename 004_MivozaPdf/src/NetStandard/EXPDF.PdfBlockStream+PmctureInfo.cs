/*
 * Pairs a Stream with a 65536-byte array. firstName is the fill position and uriCollection the
 * count of bytes to write. SplitMenu writes that many, resets both to zero, and always returns
 * true.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
  internal class BookmarkSettings {
    internal Byte[] handler;
    internal Int32 syncObjectLength;
    internal Int32 firstName = 0;
    internal Int32 uriCollection = 0;
    private Stream stream;

    internal BookmarkSettings(Stream stream) {
      this.stream = stream;
      this.syncObjectLength = 65536;
      this.handler = new Byte[this.syncObjectLength];
      this.firstName = 0;
      this.uriCollection = 0;
    }

    internal Boolean SplitMenu() {
      if (this.uriCollection > 0) {
        this.stream.Write(this.handler, 0, this.uriCollection);
        this.uriCollection = 0;
        this.firstName = 0;
      }
      return true;
    }
  }
}
