/*
 * Replaces image XObjects that page content draws with grayscale versions, leaving the operators
 * themselves unchanged. TransformOperator follows each image-drawing operator to its stream in the
 * container's Resources/XObject dictionary and decodes it with PdfImageDecoder. SelectReference
 * then picks a converter by color space type, and the result overwrites the dictionary entry under
 * the same name. Any later draw of that name therefore uses the gray stream. The RGB, indexed and
 * generic converters all weight red, green and blue by 0.21, 0.72 and 0.07, then add 0.5 so the
 * cast to byte rounds.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
    public class PdfConvertImagesToGrayTransform : PdfPageTransform
    {
        public PdfConvertImagesToGrayTransform()
        {
        }
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // Only image-drawing operators can lead to a replacement. Every operator, matched or
            // not, is still added to output below.
            if (input is PdfDisplayImageXObjectOperator imageOperator)
            {
                if (Context.ContentStreamContainer[PdfNames.Resources] is PdfCosDictionary resources)
                {
                    if (resources[PdfNames.XObject] is PdfCosDictionary xOjects)
                    {
                        if (xOjects[imageOperator.ImageID] is PdfCosStream image)
                        {
                            // The empty default is returned when the entry is missing, and such
                            // images are skipped. Images already in /DeviceGray are also skipped,
                            // so running the transform again leaves them alone.
                            string exportMenu = image.ExtractRegistry("/ColorSpace", "");
                            if (exportMenu != "")
                            {
                                if (exportMenu != "/DeviceGray")
                                {
                                    PdfVisualImage imageEmulator = PdfImageDecoder.GenerateEmulator(image);
                                    PdfCosStream graphic = SelectReference(imageEmulator);
                                    // The new stream is stored under the old name, so the operator
                                    // needs no change.
                                    xOjects[imageOperator.ImageID] = graphic;
                                }
                            }
                        }
                    }
                }
            }
            output.Add(input);
        }
        private PdfCosStream SelectReference(PdfVisualImage handler)
        {
            PdfCosStream stream = null;
            // Calibrated RGB takes the same path as device RGB, and calibrated gray is only
            // rewrapped as DeviceGray. Indexed images keep their indices and get a gray palette,
            // and every other space goes through ConvertToRgb.
            if (handler.ColorSpace.Type == PdfColorSpaceType.Rgb || handler.ColorSpace.Type == PdfColorSpaceType.CalRgb)
            {
                stream = SplitPackage(handler);
            }
            else if (handler.ColorSpace.Type == PdfColorSpaceType.CalGray)
            {
                stream = new PdfCosStream(handler.DetachDockingPane.RebuildMenuItem)
                {
                    [PdfNames.Filter] = PdfNames.FlateDecode,
                    [PdfNames.ColorSpace] = PdfNames.DeviceGray,
                    InternalStream = FileTree.ShowControl(handler.ImageStream)
                };
            }
            else if (handler.ColorSpace.Type == PdfColorSpaceType.Indexed)
            {
                stream = SplitProject(handler);
            }
            else
            {
                stream = IncreasePath(handler);
            }
            return stream;
        }

        private PdfCosStream SplitPackage(PdfVisualImage handler)
        {
            PdfBlockStream nativeImage = new PdfBlockStream();
            // At 8 bits each pixel is three bytes. The loop stops at the first short read, so a
            // trailing partial pixel is dropped. For example (255, 0, 0) gives 53.55 + 0.5, which
            // is 54.
            if (handler.BitsPerComponent == 8)
            {
                byte[] data = new byte[3];
                while (handler.ImageStream.Read(data, 0, 3) == 3)
                {
                    byte gray = (byte)(0.21 * data[0] + 0.72 * data[1] + 0.07 * data[2] + 0.5);
                    nativeImage.WriteByte(gray);
                }
            }
            else if (handler.BitsPerComponent == 4)
            {
                bool isFirstComponent = true;
                byte evenBits = 0;
                byte red = 0, green = 0, blue = 0;
                // At 4 bits two pixels share three bytes. The first pixel of a pair reads two
                // bytes and keeps the second in evenBits. The next pixel reads one more byte and
                // also uses evenBits.
                for (int y = 0; y < handler.Height; y++)
                {
                    // Resetting the flag starts each row on a new pair, which matches rows padded
                    // to whole bytes.
                    isFirstComponent = true;
                    for (int x = 0; x < handler.Width; x++)
                    {
                        if (isFirstComponent)
                        {
                            byte data = (byte)handler.ImageStream.ReadByte();
                            evenBits = (byte)handler.ImageStream.ReadByte();
                            red = (byte)(data | 0x0F);
                            green = (byte)((data << 4) | 0x0F);
                            blue = (byte)(evenBits | 0x0F);
                        }
                        else
                        {
                            byte bits = (byte)handler.ImageStream.ReadByte();
                            red = (byte)((evenBits << 4) | 0x0F);
                            green = (byte)(bits | 0x0F);
                            blue = (byte)((bits << 4) | 0x0F);
                        }
                        byte gray = (byte)(0.21 * red + 0.72 * green + 0.07 * blue + 0.5);
                        nativeImage.WriteByte(gray);
                        isFirstComponent = !isFirstComponent;
                    }
                }
            }
            // Rewinds the buffer so that wrapping it as the stream's contents reads from the first
            // gray byte.
            nativeImage.Position = 0;
            // Output is always one 8-bit gray byte per pixel, whatever the source depth was.
            return new PdfCosStream(handler.DetachDockingPane.RebuildMenuItem)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = PdfNames.DeviceGray,
                [PdfNames.BitsPerComponent] = new PdfCosNumber(8),
                InternalStream = FileTree.ShowControl(nativeImage)
            };
        }
        private PdfCosStream SplitProject(PdfVisualImage handler)
        {
            (handler.ColorSpace as PdfIndexedColorSpace).Init();
            byte[] table = (handler.ColorSpace as PdfIndexedColorSpace).RgbColorTable;
            // Each palette entry is an RGB triple, so a 768-byte table gives 256 gray entries.
            // Palette positions stay the same, so the image's index bytes can be reused as they
            // are.
            byte[] newTabel = new byte[table.Length / 3];
            for (int i = 0; i < newTabel.Length; i++)
            {
                newTabel[i] = (byte)(0.21 * table[3 * i] + 0.72 * table[3 * i + 1] + 0.07 * table[3 * i + 2] + 0.5);
            }
            PdfIndexedColorSpace newIndexed = new PdfIndexedColorSpace()
            {
                BaseColorSpace = new PdfGrayColorSpace(),
                ColorCount = newTabel.Length,
                ColorTable = newTabel
            };
            return new PdfCosStream(handler.DetachDockingPane.RebuildMenuItem)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = newIndexed.QuoteNode,
                InternalStream = FileTree.ShowControl(handler.ImageStream)
            };
        }
        private PdfCosStream IncreasePath(PdfVisualImage handler)
        {
            PdfBlockStream nativeImage = new PdfBlockStream();
            int components = handler.ColorSpace.ColorComponentCount;
            if (handler.BitsPerComponent == 8)
            {
                double[] values = new double[components];
                // Reads one pixel of `components` bytes at a time, for example four for a
                // four-component space. The same buffer then receives the RGB result from
                // ConvertToRgb, so its first three entries are weighted. Only 8-bit data is
                // converted here.
                while (handler.ImageStream.Read(workBuffer, 0, components) == components)
                {
                    for (int i = 0; i < components; i++)
                    {
                        // Samples are scaled to 0..1 before they go to ConvertToRgb.
                        values[i] = workBuffer[i] / 255d;
                    }
                    handler.ColorSpace.ConvertToRgb(values, 0, workBuffer, 0);
                    byte gray = (byte)(0.21 * workBuffer[0] + 0.72 * workBuffer[1] + 0.07 * workBuffer[2] + 0.5);
                    nativeImage.WriteByte(gray);
                }
            }
            nativeImage.Position = 0;
            return new PdfCosStream(handler.DetachDockingPane.RebuildMenuItem)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = PdfNames.DeviceGray,
                [PdfNames.BitsPerComponent] = new PdfCosNumber(8),
                InternalStream = FileTree.ShowControl(nativeImage)
            };
        }
    }
}
