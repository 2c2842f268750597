/*
 * Reads a PNG byte stream into width, height, bit depth, colour type, palette and pixel data, then
 * builds a PDF image XObject from them. ShowControl walks the chunks up to IEND, keeping PLTE and
 * tRNS bytes and joining IDAT payloads in imageData, then has FileTree unpack that data back into
 * imageData as pixel bytes. RemoveAddin must run after ShowControl because it reads the fields and
 * pixel stream left behind; for palette images with tRNS and for colour types 4 and 6 it also
 * builds an 8-bit DeviceGray soft mask.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging.Png;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// PNG image.
    /// </summary>
    class GroupProvider
    {
        int m_width;
        int m_height;
        int m_bitsPerPixel;
        int m_colorType;
        PdfBlockStream m_colorPaletteStream;
        PdfBlockStream m_alphaPaletteStream;
        /// <summary>
        /// Starts as the joined IDAT payloads, is refilled with unpacked pixel bytes by
        /// ShowControl, and may be replaced by the colour-only stream in RemoveAddin.
        /// </summary>
        PdfBlockStream imageData;

        internal GroupProvider()
        {
            this.imageData = new PdfBlockStream();
        }

        internal void ShowControl(Stream stream)
        {
            byte[] buffer = new byte[1024];
            // The 8-byte signature lands at the start of the 1024-byte buffer, which is reused
            // later for every chunk copy.
            int bytes = stream.Read(buffer, 0, 8);

            if (buffer[0] != 0x89)
            {
                if (buffer[1] != 80 && buffer[2] != 78 && buffer[3] != 81 && buffer[4] != 13 && buffer[5] != 10 && buffer[6] != 26 && buffer[7] != 10)
                    throw new PngDecodeException("Invalid PNG image, unknown PNG signature.");
            }

            // Decode parameters for FileTree: Predictor 15 is the PDF value for PNG row prediction
            // with a filter type per row; Colors starts at 3 and is overwritten once IHDR gives
            // the colour type.
            PdfCosDictionary parms = new PdfCosDictionary();
            parms[PdfNames.Predictor] = new PdfCosNumber(15);
            PdfCosNumber colors = new PdfCosNumber(3);
            parms[PdfNames.Colors] = colors;

            OptionsTree reader = new OptionsTree(stream);
            int chunkSize = buffer.Length;
            int count = 0;
            int transparenColor = 0;
            bool iend = false;

            while (!iend)
            {
                int length = reader.OpenPane();
                int type = reader.OpenPane();

                // A zero type is taken to mean the chunks ran out before an IEND chunk was seen.
                if (type == 0)
                    throw new PngDecodeException("Invalid PNG image, missing IEND chunk.");

                //IEND chunk.
                if (type == ClientConverter.IEND)
                {
                    iend = true;
                    continue;
                }
                //IHDR chunk.
                else if (type == ClientConverter.IHDR)
                {
                    m_width = reader.OpenPane();
                    parms[PdfNames.Columns] = new PdfCosNumber(m_width);
                    m_height = reader.OpenPane();
                    // IHDR continues with bit depth, colour type, compression method, filter
                    // method and one more byte.
                    m_bitsPerPixel = reader.DeployContext();
                    parms[PdfNames.BitsPerComponent] = new PdfCosNumber(m_bitsPerPixel);
                    m_colorType = reader.DeployContext();

                    // Sets samples per pixel from the colour type, with palette indices counting
                    // as one sample, e.g. type 6 gives 4; any other type value leaves Colors at 3.
                    switch (m_colorType)
                    {
                        case 0:
                        case 3:
                        colors.Value = 1;
                        break;
                        case 2:
                        colors.Value = 3;
                        break;
                        case 4:
                        colors.Value = 2;
                        break;
                        case 6:
                        colors.Value = 4;
                        break;
                    }

                    int compressionMethod = reader.DeployContext();
                    int filterMethod = reader.DeployContext();
                    // The last IHDR byte is kept in transparenColor; after the loop zero selects
                    // FileTree.RemoveAddin and any other value FileTree.DeleteSolution.
                    transparenColor = reader.DeployContext();
                }
                //PLTE chunk.
                else if (type == ClientConverter.PLTE)
                {
                    this.m_colorPaletteStream = new PdfBlockStream();

                    while (length > 0)
                    {
                        chunkSize = Math.Min(length, buffer.Length);
                        count = stream.Read(buffer, 0, chunkSize);

                        // A short or failed read ends this copy early, whereas IDAT below throws
                        // instead.
                        if (count <= 0)
                            break;

                        this.m_colorPaletteStream.Write(buffer, 0, count);
                        length -= count;
                    }
                }
                //IDAT chunk
                else if (type == ClientConverter.IDAT)
                {
                    PdfBlockStream chunkData = new PdfBlockStream();

                    while (length > 0)
                    {
                        chunkSize = Math.Min(length, buffer.Length);
                        count = stream.Read(buffer, 0, chunkSize);

                        // Every IDAT read must return the full slice asked for, e.g. a 3000-byte
                        // chunk needs reads of 1024, 1024 and 952 bytes.
                        if (count != chunkSize)
                            throw new PngDecodeException("Invalid PNG image, missing chunk data.");

                        chunkData.Write(buffer, 0, chunkSize);
                        length -= chunkSize;
                    }

                    // IDAT payloads are appended in file order, so image data split over several
                    // chunks is rejoined into one stream.
                    chunkData.WriteTo(this.imageData);
                }
                //tRNS chunk
                else if (type == ClientConverter.TRNS)
                {
                    this.m_alphaPaletteStream = new PdfBlockStream();

                    while (length > 0)
                    {
                        chunkSize = Math.Min(length, buffer.Length);
                        count = stream.Read(buffer, 0, chunkSize);

                        if (count <= 0)
                            break;

                        this.m_alphaPaletteStream.Write(buffer, 0, count);
                        length -= count;
                    }
                }
                //Skip unknown chunk
                else
                {
                    // Unknown chunks are skipped by seeking over their data and 4-byte CRC, so the
                    // stream must support seeking; continue bypasses the CRC skip that follows
                    // each handled chunk, which never checks the CRC.
                    long position = stream.Seek(length + 4, System.IO.SeekOrigin.Current);
                    continue;
                }

                long skip = stream.Seek(4, System.IO.SeekOrigin.Current);
            }

            // Rewinding first lets FileTree read the IDAT bytes from the start; truncating
            // afterwards lets imageData take the unpacked output.
            this.imageData.Position = 0;
            PdfBlockStream filterStream = FileTree.DeployContext(this.imageData);
            this.imageData.SetLength(0, false);

            if (transparenColor == 0)
            {
                FileTree.RemoveAddin(filterStream, parms, this.imageData);
            }
            else
            {
                // Bytes per whole pixel, rounded up: 8-bit RGB gives (24 + 7) / 8 = 3, and 1-bit
                // gray gives (1 + 7) / 8 = 1.
                int rowBytes = (m_bitsPerPixel * (int)colors.Value + 7) / 8;
                PdfBlockStream smask = FileTree.DeleteSolution(filterStream, this.m_width, this.m_height, rowBytes, this.imageData);
            }
        }


        /// <summary>
        /// Builds the PDF image stream and any soft mask from the fields and pixel data ShowControl
        /// produced; colour types other than 0, 2, 3, 4 and 6 get no ColorSpace entry.
        /// </summary>
        internal PdfCosStream RemoveAddin()
        {
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(this.m_width);
            image[PdfNames.Height] = new PdfCosNumber(this.m_height);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(m_bitsPerPixel);

            this.imageData.Position = 0;

            PdfBlockStream smaskBlockStream = null;

            switch (m_colorType)
            {
                //gray 
                case 0:
                image[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                break;
                //RGB 
                case 2:
                image[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                break;
                //palette 
                case 3:
                PdfCosStream paletteStream = new PdfCosStream();
                paletteStream.InternalStream = FileTree.ShowControl(this.m_colorPaletteStream);
                paletteStream[PdfNames.Filter] = PdfNames.FlateDecode;

                PdfCosArray index = new PdfCosArray();
                index.Add(PdfNames.Indexed);
                index.Add(PdfNames.DeviceRGB);
                // The Indexed high value is the last palette index, e.g. a 768-byte PLTE gives 768
                // / 3 - 1 = 255.
                index.Add(new PdfCosNumber((int)(this.m_colorPaletteStream.Length / 3 - 1)));
                index.Add(paletteStream);

                image[PdfNames.ColorSpace] = index;

                // With tRNS present, one alpha byte is written per pixel by reading a byte of
                // imageData as the palette index; indices past the end of tRNS get 255, fully
                // opaque, as PNG defines.
                if (this.m_alphaPaletteStream != null)
                {
                    smaskBlockStream = new PdfBlockStream();
                    byte[] alphaPalette = this.m_alphaPaletteStream.IncreaseFile();

                    for (int x = 0; x < m_width * m_height; x++)
                    {
                        int index1 = this.imageData.ReadByte();

                        if (index1 >= 0 && index1 < alphaPalette.Length)
                            smaskBlockStream.WriteByte(alphaPalette[index1]);
                        else
                            smaskBlockStream.WriteByte(255);
                    }

                    smaskBlockStream.Position = 0;
                    this.imageData.Position = 0;
                }
                break;
                //gray with alpha 
                case 4:
                smaskBlockStream = new PdfBlockStream();
                // AddMethod strips alpha from each pixel, returning the colour-only stream that
                // replaces imageData and writing the alpha bytes into the mask stream.
                this.imageData = AddMethod(this.imageData, smaskBlockStream);
                image[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                break;
                //RGB with alpha 
                case 6:
                smaskBlockStream = new PdfBlockStream();
                this.imageData = AddMethod(this.imageData, smaskBlockStream);
                image[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                break;
            }

            //remove filter parameters and actual filter.
            image[PdfNames.Filter] = PdfNames.FlateDecode;
            image.InternalStream = FileTree.ShowControl(this.imageData);

            //finalize SMask.
            if (smaskBlockStream != null)
            {
                // For colour types 4 and 6 an empty mask means AddMethod found every alpha value
                // at 0xff, so no SMask is attached.
                if (smaskBlockStream.Length > 0)
                {
                    PdfCosStream smask = new PdfCosStream();
                    smask[PdfNames.Width] = new PdfCosNumber(m_width);
                    smask[PdfNames.Height] = new PdfCosNumber(m_height);
                    // Mask streams hold one byte per pixel in every case, so 8 bits per component
                    // is used whatever the image depth.
                    smask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                    smask[PdfNames.Filter] = PdfNames.FlateDecode;
                    smask[PdfNames.Subtype] = PdfNames.Image;
                    smask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    smask.InternalStream = FileTree.ShowControl(smaskBlockStream);

                    image[PdfNames.SMask] = smask;
                }
            }

            return image;
        }

        /// <summary>
        /// Splits interleaved colour-plus-alpha rows: colour bytes go to the returned stream and
        /// alpha to alphaStream, one byte per pixel; if no alpha byte differs from 0xff,
        /// alphaStream is truncated to empty.
        /// </summary>
        PdfBlockStream AddMethod(Stream input, Stream alphaStream)
        {
            PdfBlockStream output = new PdfBlockStream();

            bool alpha = false;

            int color_components = m_colorType == 4 ? 1 : 3;

            // Row sizes in bytes, e.g. 8-bit RGBA at width 10: source 4 * 10 * 8 / 8 = 40,
            // destination 3 * 10 * 8 / 8 = 30.
            int srcRowSize = (color_components + 1) * this.m_width * m_bitsPerPixel / 8;
            int destRowSize = color_components * this.m_width * m_bitsPerPixel / 8;

            byte[] row = new byte[srcRowSize];
            byte[] arow = new byte[destRowSize];

            while (input.Read(row, 0, row.Length) > 0)
            {
                for (int x = 0; x < this.m_width; x++)
                {
                    System.Array.Copy(row, x * (color_components + 1) * m_bitsPerPixel / 8, arow, x * color_components * m_bitsPerPixel / 8, color_components * m_bitsPerPixel / 8);
                }

                if (alphaStream != null)
                {
                    for (int x = 0; x < this.m_width; x++)
                    {
                        byte a = 0xff;

                        // At 8 bits the alpha byte sits right after the colour bytes; depths other
                        // than 8 and 16 leave it at 0xff.
                        if (m_bitsPerPixel == 8)
                            a = row[x * (color_components + 1) + color_components];

                        if (m_bitsPerPixel == 16)
                        {
                            byte a1 = row[x * (color_components + 1) * 16 / 8 + color_components * 16 / 8];
                            byte a2 = row[x * (color_components + 1) * 16 / 8 + color_components * 16 / 8 + 1];
                            // At 16 bits the two alpha bytes are averaged into one, e.g. 0x12 and
                            // 0x34 give 0x46 / 2 = 0x23.
                            a = (byte)((a1 + a2) / 2);
                        }

                        alphaStream.WriteByte(a);

                        if (a != 0xff)
                            alpha = true;
                    }
                }

                output.Write(arow, 0, arow.Length);
            }

            if (!alpha)
                alphaStream.SetLength(0);

            output.Position = 0;
            return output;
        }
    }
}
