/*
 * Models a PDF square annotation and builds its own appearance. The ConnectDevice override
 * generates a Form XObject that draws one rectangle using the border color, border width, interior
 * color and opacity currently stored in the annotation dictionary. The color, width and bounds
 * setters write their COS entries first and then call ConnectDevice, so the /AP /N stream follows
 * the latest values. Colors are decoded from COS arrays by length into gray, RGB or CMYK, and the
 * border width comes from the /BS dictionary with a default of 1.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf;
namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a square annotation.
    /// </summary>
    public class PdfSquareAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSquareAnnotation"/> class.
        /// </summary>
        public PdfSquareAnnotation()
        {
            // A new annotation gets a 1 by 1 rectangle at the origin and a red /C border color (1,
            // 0, 0), and its appearance is built immediately.
            NavigateConfig[PdfNames.Subtype] = PdfNames.Square;
            NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            NavigateConfig[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Square;
            ConnectDevice();
        }

        internal PdfSquareAnnotation(PdfCosDictionary handler)
            : base(handler)
        {
            // This constructor does not call ConnectDevice; the appearance is rebuilt only when a
            // setter runs.
            annotationType = PdfAnnotationType.Square;
        }

        /// <summary>
        /// Gets or sets the color of the annotation's interior.
        /// </summary>  
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor result = null;
                // The interior fill is read from /IC; a missing array, or one whose length is not
                // 1, 3 or 4, yields null, meaning no fill.
                PdfCosArray colorArray = NavigateConfig[PdfNames.IC] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] colors = colorArray.ExtractXmlFile();
                    switch (colors.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(colors[0]);
                            break;
                        case 3:
                            // Components are rounded to bytes: 0.2 * 255 + 0.5 = 51.5, stored as
                            // 51.
                            result = new PdfRgbColor((byte)(colors[0] * 255 + 0.5), (byte)(colors[1] * 255 + 0.5), (byte)(colors[2] * 255 + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                            break;
                        default:
                            break;
                    }
                }
                return result;
            }
            set
            {
                // The value is compared with a freshly decoded color before anything is written or
                // rebuilt. Null clears /IC, so the rectangle is then stroked only.
                if (this.InteriorColor != value)
                {
                    if (value != null)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        {
                            throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                        }
                        double[] colors = value.BatchBuildEmulator;
                        NavigateConfig[PdfNames.IC] = new PdfCosArray(colors);
                    }
                    else
                    {
                        NavigateConfig[PdfNames.IC] = null;
                    }
                    ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the annotation's border.
        /// </summary>  
        public PdfColor BorderColor
        {
            get
            {
                PdfColor result = null;
                // The border color is the annotation's /C entry; null means no stroke is drawn.
                PdfCosArray colorArray = NavigateConfig[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] colors = colorArray.ExtractXmlFile();
                    switch (colors.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(colors[0]);
                            break;
                        case 3:
                            result = new PdfRgbColor((byte)(colors[0] * 255 + 0.5), (byte)(colors[1] * 255 + 0.5), (byte)(colors[2] * 255 + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                            break;
                        default:
                            break;
                    }
                }
                return result;

            }
            set
            {
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }
                    double[] colors = value.BatchBuildEmulator;
                    NavigateConfig[PdfNames.C] = new PdfCosArray(colors);
                }
                else
                {
                    // Clearing /C removes the stroke, and ConnectDevice runs on every set, even
                    // when the value is unchanged.
                    NavigateConfig[PdfNames.C] = null;
                }
                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the width of the annotation's border.
        /// </summary>  
        public double BorderWidth
        {
            get
            {
                // The width defaults to 1 both when /BS is missing and when /BS has no /W.
                double result = 1;
                PdfCosDictionary borderStyle = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    result = borderStyle.OpenMemory("/W", 1);
                }
                return result;
            }
            set
            {
                // Negative widths are rejected. Zero is allowed and gives a rectangle with no
                // stroke and no w operator.
                if (value< 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }
                if (value != BorderWidth)
                {
                    PdfCosDictionary borderStyle = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        borderStyle = new PdfCosDictionary();
                        NavigateConfig[PdfNames.BS] = borderStyle;
                        // A newly created /BS gets style /S, the solid border style name in the
                        // PDF standard.
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }
                    borderStyle[PdfNames.W] = new PdfCosNumber(value);
                    ConnectDevice();
                }
            }
        }      

        internal override PdfStandardRectangle CloneNode
        {
            get
            {
                return base.CloneNode;
            }
            set
            {
                // Changing the bounds rebuilds the appearance so its BBox matches the new size.
                base.CloneNode = value;
                ConnectDevice();
            }
        }

        /// <summary>
        /// Rebuilds the appearance stream from the current property values and replaces /AP with
        /// it.
        /// </summary>
        internal override void ConnectDevice()
        {
            PdfCosStream apStream = new PdfCosStream();
            apStream[PdfNames.Type] = PdfNames.XObject;
            apStream[PdfNames.Subtype] = PdfNames.Form;
            apStream[PdfNames.FormType] = new PdfCosNumber(1);
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            PdfCosDictionary apResources = new PdfCosDictionary();
            apResources[PdfNames.ProcSet] = procSet;
            string opacityOperator = "";
            // An opacity below 1 and not negative adds an ExtGState resource named Opacity that
            // sets both stroke (CA) and fill (ca) alpha, and the content starts with /Opacity gs.
            // At 1, or below 0, no graphics state is emitted.
            if (this.Opacity < 1)
            {
                if (this.Opacity >= 0)
                {
                    PdfCosDictionaryContainer opacityGraphicState = new PdfCosDictionaryContainer();
                    opacityGraphicState[PdfNames.Type] = PdfNames.ExtGState;
                    opacityGraphicState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                    opacityGraphicState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                    PdfCosDictionary graphicStateResource = new PdfCosDictionary();
                    graphicStateResource["/Opacity"] = opacityGraphicState;
                    apResources[PdfNames.ExtGState] = graphicStateResource;
                    opacityOperator = "/Opacity gs\r\n";
                }
            }
            apStream[PdfNames.Resources] = apResources;
            PdfStandardRectangle bounds = CloneNode;
            double width = bounds.Width;
            double height = bounds.Height;
            int rotation = this.Rotation;
            // For quarter-turn rotations the form's width and height are swapped: bounds of 40 by
            // 10 at rotation 90 give a 10 by 40 BBox, while 0 and 180 keep 40 by 10.
            if (rotation == 90 ||
                rotation == -90 ||
                rotation == 270 ||
                rotation == -270)
            {
                width = bounds.Height;
                height = bounds.Width;
            }
            double[] formBB = new double[]
            {
                0,
                0,
                width,
                height
            };
            apStream[PdfNames.BBox] = new PdfCosArray(formBB);
            // The form matrix is derived from the BBox and the rotation by
            // FunctionEditor.ReduceTreeNode.
            double[] formMatrix = FunctionEditor.ReduceTreeNode(formBB, rotation);
            apStream[PdfNames.Matrix] = new PdfCosArray(formMatrix);
            apStream.InternalStream = new PdfBlockStream();

            StreamSite.CheckActivator(apStream.InternalStream, opacityOperator); //opacity operator

            double borderWidth = this.BorderWidth;
            // Index into the painting operators: 0 paints nothing, 1 fills (f), 2 strokes (S) and
            // 3 fills and strokes (B). The border adds 2 and the interior adds 1.
            string[] actions = { "", "f", "S", "B" };
            int action = 0;
            // A stroke is added only with a border color and a positive width. DetachDockingPane
            // is given doubleBuffer at offset 0, and its returned length bounds what
            // GenerateEmulator writes from that buffer, with the flag true for the border and
            // false for the interior.
            if (this.BorderColor != null && borderWidth > 0)
            {
                int length = this.BorderColor.DetachDockingPane(doubleBuffer, 0);
                StreamSite.GenerateEmulator(apStream.InternalStream, doubleBuffer, 0, length, true);
                action = 2;
            }
            // An interior color raises the action by one. A red border of width 1 with a blue
            // interior gives action 3 and operator B, while an interior with no border color gives
            // action 1 and operator f.
            if (this.InteriorColor != null)
            {
                int length = this.InteriorColor.DetachDockingPane(doubleBuffer, 0);
                StreamSite.GenerateEmulator(apStream.InternalStream, doubleBuffer, 0, length, false);
                action += 1;
            }
            if (borderWidth > 0)
            {
                StreamSite.BatchBuildConnection(apStream.InternalStream, new double[] { borderWidth }); //border width
                StreamSite.CheckActivator(apStream.InternalStream, "w\n"); //border width operator
            }
            // The rectangle is inset by half the border width so the stroke stays inside the BBox:
            // width 20, height 10 and border 2 give 1 1 18 8 re, whose stroke spans 0..20 by
            // 0..10.
            StreamSite.BatchBuildConnection(apStream.InternalStream, new double[] { borderWidth / 2, borderWidth / 2, width - borderWidth, height - borderWidth }); //square
            StreamSite.CheckActivator(apStream.InternalStream, "re\n");  //square operator
            // With action 0, only a newline follows re, so the path is defined but not painted.
            StreamSite.CheckActivator(apStream.InternalStream, actions[action] + "\n");  //fill and/or stroke operator           

            // The finished content is passed through FileTree.ShowControl and marked /FlateDecode
            // before it is stored.
            apStream.InternalStream = FileTree.ShowControl(apStream.InternalStream);
            apStream[PdfNames.Filter] = PdfNames.FlateDecode;

            // A fresh /AP dictionary holding only /N replaces any previous one, and appearance is
            // updated to wrap the same stream so NormalAppearance returns it.
            PdfCosDictionary aPDictionary = new PdfCosDictionary();
            aPDictionary[PdfNames.N] = apStream;
            NavigateConfig[PdfNames.AP] = aPDictionary;
            appearance = new PdfAnnotationAppearance(apStream);
        }
    }
}
