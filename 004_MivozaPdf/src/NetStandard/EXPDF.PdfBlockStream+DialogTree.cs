/*
 * Moves data between a Stream and a BuilderStack codec that only works on in-memory buffers.
 * SplitProject reads the stream into a 16384-byte work buffer and lets the codec fill the caller's
 * array. IncreasePath hands the caller's bytes to the codec and writes what it produces to the
 * stream, and ShowReference drains the rest at the end. The mode picks QuoteNode or
 * DetachDockingPane for every step, and SelectMenuItem closes the codec and drops it.
 * EmulatorStack turns a whole stream into a page image, optionally seeded with JBIG2Globals data,
 * and inverts every byte.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard {
  internal class DialogTree {
    /// <summary>
    /// Built lazily by Codec. As the methods below set it, handler, syncObjectLength and firstName
    /// are the input buffer, offset and byte count, and containerAvailable, nextAddress and uri are
    /// the output buffer, offset and space left.
    /// </summary>
    private BuilderStack codec;
    /// <summary>
    /// Set once stream.Read returns 0 in SplitProject; after that the stream is never read again.
    /// </summary>
    private bool endOfInput;
    private PcitureService flushMode;
    private DriveEditor mode;
    private PathFactory level;
    private byte[] workBuffer;
    private Stream stream;
    private XmlFileType strategy;
    private int bufferSize = 0x4000;

    internal DialogTree(Stream stream, DriveEditor mode, PathFactory level) {
      this.flushMode = PcitureService.handler;
      this.stream = stream;
      this.mode = mode;
      this.level = level;
      // Reading Codec here forces the codec to exist, so SplitProject, which uses the codec field
      // directly, finds it set. A firstName of 0 marks the input as empty, so the first read
      // refills it.
      this.Codec.firstName = 0;
    }

    private BuilderStack Codec {
      get {
        if (codec == null) {
          codec = new BuilderStack();
          // The mode decides the setup: SaveStore(true) for syncObjectLength, otherwise strategy
          // and level through BatchBuildTemplate.
          if (this.mode == DriveEditor.syncObjectLength) {
            codec.SaveStore(true);
          } else {
            codec.propStoreHeader = this.strategy;
            codec.BatchBuildTemplate(level, true);
          }
        }
        return codec;
      }
    }

    private byte[] WorkBuffer {
      get {
        if (workBuffer == null) {
          workBuffer = new byte[bufferSize];
        }
        return workBuffer;
      }
    }

    internal Int32 SplitProject(byte[] buffer, Int32 offset, Int32 count) {
      if (count == 0) return 0;
      // In the QuoteNode mode nothing more can come once input has ended, so reads return 0 at
      // once. The other mode keeps calling the codec to drain what it holds.
      if (this.endOfInput && this.mode != DriveEditor.syncObjectLength) return 0;
      if (buffer == null) throw new ArgumentNullException("buffer");
      if (count < 0) throw new ArgumentOutOfRangeException("count");
      if (offset < buffer.GetLowerBound(0)) throw new ArgumentOutOfRangeException("offset");
      if (offset + count > buffer.GetLength(0)) throw new ArgumentOutOfRangeException("count");

      Int32 result = 0;

      // The caller's array becomes the output target, and uri counts down from count as bytes are
      // written.
      this.codec.containerAvailable = buffer;
      this.codec.nextAddress = offset;
      this.codec.uri = count;
      this.codec.handler = WorkBuffer;
      do {
        // Refill only when the codec has used up all input; the input offset goes back to 0
        // because the work buffer is refilled from its start.
        if (this.codec.firstName == 0 && !this.endOfInput) {
          this.codec.syncObjectLength = 0;
          this.codec.firstName =
            stream.Read(workBuffer, 0, workBuffer.Length);
          if (this.codec.firstName == 0) {
            this.endOfInput = true;
          }
        }
        if (this.mode != DriveEditor.syncObjectLength) {
          result = this.codec.QuoteNode(this.flushMode);
        } else {
          result = this.codec.DetachDockingPane(this.flushMode);
        }
        // Any result other than 0 or 1, including -5 after the stream has ended, makes the read
        // return 0 instead of a byte count.
        if (this.endOfInput && result == -5) {
          return 0;
        }
        if (result != 0 && result != 1) {
          return 0;
        }
        // Stops when input ended or the codec returned 1 without writing a byte, so the loop
        // cannot spin without progress.
        if ((this.endOfInput || result == 1) && this.codec.uri == count) {
          break;
        }
      } while (this.codec.uri > 0 && (!this.endOfInput && result == 0));

      // With output room left at end of input, one last QuoteNode call with
      // PcitureService.containerAvailable lets the codec emit what it still holds.
      if (this.codec.uri > 0) {
        if (this.endOfInput && this.mode != DriveEditor.syncObjectLength) {
          result = this.codec.QuoteNode(PcitureService.containerAvailable);
          if (result != 0 && result != 1) {
            return 0;
          }
        }
      }
      // Bytes written equal the room used: for example, count 100 with uri left at 40 returns 60.
      result = count - this.codec.uri;
      return result;
    }

    internal Int32 IncreasePath(byte[] buffer, Int32 offset, Int32 count) {
      if (count == 0) return 0;
      // The caller's bytes become the codec input; every pass gives the codec the whole work
      // buffer as output.
      this.Codec.handler = buffer;
      this.codec.syncObjectLength = offset;
      this.codec.firstName = count;

      Boolean done = false;
      do {
        this.codec.containerAvailable = WorkBuffer;
        this.codec.nextAddress = 0;
        this.codec.uri = workBuffer.Length;
        Int32 result = (this.mode != DriveEditor.syncObjectLength) ? this.codec.QuoteNode(this.flushMode) : this.codec.DetachDockingPane(this.flushMode);
        if (result != 0 && result != 1) {
          return 0;
        }
        stream.Write(workBuffer, 0, workBuffer.Length - this.codec.uri);
        // A full work buffer (uri 0) forces another pass. The loop ends when all input is consumed
        // and the codec left room, or when a pass produced nothing.
        done = (this.codec.firstName == 0 && this.codec.uri != 0) || workBuffer.Length - this.codec.uri == 0;
      } while (!done);

      // Returns how many input bytes the codec did not consume; 0 when it took them all.
      return this.codec.firstName;
    }

    /// <summary>
    /// Drains the codec with PcitureService.containerAvailable until a pass leaves output room or
    /// writes nothing; returns at once if no codec was ever built.
    /// </summary>
    internal void ShowReference() {
      if (codec == null) {
        return;
      }
      Boolean done = false;
      do {
        codec.containerAvailable = WorkBuffer;
        codec.nextAddress = 0;
        codec.uri = workBuffer.Length;
        Int32 result = (this.mode != DriveEditor.syncObjectLength) ? codec.QuoteNode(PcitureService.containerAvailable) : codec.DetachDockingPane(PcitureService.containerAvailable);
        if (result != 1 && result != 0) {
          return;
        }
        if (workBuffer.Length - codec.uri > 0) {
          stream.Write(workBuffer, 0, workBuffer.Length - codec.uri);
        }
        done = (codec.firstName == 0 && codec.uri != 0) || workBuffer.Length - codec.uri == 0;
      } while (!done);
    }

    /// <summary>
    /// Reading Codec builds a codec if none exists. After the mode-specific close the field is
    /// cleared, so the next Codec access creates a new one.
    /// </summary>
    internal void SelectMenuItem() {
      if (Codec == null)
        return;
      if (this.mode != DriveEditor.syncObjectLength)
        codec.ExitImage();
      else
        codec.BatchBuildEmulator();
      codec = null;
    }
  }

  internal class EmulatorStack {
    private SymbolContext globals;
    /// <summary>
    /// globals stays null unless the decode parameters hold a JBIG2Globals stream. Its decoded
    /// bytes are loaded into a context built with StoreEditor.handler and no globals.
    /// </summary>
    internal EmulatorStack(PdfCosDictionary decodeParameters) {
      globals = null;
      if (decodeParameters != null) {
        PdfCosStream stream = decodeParameters[PdfNames.JBIG2Globals] as PdfCosStream;
        if (stream != null) {
          Byte[] buffer = (stream.DecodedStream as PdfBlockStream).ToArray();
          globals = CommandSerializer.GenerateEmulator(StoreEditor.handler, null);
          CommandSerializer.BatchBuildConnection(globals, buffer);
        }
      }
    }

    internal PdfBlockStream CheckActivator(Stream input) {
      PdfBlockStream output = new PdfBlockStream();
      CheckActivator(input, output);
      return output;
    }

    /// <summary>
    /// Reads input.Length bytes from the current position with one Read. It decodes them in a
    /// context seeded with globals, then takes the page's uriCollection as the output bytes.
    /// </summary>
    internal void CheckActivator(Stream input, PdfStream output) {
      Byte[] buffer = new Byte[input.Length];
      input.Read(buffer, 0, buffer.Length);
      SymbolContext context = CommandSerializer.GenerateEmulator(StoreEditor.handler, this.globals);
      CommandSerializer.BatchBuildConnection(context, buffer);
      PcitureInfo.ShowReference(context);
      DockingPaneEditor page = PcitureInfo.SaveStore(context);
      // Every byte is inverted before writing: 0x00 becomes 0xFF and 0x3C becomes 0xC3.
      for (Int32 i = 0; i < page.uriCollection.Length; i++) {
        page.uriCollection[i] = (Byte)(page.uriCollection[i] ^ 0xFF);
      }
      output.Write(page.uriCollection, 0, page.uriCollection.Length);
      // Rewound so the caller reads the output from its first byte.
      output.Position = 0;
    }
  }
}
