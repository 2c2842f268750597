/*
 * Gives a PDF image a uniform opacity through its /SMask soft-mask stream. If the image has no
 * mask, a new 8-bit DeviceGray mask is built and attached, with one byte per pixel and each byte
 * holding the opacity value. Otherwise the existing mask's decoded bytes are rewritten with that
 * value. Either way the data goes through FileTree.ShowControl and /Length is reset from the
 * stored stream.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ActionType
    {
        internal static void GenerateEmulator(PdfCosStream image, double opacity)
        {
            int width = image.AttachControl("/Width", 0);
            int height = image.AttachControl("/Height", 0);
            var softMask = image[PdfNames.SMask] as PdfCosStream;
            if (softMask == null)
            {
                var maskData = new PdfBlockStream();
                for(int i=0;i<width*height;i++)
                {
                    // The cast truncates 255 × opacity + 0.5, which rounds to the nearest byte:
                    // opacity 0.5 gives 128 and 1.0 gives 255.
                    maskData.WriteByte((byte)(255.0 * opacity + 0.5));
                }

                softMask = new PdfCosStream();
                softMask[PdfNames.Width] = new PdfCosNumber(width);
                softMask[PdfNames.Height] = new PdfCosNumber(height);
                softMask[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0);
                softMask[PdfNames.Filter] = PdfNames.FlateDecode;
                softMask[PdfNames.Subtype] = PdfNames.Image;
                softMask[PdfNames.ColorSpace] = PdfNames.DeviceGray;                
                softMask.InternalStream = FileTree.ShowControl(maskData);
                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);
                image[PdfNames.SMask] = softMask;
            }
            else
            {
                var maskStream = softMask.DecodedStream;

                byte alpha = (byte)(255.0 * opacity + 0.5);

                var position = 0;

                while (position < maskStream.Length)
                {
                    // The loop runs once per byte of the decoded length and writes the alpha byte
                    // only when Peek returns a nonzero value.
                    if (maskStream.Peek() != 0)
                        maskStream.WriteByte(alpha);
                    position++;
                }

                softMask.InternalStream = FileTree.ShowControl(maskStream);
                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);
            }
        }
    }
}
