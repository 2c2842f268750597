/*
 * Wraps a PDF form XObject: a stream whose dictionary carries /Type, /Subtype, /BBox, /Resources
 * and optional /Matrix, /Group, /Measure and /PtData entries. It can be built blank at a given
 * size, wrapped around an existing stream, or built from an image that is drawn into it according
 * to the image's orientation. A PdfGraphics is bound to the form, and its RemoveIcon points at the
 * same stream, so drawing and dictionary edits reach one PDF object. Width, Height and Matrix read
 * the dictionary on every call. The Measure, PointData and TransparencyGroup setters write the
 * dictionary and keep a wrapper in a field.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Spatial;

namespace Mivoza.Pdf.Graphics
{
    public class PdfFormXObject : PdfContentStreamContainer
    {
        /// <summary>
        /// Builds an empty form whose BBox is [0 0 width height], so Width and Height later return
        /// exactly width and height. Its resources hold only a ProcSet array, and its content
        /// starts as a fresh PdfBlockStream.
        /// </summary>
        public PdfFormXObject(double width, double height) : base(new PdfCosStream())
        {
            contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
            contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
            var cosBBox = new PdfCosArray(new double[] { 0, 0, width, height });
            contentStreamContainer[PdfNames.BBox] = cosBBox;
            PdfCosArray procSetArray = new PdfCosArray();
            procSetArray.Add(new PdfCosName("/PDF"));
            procSetArray.Add(new PdfCosName("/Text"));
            procSetArray.Add(new PdfCosName("/ImageB"));
            procSetArray.Add(new PdfCosName("/ImageC"));
            PdfCosDictionary cosResources = new PdfCosDictionary();
            cosResources[PdfNames.ProcSet] = procSetArray;
            contentStreamContainer[PdfNames.Resources] = cosResources;
            graphics = new PdfGraphics(this);
            graphics.RemoveIcon = contentStreamContainer as PdfCosStream;
            graphics.RemoveIcon.InternalStream = new PdfBlockStream();
            // The stream must be set on RemoveIcon before this call, because the call writes into
            // that same stream. It passes the box as origin plus width and height.
            FunctionEditor.SelectMenuItem(graphics.RemoveIcon.InternalStream, 0, 0, width, height, 0);
        }
        /// <summary>
        /// Wraps a stream that already exists and keeps its entries except /Subtype, which is
        /// forced to /Form. A /Group dictionary found here is turned into a typed wrapper by
        /// PdfGroupXObject.ReduceTreeNode, so TransparencyGroup reflects it. /Measure and /PtData
        /// are not read back into their properties.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfFormXObject(PdfCosStream cosFormXObject) : base(cosFormXObject)
        {
            contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
            graphics = new PdfGraphics(this);
            graphics.RemoveIcon = contentStreamContainer as PdfCosStream;
            var cosGroup = contentStreamContainer[PdfNames.Group] as PdfCosDictionary;
            if (cosGroup != null)
            {
                transparencyGroup = PdfGroupXObject.ReduceTreeNode(cosGroup);
            }
        }
        /// <summary>
        /// Builds a form sized to the image's logical width and height, then draws the image into
        /// it. The rotation, flip and anchor arguments depend on the image's orientation.
        /// </summary>
        internal PdfFormXObject(PdfImage obj) : base(new PdfCosStream())
        {
            contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
            contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
            double width = obj.LogicalWidth;
            double height = obj.LogicalHeight;
            PdfCosArray cosBBox = new PdfCosArray(new double[] { 0, 0, width, height });
            contentStreamContainer[PdfNames.BBox] = cosBBox;
            PdfCosArray procSetArray = new PdfCosArray();
            procSetArray.Add(new PdfCosName("/PDF"));
            procSetArray.Add(new PdfCosName("/Text"));
            procSetArray.Add(new PdfCosName("/ImageB"));
            procSetArray.Add(new PdfCosName("/ImageC"));
            PdfCosDictionary cosResources = new PdfCosDictionary();
            cosResources[PdfNames.ProcSet] = procSetArray;
            contentStreamContainer[PdfNames.Resources] = cosResources;
            graphics = new PdfGraphics(this);
            graphics.RemoveIcon = contentStreamContainer as PdfCosStream;
            graphics.RemoveIcon.InternalStream = new PdfBlockStream();
            FunctionEditor.SelectMenuItem(graphics.RemoveIcon.InternalStream, 0, 0, width, height, 0);
            // The orientation is saved and the image is set to TopLeft while it is drawn. The
            // orientation therefore takes effect only through the switch arguments below. It is
            // restored afterwards, so the caller's image is left as it was.
            PdfImageOrientation orientation = obj.Orientation;
            obj.Orientation = PdfImageOrientation.TopLeft;
            switch (orientation)
            {
                case PdfImageOrientation.TopLeft:
                    PdfSize sizeTopLeft = graphics.DrawImage(obj, 0, 0, width, height);
                    break;
                case PdfImageOrientation.TopRight:
                    PdfSize sizeTopRight = graphics.DrawImage(obj, 0, 0, width, height, 0, PdfFlipDirection.HorizontalFlip);
                    break;
                // The anchor is the far corner (width, height) with a 180 degree rotation. For a
                // 100 x 50 image, drawing starts at (100, 50).
                case PdfImageOrientation.BottomRight:
                    PdfSize sizeBottomRight = graphics.DrawImage(obj, width, height, width, height, 180);
                    break;
                case PdfImageOrientation.BottomLeft:
                    PdfSize sizeBottomLeft = graphics.DrawImage(obj, 0, 0, width, height, 0, PdfFlipDirection.HorizontalFlip);
                    break;
                case PdfImageOrientation.LeftTop:
                    PdfSize sizeLeftTop = graphics.DrawImage(obj, width, 0, width, height, -90, PdfFlipDirection.HorizontalFlip);
                    break;
                // Here the draw size is passed as height by width. For a 100 x 50 image, it is
                // drawn as 50 x 100 at (100, 0), rotated by -90.
                case PdfImageOrientation.RightTop:
                    PdfSize sizeRightTop = graphics.DrawImage(obj, width, 0, height, width, -90);
                    break;
                case PdfImageOrientation.RightBottom:
                    PdfSize sizeRightBottom = graphics.DrawImage(obj, 0, height, width, height, 90, PdfFlipDirection.HorizontalFlip);
                    break;
                case PdfImageOrientation.LeftBottom:
                    PdfSize sizeLeftBottom = graphics.DrawImage(obj, 0, height, height, width, 90);
                    break;
                default:
                    PdfSize defaultsize = graphics.DrawImage(obj, 0, 0, width, height);
                    break;
            }
            obj.Orientation = orientation;
        }
        /// <summary>
        /// Passes two sets of six numbers to FunctionEditor.BatchBuildTemplate on the form's
        /// stream. The first set carries Height, so this requires a /BBox array.
        /// </summary>
        internal override void DisableDisk()
        {
            FunctionEditor.BatchBuildTemplate(graphics.RemoveIcon.InternalStream, 1, 0, 0, 1, 0, Height);
            FunctionEditor.BatchBuildTemplate(graphics.RemoveIcon.InternalStream, 1, 0, 0, -1, 0, 0);
        }
        /// <summary>
        /// Sends the current BBox corners to SelectMenuItem. The constructors sent origin plus
        /// width and height instead, and the two agree only while the box starts at 0,0.
        /// </summary>
        internal override void DisconnectMenuItem()
        {
            PdfCosArray cosBBox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
            double x1 = cosBBox.GetElementAsNumber(0);
            double y1 = cosBBox.GetElementAsNumber(1);
            double x2 = cosBBox.GetElementAsNumber(2);
            double y2 = cosBBox.GetElementAsNumber(3);
            FunctionEditor.SelectMenuItem(graphics.RemoveIcon.InternalStream, x1, y1, x2, y2, 0);
        }
        /// <summary>
        /// Looks up key in /Resources /Properties and returns a new PdfOptionalContentGroup only
        /// when that entry's /Type is /OCG. The group's DefaultState is set to On. It returns null
        /// when resources, properties or the key are absent, or when the entry isn't an OCG.
        /// </summary>
        internal override PdfOptionalContentGroup RegisterComponent(string key)
        {
            PdfOptionalContentGroup ocg = null;
            PdfCosDictionary cosResources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (cosResources != null)
            {
                PdfCosDictionary cosOCGs = cosResources[PdfNames.Properties] as PdfCosDictionary;
                if (cosOCGs != null)
                {
                    foreach (string ocgKey in cosOCGs.Keys)
                    {
                        if (ocgKey == key)
                        {
                            PdfCosDictionaryContainer cosOCG = cosOCGs[ocgKey] as PdfCosDictionaryContainer;
                            if (cosOCG != null && cosOCG.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
                            {
                                ocg = new PdfOptionalContentGroup((PdfCosDictionary)cosOCG);
                                ocg.DefaultState = PdfOptionalContentGroupDefaultState.On;
                            }
                        }
                    }
                }
            }
            return ocg;
        }
        /// <summary>
        /// Returns the live stream dictionary, so a caller's edits change the form directly.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return this.contentStreamContainer;
            }
        }
        /// <summary>
        /// Gets the width of this PDF form.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public virtual double Width
        {
            // Computed from the BBox on each call, so the form needs a /BBox array. For example,
            // [10 20 110 70] gives width 100.
            get
            {
                PdfCosArray cosBBox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
                double x1 = cosBBox.GetElementAsNumber(0);
                double x2 = cosBBox.GetElementAsNumber(2);
                return x2 - x1;
            }
        }
        /// <summary>
        /// Gets the height of this PDF form.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public virtual double Height
        {
            // For example, [10 20 110 70] gives height 50.
            get
            {
                PdfCosArray cosBBox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
                double y1 = cosBBox.GetElementAsNumber(1);
                double y2 = cosBBox.GetElementAsNumber(3);
                return y2 - y1;
            }
        }
        public PdfGraphics Graphics
        {
            get
            {
                return this.graphics;
            }
        }
        /// <summary>
        /// The getter returns only what was set through this property. Setting it writes the
        /// wrapper's IncreaseDrive dictionary under /Measure, and null assigns null to that key.
        /// </summary>
        public PdfMeasure Measure
        {
            get { return pdfMeasure; }
            set
            {
                pdfMeasure = value;
                if (pdfMeasure != null)
                {
                    contentStreamContainer[PdfNames.Measure] = pdfMeasure.IncreaseDrive;
                }
                else
                {
                    contentStreamContainer[PdfNames.Measure] = null;
                }
            }
        }
        /// <summary>
        /// Works like Measure: the wrapper's CheckActivator dictionary is written under /PtData,
        /// and null assigns null to the key.
        /// </summary>
        public PdfPointData PointData
        {
            get { return pointdata; }
            set
            {
                pointdata = value;
                if (pointdata != null)
                {
                    contentStreamContainer[PdfNames.PtData] = pointdata.CheckActivator;
                }
                else
                {
                    contentStreamContainer[PdfNames.PtData] = null;
                }
            }
        }
        /// <summary>
        /// The wrapper's CheckActivator dictionary is written under /Group. Unlike Measure, the
        /// wrapping constructor also fills this property from an existing /Group.
        /// </summary>
        public PdfGroupXObject TransparencyGroup
        {
            get { return transparencyGroup; }
            set
            {
                transparencyGroup = value;
                if (transparencyGroup != null)
                {
                    contentStreamContainer[PdfNames.Group] = transparencyGroup.CheckActivator;
                }
                else
                {
                    contentStreamContainer[PdfNames.Group] = null;
                }
            }
        }
        public PdfMatrix Matrix
        {
            // Returns null when /Matrix is absent or doesn't hold exactly six entries.
            get
            {
                PdfMatrix matrix = null;
                PdfCosArray cosMatrix = contentStreamContainer[PdfNames.Matrix] as PdfCosArray;
                if (cosMatrix != null)
                {
                    if (cosMatrix.Length == 6)
                    {
                        matrix = new PdfMatrix(cosMatrix.ExtractXmlFile());
                    }
                }
                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // The order M11 M12 M21 M22 TX TY matches the PDF matrix layout [a b c d e f].
                    contentStreamContainer[PdfNames.Matrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
                }
                else
                {
                    contentStreamContainer[PdfNames.Matrix] = null;
                }
            }
        }
        /// <summary>
        /// Kept only in the field. Nothing here writes it into the form dictionary.
        /// </summary>
        public PdfStructureElement StructureElement
        {
            get
            {
                return structElement;
            }
            set
            {
                structElement = value;
            }
        }

        #region  Private members

        /// <summary>
        /// Created in every constructor and bound to this form. Its RemoveIcon is the form's own
        /// stream.
        /// </summary>
        private PdfGraphics graphics;
        private PdfMeasure pdfMeasure = null;
        private PdfPointData pointdata = null;
        private PdfGroupXObject transparencyGroup;
        PdfStructureElement structElement = null;

        #endregion
    }
}
