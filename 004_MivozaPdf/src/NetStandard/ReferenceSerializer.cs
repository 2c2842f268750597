/*
 * Decodes LZW-compressed PDF stream data and, in the other direction, hands data to an encoder.
 * SelectReference builds the string table in the shared StoreEventArgs state, and SplitProject
 * copies its starting values into the per-run fields. IncreasePath then reads variable-width
 * codes, grows the table and writes the decoded bytes. The done flag on the shared state stops
 * decoding until SplitPackage() or SelectReference clears it. ShowReference pushes a source stream
 * through a DeploymentList encoder in 1 MiB chunks.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ReferenceSerializer
    {
        private StoreEventArgs handler;

        private BitStreamReader syncObjectLength;

        /// <summary>
        /// Starting code width in bits, restored on every clear code (256).
        /// </summary>
        private int firstName;

        /// <summary>
        /// Current code width, which grows during decoding.
        /// </summary>
        private int uriCollection;

        /// <summary>
        /// Code just read; it is -1 when the reader has nothing more to give.
        /// </summary>
        private int containerAvailable;

        /// <summary>
        /// Previous code, or -1 right after a reset, when no table entry can be added yet.
        /// </summary>
        private int nextAddress;

        /// <summary>
        /// Next free table index; it starts at 258 because 256 and 257 are the clear and end codes.
        /// </summary>
        private int uri;

        /// <summary>
        /// Length of the last multi-byte string written.
        /// </summary>
        private int lastName;

        internal ReferenceSerializer(PdfCosDictionary handler) : this(handler, false)
        {

        }

        internal ReferenceSerializer(PdfCosDictionary handler, bool syncObjectLength)
        {
            // This is set before SelectReference runs because that method copies it into the
            // shared state.
            firstName = 9;
            SelectReference(handler, syncObjectLength);
        }

        internal int IncreaseDrive
        {
            get
            {
                return firstName;
            }

            set
            {
                firstName = value;
                // The setter also updates the shared state, but a run already in progress keeps
                // its current width until SplitProject runs or a clear code arrives.
                handler.IncreasePath = firstName;
            }
        }

        internal void SelectReference(PdfCosDictionary handler, bool syncObjectLength)
        {
            if (this.handler == null)
            {
                this.handler = new StoreEventArgs();
            }

            this.handler.SplitPackage = false;
            // When no dictionary is given, an EarlyChange of 1 is used. This value moves each
            // code-width increase one code earlier.
            this.handler.SplitProject = handler != null ? handler.AttachControl(@"/EarlyChange", 1) : 1;
            // Entries 0 to 255 each stand for one byte: the first byte and last byte are both i,
            // the length is 1 and there is no prefix (-1).
            for (int i = 0; i < 256; i++)
            {
                this.handler.SaveStore[i].RemoveIcon = (byte)i;
                this.handler.SaveStore[i].DisposePane = (byte)i;
                this.handler.SaveStore[i].SplitMenu = 1;
                this.handler.SaveStore[i].SearchBuilder = -1;
            }

            for (int i = 256; i < this.handler.SaveStore.Length; i++)
            {
                this.handler.SaveStore[i].RemoveIcon = 0;
                this.handler.SaveStore[i].DisposePane = 0;
                this.handler.SaveStore[i].SplitMenu = 0;
                this.handler.SaveStore[i].SearchBuilder = -1;
            }

            this.handler.IncreasePath = firstName;
            this.handler.ShowReference = -1;
            this.handler.CopyResource = 258;
            this.handler.SelectMenuItem = -1;

            // The flag picks DialogFactory instead of the plain BitStreamReader as the code
            // reader.
            if (syncObjectLength)
            {
                this.syncObjectLength = new DialogFactory();
            }
            else
            {
                this.syncObjectLength = new BitStreamReader();
            }
        }

        internal void SplitPackage()
        {
            handler.SplitPackage = false;
        }

        /// <summary>
        /// Copies the table's starting width, codes and next index into the fields used by one
        /// decode run, so the constructor or SelectReference must have run first.
        /// </summary>
        internal void SplitProject()
        {
            uriCollection = handler.IncreasePath;
            containerAvailable = handler.ShowReference;
            nextAddress = handler.SelectMenuItem;
            uri = handler.CopyResource;
            lastName = 0;
        }

        internal PdfBlockStream IncreasePath(Stream handler)
        {
            SplitProject();
            var serializer = new PdfBlockStream();
            IncreasePath(handler, serializer);
            // Rewound so the caller reads the decoded bytes from the start.
            serializer.Position = 0;
            return serializer;
        }

        /// <summary>
        /// Decoded bytes go to the PdfStream parameter, which shadows the reader field of the same
        /// name in the WriteByte calls below.
        /// </summary>
        internal void IncreasePath(Stream handler, PdfStream syncObjectLength)
        {
            this.syncObjectLength.BatchBuildConnection(handler);
            while (true)
            {
                if (this.handler.SplitPackage)
                {
                    break;
                }

                containerAvailable = this.syncObjectLength.ReadBits(uriCollection);
                if (containerAvailable == -1)
                {
                    break;
                }

                // Decoding ends quietly only when the input is fully read and the reader also
                // reports no more data.
                if (handler.Length == handler.Position)
                {
                    if (this.syncObjectLength.NoMoreData == true)
                    {
                        this.handler.SplitPackage = true;
                        return;
                    }
                }

                if (containerAvailable == 257)
                {
                    this.handler.SplitPackage = true;
                    return;
                }
                else if (containerAvailable == 256)
                {
                    uriCollection = firstName;
                    uri = 258;
                    nextAddress = -1;
                }
                else
                {
                    // A code past the table, or a code beyond what has been defined so far, stops
                    // decoding without setting the done flag.
                    if (containerAvailable >= this.handler.SaveStore.Length || (nextAddress == -1 ? containerAvailable > 255 : containerAvailable > uri))
                    {
                        break;
                    }

                    if (nextAddress == -1)
                    {
                        nextAddress = containerAvailable;
                    }
                    else
                    {
                        // A full table also stops decoding, so no entry at or past its end is ever
                        // written.
                        if (uri >= this.handler.SaveStore.Length)
                        {
                            break;
                        }

                        // The new entry is the previous string plus one byte, so its length is one
                        // more than the previous one.
                        this.handler.SaveStore[uri].SearchBuilder = nextAddress;
                        this.handler.SaveStore[uri].DisposePane = this.handler.SaveStore[nextAddress].DisposePane;

                        this.handler.SaveStore[uri].SplitMenu = (ushort)(this.handler.SaveStore[nextAddress].SplitMenu + 1);

                        // When the code equals the index being defined, its string is not yet
                        // known. In that case the added byte is the previous string's first byte,
                        // which the line above has already copied into this entry.
                        if (containerAvailable < uri)
                        {
                            this.handler.SaveStore[uri].RemoveIcon = this.handler.SaveStore[containerAvailable].DisposePane;
                        }
                        else if (containerAvailable == uri)
                        {
                            this.handler.SaveStore[uri].RemoveIcon = this.handler.SaveStore[uri].DisposePane;
                        }

                        uri++;

                        // Example with width 9 and EarlyChange 1: the limit is 512 - 1 - 1 = 510,
                        // so the width becomes 10 once the next index reaches 511.
                        if (uri > (1 << uriCollection) - this.handler.SplitProject - 1)
                        {
                            uriCollection++;
                            // Codes never exceed 12 bits.
                            if (uriCollection > 12)
                            {
                                uriCollection = 12;
                            }
                        }

                        nextAddress = containerAvailable;
                    }

                    if (containerAvailable > 255)
                    {
                        lastName = this.handler.SaveStore[containerAvailable].SplitMenu;
                        this.handler.BatchBuildEmulator = 0;
                        this.handler.ShowBitmap = lastName;
                        var i = this.handler.ShowBitmap;
                        // The chain of prefixes is walked from the last byte back to the first, so
                        // the buffer is filled from its end down to index 0.
                        do
                        {
                            this.handler.DetachDockingPane[--i] = this.handler.SaveStore[containerAvailable].RemoveIcon;
                            containerAvailable = this.handler.SaveStore[containerAvailable].SearchBuilder;
                        }
                        while (containerAvailable >= 0 && i > 0);

                        for (; this.handler.BatchBuildEmulator < this.handler.ShowBitmap; this.handler.BatchBuildEmulator++)
                        {
                            syncObjectLength.WriteByte(this.handler.DetachDockingPane[this.handler.BatchBuildEmulator]);
                        }
                    }
                    else
                    {
                        this.handler.DetachDockingPane[0] = (byte)containerAvailable;
                        for (this.handler.BatchBuildEmulator = 0, this.handler.ShowBitmap = 1; this.handler.BatchBuildEmulator < this.handler.ShowBitmap; this.handler.BatchBuildEmulator++)
                        {
                            syncObjectLength.WriteByte(this.handler.DetachDockingPane[this.handler.BatchBuildEmulator]);
                        }
                    }
                }
            }
        }

        internal void ShowReference(PdfStream handler, Stream syncObjectLength)
        {
            // Source data is fed to the encoder in chunks of 1 MiB until Read returns 0.
            byte[] buffer = new byte[1048576];
            var output = new BookmarkSettings(syncObjectLength);
            var encoder = new DeploymentList(output, "");
            // Both set-up calls come before any data is fed in.
            encoder.RebuildMethod();
            encoder.ListProcess();
            for (int readCount = handler.Read(buffer, 0, buffer.Length); readCount > 0; readCount = handler.Read(buffer, 0, buffer.Length))
            {
                encoder.ViewMemory(buffer, 0, readCount);
            }

            encoder.DisposeConfig();
            // The end code is left in the buffer: it is written out here.
            output.SplitMenu();
        }
    }
}
