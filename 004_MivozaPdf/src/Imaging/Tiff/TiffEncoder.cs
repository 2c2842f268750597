/*
 * Writes an image stream as a single-strip little-endian TIFF: an optional file header, one image
 * file directory, the resolution rationals, an optional 16-bit color map, then the pixel data.
 * EncodeFrame computes every offset before writing, because each byte ahead of the strip has a
 * fixed size. A compressed strip has an unknown length, so the strip byte count and the
 * next-directory offset are first written from the raw input length. They are then patched by
 * seeking back once compression ends. Properties must be set before EncodeFrame reads them.
 */
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Imaging.Tiff
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TiffEncoder : ImageEncoder
    {
        #region private fields ---------------------------------------------------------------------

        private int _dpix;
        private int _dpiy;
        private byte[] _palette;
        private bool _includeAlphaChannel;
        /// <summary>
        /// Holds TIFF PhotometricInterpretation codes, which pick the compression rule and the
        /// SamplesPerPixel value written by EncodeFrame.
        /// </summary>
        private short _photometricInterpretation;
        #endregion

        #region consructors ------------------------------------------------------------------------

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TiffEncoder(int width, int height, PdfStream input)
            : base(width, height, input)
        {
            _dpix = 96;
            _dpiy = 96;
            _photometricInterpretation = 0;
        }

        #endregion

        #region public properties -------------------------------------------------------------------

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DpiX
        {
            get { return _dpix; }
            set { _dpix = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DpiY
        {
            get { return _dpiy; }
            set { _dpiy = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte[] Palette
        {
            get { return _palette; }
            set { _palette = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IncludeAlphaChannel
        {
            get { return _includeAlphaChannel; }
            set { _includeAlphaChannel = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public short PhotometricInterpretation
        {
            get { return _photometricInterpretation; }
            set { _photometricInterpretation = value; }
        }


        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Encode(System.IO.Stream outputStream)
        {
            // Frame type 3 sets both bits: write the file header and end the chain with a zero
            // next-directory offset, giving a one-frame file.
            EncodeFrame(outputStream, 3, 1);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void EncodeFrame(Stream outputStream, int frameType, int compression)
        {
            // Compression 0 selects DeviceContext.handler, which copies the input unchanged; 1
            // selects firstVersion, and any other value selects containerAvailable.
            DeviceContext compressionFilter = compression == 0 ?
                DeviceContext.handler : compression == 1 ? DeviceContext.firstVersion : DeviceContext.containerAvailable;

            BinaryWriter headerWriter = new BinaryWriter(outputStream);
            // Bit 2 writes the 8-byte header: the "II" byte order marker (0x4949), magic 42, and
            // the first directory at offset 8.
            if ((frameType & 2) == 2)
            {
                headerWriter.Write((short)18761);
                headerWriter.Write((short)42);
                headerWriter.Write((int)0x8);
            }
            // Offsets below are based on this position, so a later frame written without a header
            // must start exactly where the previous frame's next-directory offset points.
            long tagsStart = outputStream.Position;
            // Fifteen fixed tags, plus ColorMap with a palette and ExtraSamples with alpha; this
            // must match the WriteTag calls or every computed offset shifts.
            short numTags = _palette != null ? (short)16 : (short)15;
            if (_includeAlphaChannel) numTags++;
            headerWriter.Write(numTags);
            // write the picture height and width
            WriteTag(headerWriter, 256, 4, width);
            WriteTag(headerWriter, 257, 4, height);

            // write bits per pixel
            WriteTag(headerWriter, 258, 3, bitsPerComponent);

            // write compression
            if (_photometricInterpretation == 0 || _photometricInterpretation == 1)
            {
                // Bilevel images with photometric 0 or 1 declare compression 4, whatever filter is
                // chosen.
                if (bitsPerComponent == 1) WriteTag(headerWriter, 259, 3, 4);
                else
                    WriteTag(headerWriter, 259, 3, (int)compressionFilter);
            }
            else
                WriteTag(headerWriter, 259, 3, (int)compressionFilter);

            WriteTag(headerWriter, 262, 3, _photometricInterpretation);

            // write fill order
            WriteTag(headerWriter, 266, 3, 1);

            // write palette
            int paletteBytes = _palette != null ? _palette.Length * 2 : 0;

            // The strip follows the 2-byte count, the 12-byte entries, the 4-byte next offset, two
            // 8-byte rationals and the palette. With the header, tagsStart is 8, so 15 tags and no
            // palette give 8+2+180+4+16 = 210.
            long strip = tagsStart + 2 + (numTags * 12) + 4 + 8 + 8 + paletteBytes;
            WriteTag(headerWriter, 273, 4, (int)strip);

            int pi;
            // Codes 0, 1 and 3 take one sample, 2 takes three (four with alpha), 5 takes four, and
            // other codes fall back to one.
            if (_photometricInterpretation == 0 || _photometricInterpretation == 1 || _photometricInterpretation == 3) pi = 1;
            else if (_photometricInterpretation == 2)
            {
                pi = 3; // samples per pixel
                if (_includeAlphaChannel) pi++;
            }
            else if (_photometricInterpretation == 5)
                pi = 4;
            else pi = 1;

            // write samples per pixel
            WriteTag(headerWriter, 277, 3, pi);

            if (_includeAlphaChannel)
                WriteTag(headerWriter, 338, 3, 1); // alpha is unassociated with the color


            // row per strip
            WriteTag(headerWriter, 278, 4, height);

            headerWriter.Flush();
            // Kept so this entry can be overwritten once the compressed length is known.
            long stripSizePos = headerWriter.BaseStream.Position;
            WriteTag(headerWriter, 279, 4, (int)input.Length);

            // The rationals sit just before the palette, so in the 210 example they land at 194
            // and 202.
            WriteTag(headerWriter, 282, 5, (int)strip - paletteBytes - 16);
            WriteTag(headerWriter, 283, 5, (int)strip - paletteBytes - 8);

            const int T4_OPTIONS = 292;
            const int T6_OPTIONS = 293;
            // write CCITT specific params
            WriteTag(headerWriter, T4_OPTIONS, 4, 0);
            WriteTag(headerWriter, T6_OPTIONS, 4, 0);

            // write resolution unit
            WriteTag(headerWriter, 296, 3, (int)2); // inch

            // write color map
            if (_palette != null)
            {
                // The count is the palette byte length, three entries per color, and the data
                // starts right after the Y rational.
                WriteTag(headerWriter, 320, 3, (int)strip - paletteBytes, _palette.Length);
            }

            headerWriter.Flush();
            long nextIFDpos = 0;
            // Bit 1 marks the last frame; otherwise the next directory goes right after the strip,
            // and its offset's position is kept for patching.
            if ((frameType & 1) == 1)
            {
                headerWriter.Write((int)0);
            }
            else
            {
                nextIFDpos = headerWriter.BaseStream.Position;
                headerWriter.Write((int)strip + (int)input.Length);
            }

            // Each resolution is stored as the rational dpi/1.
            headerWriter.Write(_dpix);
            headerWriter.Write(1);

            headerWriter.Write(_dpiy);
            headerWriter.Write(1);

            // write palette
            headerWriter.Flush();

            if (_palette != null)
            {
                byte[] newPalette = new byte[paletteBytes];
                // Each 8-bit channel fills both bytes of a 16-bit entry, so 0x80 becomes 0x8080.
                // With two colors, stride is 2 and the red, green and blue runs start at bytes 0,
                // 4 and 8.
                int stride = _palette.Length / 3; // the tiff format requires that the palette be written is R..RG..GB..B
                for (int i = 0; i < stride; ++i)  // where original pdf palette is RGB RGB RGB...RGB
                {
                    newPalette[2 * i] = _palette[3 * i];
                    newPalette[2 * i + 1] = _palette[3 * i];
                    newPalette[2 * (i + stride)] = _palette[3 * i + 1];
                    newPalette[2 * (i + stride) + 1] = _palette[3 * i + 1];
                    newPalette[2 * (i + 2 * stride)] = _palette[3 * i + 2];
                    newPalette[2 * (i + 2 * stride) + 1] = _palette[3 * i + 2];

                }
                outputStream.Write(newPalette, 0, paletteBytes);
            }
            // This path seeks back to patch lengths, so the output stream must be seekable.
            if (compressionFilter != DeviceContext.handler)
            {
                long filterStart = outputStream.Position;
                long filterLength = 0;
                if (compressionFilter == DeviceContext.firstVersion)
                {
                    filterLength = FileTree.ShowControl(input, outputStream);
                }
                else
                {
                    ReferenceSerializer serializer = new ReferenceSerializer(new PdfCosDictionary());
                    serializer.ShowReference(input, outputStream);
                    filterLength = outputStream.Position - filterStart;

                }
                headerWriter.Flush();
                filterStart += filterLength;
                long currPosition = headerWriter.Seek((int)stripSizePos, SeekOrigin.Begin);
                WriteTag(headerWriter, 279, 4, (int)filterLength);

                // This offset is set only when another frame follows; that frame's directory then
                // begins after the compressed strip.
                if (nextIFDpos > 0)
                {
                    headerWriter.Seek((int)nextIFDpos, SeekOrigin.Begin);
                    headerWriter.Write((int)strip + (int)filterLength);
                }

                // Returns to the end of the strip so the caller or the next frame continues from
                // there.
                long endPosition = outputStream.Seek((int)filterStart, SeekOrigin.Begin);
            }
            else
                input.WriteTo(outputStream); // now write image data
        }

        private void WriteTag(BinaryWriter writer, short tag, short type, int value)
        {
            WriteTag(writer, tag, type, value, 1);
        }

        /// <summary>
        /// Writes one 12-byte entry: tag, type, count, then a 4-byte value. The little-endian
        /// writer puts a SHORT value in the low bytes, so it is left-justified as TIFF expects.
        /// </summary>
        private void WriteTag(BinaryWriter writer, short tag, short type, int value, int count)
        {
            writer.Write(tag);
            writer.Write(type);
            writer.Write(count);
            writer.Write(value);
        }




    }
}
