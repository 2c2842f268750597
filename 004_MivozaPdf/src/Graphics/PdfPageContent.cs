/*
 * Turns a page's content into a form XObject so the page can be placed like any form. Construction
 * reads /Contents, the crop box (falling back to the media box), /Resources, /Group and /Rotate
 * from the page. It then builds a stream whose matrix undoes the page rotation and moves the box
 * origin to 0,0. Width and Height are overridden to report the page's size as seen after rotation.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPageContent : PdfFormXObject
    {
        /// <summary>
        /// The name suffix is a new GUID in "N" format, 32 hex digits without hyphens, in upper
        /// case. Each instance therefore gets its own /PageContent_ name.
        /// </summary>
        internal PdfPageContent(PdfCosDictionary cosPage) : base(new PdfCosStream())
        {
            Guid guid = Guid.NewGuid();
            string resourceName = guid.ToString("N").ToUpper();
            ContentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
            ContentStreamContainer[PdfNames.Name] = new PdfCosName("/PageContent_" + resourceName);
            LoadPageContent(cosPage);
        }
        private void LoadPageContent(PdfCosDictionary cosPage)
        {
            PdfCosArray cosContentArray = null;
            // /Contents may be a single stream or an array of streams. Both are normalized to an
            // array, and a missing value becomes an array holding one empty stream.
            PdfCosStream cosPageContent = cosPage[PdfNames.Contents] as PdfCosStream;
            if (cosPageContent == null)
            {
                cosContentArray = cosPage[PdfNames.Contents] as PdfCosArray;
                if (cosContentArray == null)
                {
                    cosContentArray = new PdfCosArray();
                    cosContentArray.Add(new PdfCosStream());
                }
            }
            else
            {
                cosContentArray = new PdfCosArray();
                cosContentArray.Add(cosPageContent);
            }
            /* read the page boxes */
            PdfCosArray cosMediaBox = cosPage[PdfNames.MediaBox] as PdfCosArray;
            PdfCosArray cosCropBox = cosPage[PdfNames.CropBox] as PdfCosArray;
            /* use the media box when the crop box is missing */
            if (cosCropBox == null)
            {
                cosCropBox = cosMediaBox;
            }
            PdfCosStream cosXForm = contentStreamContainer as PdfCosStream;
            cosXForm[PdfNames.Type] = PdfNames.XObject;
            cosXForm[PdfNames.Subtype] = PdfNames.Form;
            cosXForm[PdfNames.BBox] = cosCropBox;
            // Takes the page's /Group as it is, which assigns null when the page has none.
            cosXForm[PdfNames.Group] = cosPage[PdfNames.Group];
            /*  check how many content streams the page has */
            if (cosContentArray.Length > 1)
            {
                cosXForm.InternalStream = new PdfBlockStream();
                /* merge the content streams into one stream */
                for (int i = 0; i < cosContentArray.Length; i++)
                {
                    cosPageContent = cosContentArray[i] as PdfCosStream;
                    cosPageContent.DecodedStream.WriteTo(cosXForm.InternalStream);
                    cosXForm.InternalStream.WriteByte((byte)' ');
                }
                // The merged stream is replaced by the result of FileTree.ShowControl, and /Filter
                // is set to FlateDecode for the new stream.
                cosXForm.InternalStream = FileTree.ShowControl((Stream)cosXForm.InternalStream);
                cosXForm[PdfNames.Filter] = PdfNames.FlateDecode;
            }
            else
            {
                // With one stream, its InternalStream and /Filter are taken over without decoding.
                cosXForm.InternalStream = ((PdfCosStream)cosContentArray[0]).InternalStream;
                cosXForm[PdfNames.Filter] = ((PdfCosStream)cosContentArray[0])[PdfNames.Filter];
            }
            /*  updates the resources */
            PdfCosDictionary cosResources = cosPage[PdfNames.Resources] as PdfCosDictionary;
            if (cosResources != null)
            {
                cosXForm[PdfNames.Resources] = cosResources;
            }
            /* compute transformation in function of source orientation and apply value */
            double x1 = cosCropBox.GetElementAsNumber(0);
            double y1 = cosCropBox.GetElementAsNumber(1);
            double x2 = cosCropBox.GetElementAsNumber(2);
            double y2 = cosCropBox.GetElementAsNumber(3);
            // A fresh array of the same numbers replaces the crop box array that was set as BBox
            // earlier. The form thus no longer holds the page's own array object.
            double[] clipBox = new double[4];
            clipBox[0] = x1;
            clipBox[1] = y1;
            clipBox[2] = x2;
            clipBox[3] = y2;
            double[] matrix = null;
            int pageRotation = cosPage.AttachControl("/Rotate", 0);
            // The C# remainder keeps the sign, so 450 becomes 90 and -90 stays -90. This is why
            // negative cases are listed too.
            pageRotation = pageRotation % 360;
            switch (pageRotation)
            {
                case 0:
                    cosXForm["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(x2 - x1));
                    cosXForm["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(y2 - y1));
                    matrix = new double[] { 1, 0, 0, 1, -x1, -y1 };
                    break;
                // The matrix maps (x, y) to (y - y1, x2 - x). For crop box 0 0 612 792, the corner
                // (612, 0) goes to (0, 0) and (0, 792) goes to (792, 612). Hence width and height
                // are swapped in the entries above.
                case 90:
                case -270:
                    cosXForm["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(y2 - y1));
                    cosXForm["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(x2 - x1));
                    matrix = new double[] { 0, -1, 1, 0, -y1, x2 };
                    break;
                case 180:
                case -180:
                    cosXForm["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(x2 - x1));
                    cosXForm["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(y2 - y1));
                    // The matrix maps (x, y) to (x2 - x, y2 - y), which turns the box half a turn
                    // while keeping it at the origin.
                    matrix = new double[] { -1, 0, 0, -1, x2, y2 };
                    break;
                case -90:
                case 270:
                    cosXForm["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(y2 - y1));
                    cosXForm["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(x2 - x1));
                    // The matrix maps (x, y) to (y2 - y, x - x1). This is the opposite quarter
                    // turn to the 90 case, with the same swapped size.
                    matrix = new double[] { 0, 1, -1, 0, y2, -x1 };
                    break;
            }
            cosXForm[PdfNames.BBox] = new PdfCosArray(clipBox);
            cosXForm[PdfNames.Matrix] = new PdfCosArray(matrix);
        }
        /// <summary>
        /// Reads the stored rotated size rather than the BBox, defaulting to 0. A 612 x 792 crop
        /// box with /Rotate 90 reports width 792.
        /// </summary>
        public override double Width
        {
            get
            {
                double l1 = contentStreamContainer.OpenMemory("/XFSPDF:SourceWidth", 0);
                return l1;
            }
        }
        /// <summary>
        /// For the same page, this reports height 612.
        /// </summary>
        public override double Height
        {
            get
            {
                double l1 = contentStreamContainer.OpenMemory("/XFSPDF:SourceHeight", 0);
                return l1;
            }
        }
        public PdfSeparationInfo SeparationInfo
        {
            get { return separationInfo; }
            internal set { separationInfo = value; }
        }
        #region Fields
        private PdfSeparationInfo separationInfo;
        #endregion
    }
}
