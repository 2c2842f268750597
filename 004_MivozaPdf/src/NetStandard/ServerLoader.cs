/*
 * Holds a PDF image dictionary and turns an encoded image stream into PdfStream data. It uses two
 * values read from the dictionary at construction: whether the color space has four components,
 * and the Height entry. Without a dictionary these stay false and 0. Decoding goes through a
 * DockingPaneSite over the source stream, which is configured first and then told to write out.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
    internal class ServerLoader
    {
        private PdfCosDictionary handler;
        private bool syncObjectLength;
        private int firstName;
        private bool uriCollection;

        internal ServerLoader(PdfCosDictionary handler)
        {
            this.handler = handler;

            if (this.handler != null)
            {
                this.handler.ExtractRegistry("/ColorSpace", "");

                syncObjectLength = SplitMenu(this.handler);
                firstName = this.handler.AttachControl(PdfNames.Height, -1);
            }
        }

        internal bool SearchBuilder
        {
            get
            {
                return uriCollection;
            }
            set
            {
                uriCollection = value;
            }
        }

        /// <summary>
        /// Returns true for a /DeviceCMYK or /CMYK name, or for an /ICCBased array whose stream has
        /// N equal to 4. Any other name or array, or a missing entry, gives false.
        /// </summary>
        private bool SplitMenu(PdfCosDictionary handler)
        {
            bool readOnly = false;

            PdfCosName colorSpaceName = handler[PdfNames.ColorSpace] as PdfCosName;

            if (colorSpaceName != null)
            {
                readOnly = (colorSpaceName.Value == "/DeviceCMYK") || (colorSpaceName.Value == "/CMYK");
            }
            else
            {
                PdfCosArray colorSpaceArray = handler[PdfNames.ColorSpace] as PdfCosArray;

                if (colorSpaceArray != null)
                {
                    if (colorSpaceArray.Length > 0)
                    {
                        colorSpaceName = colorSpaceArray[0] as PdfCosName;

                        if (colorSpaceName != null)
                        {
                            if (colorSpaceName.Value == "/ICCBased")
                            {
                                PdfCosStream colorSpaceICCStream = colorSpaceArray[1] as PdfCosStream;

                                // An ICC profile stream counts as four-component only when N is 4,
                                // so RGB or gray profiles leave the result false.
                                if (colorSpaceICCStream != null && colorSpaceICCStream.AttachControl(PdfNames.N, 0) == 4)
                                {
                                    readOnly = true;
                                }
                            }
                        }
                    }
                }
            }
            return readOnly;
        }

        /// <summary>
        /// Creates a fresh PdfBlockStream as the target and passes both flags on as the other
        /// overload's firstName and uriCollection. It then returns the filled block stream.
        /// </summary>
        internal PdfStream RemoveIcon(Stream handler, bool syncObjectLength, bool firstName)
        {
            PdfBlockStream imageData = new PdfBlockStream();
            RemoveIcon(handler, imageData, syncObjectLength, firstName);
            return imageData;
        }

        internal void RemoveIcon(Stream handler, PdfStream syncObjectLength, bool firstName, bool uriCollection)
        {
            DockingPaneSite imageDataReader = new DockingPaneSite(handler);

            // AttachDirectory receives the CMYK flag and height gathered by the constructor before
            // ExtractTextFile writes into the target.
            bool containerAvailable = imageDataReader.AttachDirectory(this.syncObjectLength, this.firstName);

            imageDataReader.ExtractTextFile(syncObjectLength, firstName);
        }
    }
}
