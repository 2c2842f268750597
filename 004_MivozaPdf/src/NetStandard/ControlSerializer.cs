/*
 * Applies an opacity to an image stream through its soft mask. If there is no mask, a grayscale
 * mask of Width*Height bytes, all set to the opacity scaled to 0..255, is built and attached. If
 * there is one, its decoded data is rewritten and stored again.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ControlSerializer
    {
        public ControlSerializer()
        {
        }

        internal static void SaveReference(PdfCosStream image, double opacity)
        {
            // A missing Width or Height gives 0, which makes an empty mask.
            int width = image.AttachControl("/Width", 0);
            int height = image.AttachControl("/Height", 0);
            PdfCosStream softMask = image[PdfNames.SMask] as PdfCosStream;
            if (softMask == null)
            {
                PdfBlockStream maskData = new PdfBlockStream();
                for (int i = 0; i < width * height; i++)
                {
                    // The value is rounded to the nearest step: opacity 0.5 gives (byte)128. The
                    // cast does not clamp opacity values outside 0..1.
                    maskData.WriteByte((byte)(255.0 * opacity + 0.5));
                }
                softMask = new PdfCosStream();
                softMask[PdfNames.Width] = new PdfCosNumber(width);
                softMask[PdfNames.Height] = new PdfCosNumber(height);
                softMask[PdfNames.BitsPerComponent] = new PdfCosNumber(8d);
                softMask[PdfNames.Filter] = PdfNames.FlateDecode;
                softMask[PdfNames.Subtype] = PdfNames.Image;
                softMask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                softMask.InternalStream = FileTree.ShowControl(maskData);
                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);
                image[PdfNames.SMask] = softMask;
            }
            else
            {
                // Only positions where Peek reports a nonzero byte get the new alpha value; zero
                // bytes are left as they are.
                PdfStream decoded = softMask.DecodedStream;
                byte alpha = (byte)(255.0 * opacity + 0.5);
                for (int i = 0; i < decoded.Length; i++)
                {
                    if (decoded.Peek() != 0)
                    {
                        decoded.WriteByte(alpha);
                    }
                }
                softMask.InternalStream = FileTree.ShowControl(decoded);
                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);
            }
        }
    }
}
