/*
 * Reads JPEG 2000 images through the BitMiracle Jpeg2k library for use as PDF image data.
 * GenerateEmulator only opens the stream and reports the image's width, height and component
 * count. The CheckActivator pair decodes the image and writes its component bytes, interleaved,
 * into the first strip of a PdfImageStream, with the option of leaving out a trailing alpha
 * channel. Two ref integers carry the target's current width and height in and the image's width
 * and height out, and they decide whether the strips are rebuilt.
 */
using System;
using System.IO;
using BitMiracle.Jpeg2k;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class ContextFactory
    {
        public ContextFactory()
        {
        }

        /// <summary>
        /// Opens the image only to read header values. The out parameters receive the width, the
        /// height and the count of all components, alpha included.
        /// </summary>
        internal void GenerateEmulator(Stream handler, out int syncObjectLength, out int firstName, out int uriCollection)
        {
            // The library license is registered before each image is opened, in both methods.
            BitMiracle.Jpeg2k.LicenseManager.SetLicense("LICENSE-KEY-PLACEHOLDER", "licensee@vendor.example");
            using (var image = new J2kImage(handler))
            {
                J2kDecodingOptions options = new J2kDecodingOptions();
                options.UpsampleComponents = true;   // for 422 subsampling type
                syncObjectLength = image.Width;
                firstName = image.Height;
                uriCollection = image.ComponentsInfo.Count;
            }
        }

        internal PdfImageStream CheckActivator(Stream handler, bool syncObjectLength, ref int firstName, ref int uriCollection)
        {
            // Wraps the stream overload around a fresh 1x1 image stream. The strips are rebuilt
            // whenever the passed width and height differ from the image's.
            PdfImageStream syncObject = new PdfImageStream(1, 1);
            CheckActivator(handler, syncObject, syncObjectLength, ref firstName, ref uriCollection);
            return syncObject;
        }

        /// <summary>
        /// The bool chooses whether a trailing alpha component is left out. uriCollection and
        /// containerAvailable hold the target's current width and height, and they are replaced by
        /// the image's values whenever the strips are rebuilt.
        /// </summary>
        internal void CheckActivator(Stream handler, PdfImageStream syncObjectLength, bool firstName, ref int uriCollection, ref int containerAvailable)
        {
            BitMiracle.Jpeg2k.LicenseManager.SetLicense("LICENSE-KEY-PLACEHOLDER", "licensee@vendor.example");
            J2kOpenOptions openOptions = new J2kOpenOptions();
            openOptions.IgnoreColorInformation = true;
            using (var image = new J2kImage(handler, openOptions))
            {
                J2kDecodingOptions options = new J2kDecodingOptions()
                {
                    UpsampleComponents = true   // for 422 subsampling type
                };
                int numComps = image.ComponentsInfo.Count;
                var colorspace = image.ColorSpace;
                // Only the first numComps components are copied, so lowering the count drops the
                // last component: 4 to 3 for sRGB, 5 to 4 for CMYK, 2 to 1 for gray. Any other
                // color space keeps every component.
                switch (colorspace)
                {
                    case J2kColorSpace.Srgb:
                        if (numComps == 4 && firstName == true)
                        {
                            // Alpha channel is not included in the PDF image
                            numComps = 3;
                        }
                        break;
                    case J2kColorSpace.Cmyk:
                        if (numComps == 5 && firstName == true)
                        {
                            // Alpha channel is not included in the PDF image
                            numComps = 4;
                        }
                        break;
                    case J2kColorSpace.Gray:
                        if (numComps == 2 && firstName == true)
                        {
                            // Alpha channel is not included in the PDF image
                            numComps = 1;
                        }
                        break;
                }
                // Strips are rebuilt when the image size differs from the passed size or when the
                // target is empty. A temporary stream with the same row length and height supplies
                // the strip layout. Example: a 100x50 sRGB image with alpha dropped gives
                // rowLength 300 and 50 rows.
                if (uriCollection != image.Width || containerAvailable != image.Height || syncObjectLength.Length == 0)
                {
                    uriCollection = image.Width;
                    containerAvailable = image.Height;
                    int rowLength = checked(uriCollection * numComps);
                    PdfImageStream dummyStream = new PdfImageStream(rowLength, containerAvailable);
                    syncObjectLength.SetStrips(rowLength, containerAvailable, dummyStream.Strips);
                }


                try
                {
                    var imageData = image.Decode(options);
                    J2kPixels[] pixels = new J2kPixels[numComps];

                    int j;
                    for (j = 0; j < pixels.Length; j++)
                        pixels[j] = imageData.Components[j].GetPixels();

                    int k = pixels[0].Count;
                    int i = 0;
                    var stripData = syncObjectLength.Strips[0];
                    int ptr = 0;
                    // Components are interleaved pixel by pixel into the first strip. With 3
                    // components, pixel n fills bytes 3n, 3n+1 and 3n+2.
                    for (int n = 0; n < k; n++)
                    {
                        for (i = 0; i < pixels.Length; i++)
                            stripData[ptr++] = (byte)pixels[i][n];
                    }
                }
                catch (Exception)
                {

                }

                // The minimum length counts every component, alpha included. Example: a 100x50
                // sRGB image with alpha needs at least 20000 bytes.
                int totalLength = checked(uriCollection * containerAvailable * image.ComponentsInfo.Count);
                if (syncObjectLength.Length < totalLength)
                {
                    syncObjectLength.SetLength(totalLength);
                }
                // Rewinds the stream so the caller reads it from the start.
                syncObjectLength.Position = 0;
            }
        }
    }
}
