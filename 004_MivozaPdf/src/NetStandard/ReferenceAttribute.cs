/*
 * Decodes one GIF image: ShowGroup reads the image descriptor, an optional local colour table and
 * the LZW data sub-blocks, and ExtractPciture turns them into a PDF Indexed DeviceRGB image with
 * 8-bit indices. ShowGroup must succeed before ExtractPciture, which calls AddDockingPane to
 * LZW-decode m_data into one index byte per pixel and put interlaced rows in display order. The
 * colour table and transparent index come from the constructor, and a local table in the
 * descriptor replaces the given one.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ReferenceAttribute
    {
        int left;
        int top;
        int width;
        int height;
        int m_backgroundIndex;
        byte[] colorTable;
        bool interlace;
        int lzwCodeSize;
        /// <summary>
        /// Palette index treated as transparent; -1 means none.
        /// </summary>
        int m_transparentPixel;
        PdfBlockStream m_data;

        internal ReferenceAttribute(int backgroundIndex, int transparentPixel, byte[] colorTable)
        {
            m_backgroundIndex = backgroundIndex;
            m_transparentPixel = transparentPixel;
            this.colorTable = colorTable;
            this.m_data = new PdfBlockStream();
        }

        internal int DeployFunction
        {
            get
            {
                return this.width;
            }
        }

        internal int DeleteSolution
        {
            get
            {
                return this.height;
            }
        }

        /// <summary>
        /// Returns false when the stream ends early or the LZW minimum code size is above 11;
        /// otherwise m_data holds every sub-block byte.
        /// </summary>
        internal bool ShowGroup(Stream stream)
        {
            PluginToken reader = new PluginToken(stream);

            this.left = reader.HideStream();
            this.top = reader.HideStream();
            this.width = reader.HideStream();
            this.height = reader.HideStream();

            // Packed descriptor byte: 0x80 flags a local colour table, 0x40 interlacing, and the
            // low three bits n give 2^(n+1) entries, e.g. n = 7 gives 256 entries, 768 bytes.
            byte packedField = (byte)reader.DeployContext();
            bool localColorTable = (packedField & 0x80) == 0x80;
            int colorTableSize = 1 << ((packedField & 7) + 1);

            if (localColorTable)
            {
                colorTable = new byte[3 * colorTableSize];
            }

            interlace = (packedField & 0x40) == 0x40;

            if (localColorTable)
            {
                if (stream.Read(colorTable, 0, colorTable.Length) != colorTable.Length)
                    return false;
            }

            this.lzwCodeSize = stream.ReadByte();
            if (lzwCodeSize == -1 || lzwCodeSize > 11)
                return false;

            // Sub-blocks are a length byte followed by that many bytes; a zero length, or end of
            // stream, ends the data.
            int b = stream.ReadByte();
            byte[] blockBuffer = new byte[255];
            while (b > 0)
            {
                if (stream.Read(blockBuffer, 0, b) == b)
                {
                    this.m_data.Write(blockBuffer, 0, b);
                }
                else
                    return false;

                b = stream.ReadByte();
            }
            this.m_data.Position = 0;

            return true;
        }

        /// <summary>
        /// Transparency uses a colour-key Mask [t t], so pixels whose index is t are not painted.
        /// </summary>
        internal PdfCosStream ExtractPciture(bool getMask)
        {
            PdfCosStream image = new PdfCosStream();

            image[PdfNames.Filter] = PdfNames.FlateDecode;
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(this.DeployFunction);
            image[PdfNames.Height] = new PdfCosNumber(this.DeleteSolution);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            image.InternalStream = FileTree.ShowControl(this.AddDockingPane());

            if (this.m_transparentPixel != -1)
            {
                PdfCosArray mask = new PdfCosArray();
                mask.Add(new PdfCosNumber(this.m_transparentPixel));
                mask.Add(new PdfCosNumber(this.m_transparentPixel));

                image[PdfNames.Mask] = mask;
            }

            PdfCosStream colorTableStream = new PdfCosStream();
            colorTableStream[PdfNames.Filter] = PdfNames.FlateDecode;
            colorTableStream.InternalStream = FileTree.ShowControl(new MemoryStream(this.colorTable));

            PdfCosArray index = new PdfCosArray();
            index.Add(PdfNames.Indexed);
            index.Add(PdfNames.DeviceRGB);
            // High value is the last palette index, e.g. a 768-byte table gives 255.
            index.Add(new PdfCosNumber((colorTable.Length / 3 - 1)));
            index.Add(colorTableStream);

            image[PdfNames.ColorSpace] = index;

            return image;
        }

        /// <summary>
        /// LZW-decodes m_data into width * height index bytes and, for interlaced images, moves
        /// rows into display order; decoding stops early on an end code or a code beyond the next
        /// free slot.
        /// </summary>
        PdfStream AddDockingPane()
        {
            PdfMemoryStream output = new PdfMemoryStream(this.width * this.height);

            int npix = this.width * this.height;
            // Codes start one bit wider than the minimum size, e.g. size 8 gives 9-bit codes,
            // clear code 256, end code 257 and first free slot 258.
            int code_size = this.lzwCodeSize + 1;
            int clear_code = 1 << this.lzwCodeSize;
            int end_code = clear_code + 1;
            int available = end_code + 1;
            int code = -1;
            int old_code = -1;
            int code_mask = (1 << code_size) - 1;
            int data_size = 0;
            int[] prefix = new int[4096];
            int[] suffix = new int[4096];
            int[] pixelStack = new int[4097];
            int stackTop = 0;
            int i = 0;
            int datum = 0;
            int first = 0;
            int in_code = -1;

            //	init the tables 
            for (code = 0; code < clear_code; code++)
            {
                prefix[code] = 0;
                suffix[code] = (byte)code;
            }

            //	process all bytes in buffer 
            while (i < npix)
            {
                // Pixels are popped one per outer pass, so a new code is decoded only once the
                // stack is empty.
                if (stackTop == 0)
                {
                    // Each new byte is added above the bits still held in datum, so codes are read
                    // least significant bit first.
                    if (data_size < code_size)
                    {
                        //	read in the next byte 
                        datum += this.m_data.ReadByte() << data_size;
                        data_size += 8;
                        continue;
                    }

                    //	get the next code 
                    code = datum & code_mask;
                    datum >>= code_size;
                    data_size -= code_size;

                    //	check for eoi 
                    if (code > available || code == end_code)
                        break;

                    //	clear code 
                    if (code == clear_code)
                    {
                        code_size = this.lzwCodeSize + 1;
                        code_mask = (1 << code_size) - 1;
                        available = clear_code + 2;
                        old_code = -1;

                        continue;
                    }

                    //	handle first code special 
                    if (old_code == -1)
                    {
                        pixelStack[stackTop++] = suffix[code];
                        old_code = code;
                        first = code;

                        continue;
                    }

                    //	ordinary code 
                    in_code = code;

                    //	compressed code 
                    if (code == available)
                    {
                        // A code equal to the next free slot is not in the table yet; it decodes
                        // as old_code's string plus that string's first byte.
                        pixelStack[stackTop++] = (byte)first;
                        code = old_code;
                    }

                    // Walks the prefix chain pushing suffixes, so the string's bytes come off the
                    // stack in order.
                    while (code > clear_code)
                    {
                        pixelStack[stackTop++] = suffix[code];
                        code = prefix[code];
                    }

                    first = suffix[code];

                    if (available > 4096)
                        break;

                    //	unpack the next byte 
                    pixelStack[stackTop++] = suffix[code];

                    //	add to the tables 
                    if (available < 4096)
                    {
                        // The new entry is the previous string plus the first byte of the current
                        // one.
                        prefix[available] = old_code;
                        suffix[available] = first;
                        available++;
                    }

                    // Code width grows once the next slot reaches the current mask limit, e.g. 9
                    // to 10 bits at slot 512, and never past 12 bits.
                    if (available == code_mask + 1 && available < 4096)
                    {
                        code_size++;
                        code_mask = (1 << code_size) - 1;
                    }

                    old_code = in_code;
                }

                //	output the pixel 
                stackTop--;

                output.WriteByte((byte)pixelStack[stackTop]);
                i++;
            }

            // Interlaced rows arrive in four passes starting at rows 0, 4, 2, 1 with steps 8, 8,
            // 4, 2; e.g. height 10 gives 2, 1, 2 and 5 rows, placed at 0 8, 4, 2 6 and 1 3 5 7 9.
            if (interlace)
            {
                byte[] pixels = output.Buffer;

                byte[] pass = new byte[npix];

                int[] incs = new int[]
                {
                    0, 8, 4, 8, 2, 4, 1, 2
                };
                int rows = 0;
                int idx = 0;

                for (int pass1 = 0; pass1 < 4; pass1++)
                {
                    rows = (this.height - incs[2 * pass1] + incs[2 * pass1 + 1] - 1) / incs[2 * pass1 + 1];
                    for (int pi = 0; pi < rows; pi++)
                    {
                        Buffer.BlockCopy(pixels, idx * this.width, pass, (incs[2 * pass1] + incs[2 * pass1 + 1] * pi) * this.width, this.width);
                        idx++;
                    }
                }

                // The reordered rows are copied back over output.Buffer so the returned stream
                // yields display order.
                Buffer.BlockCopy(pass, 0, pixels, 0, npix);
            }

            output.Position = 0;

            return output;
        }
    }
}
