/*
 * Refers to an image XObject by name for the PDF Do operator and, when built with the image's
 * stream, decodes that stream on demand. Only the internal constructor can supply the stream, and
 * FindAction passes just the name and the code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Content;
using System;
using Mivoza.Pdf.Imaging;


namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayImageXObjectOperator : PdfContentStreamOperator
    {
        private PdfCosStream imageStream;
        private PdfCosName imageID;
        private PdfVisualImage image;

        public PdfDisplayImageXObjectOperator()
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        /// <summary>
        /// The public constructor passes a null stream, so Image stays null for operators made this
        /// way.
        /// </summary>
        public PdfDisplayImageXObjectOperator(PdfCosName imageID)
            : this(imageID, null)
        {
        }

        internal PdfDisplayImageXObjectOperator(PdfCosName imageID, PdfCosStream imageStream)
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            this.imageID = imageID;
            this.imageStream = imageStream;
        }


        public PdfCosName ImageID
        {
            get
            {
                return imageID;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ImageID");
                }
                imageID = value;
            }
        }


        public PdfVisualImage Image
        {
            get
            {
                if (image == null)
                {
                    if (imageStream != null)
                    {
                        // The decoded result is cached. If GenerateEmulator returns null, the next
                        // read tries again.
                        image = PdfImageDecoder.GenerateEmulator(imageStream);
                    }
                }
                return image;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // A null ImageID means nothing is passed to the stream, not even the code.
            if (imageID != null)
            {
                StreamSite.CheckActivator(stream, imageID.Value);
                stream.WriteByte(32);
                base.FindAction(stream);
            }
        }
    }
}
