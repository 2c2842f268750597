/*
 * Represents a polyline markup annotation whose vertices live in the /Vertices array of its
 * underlying dictionary. Its appearance is rebuilt as a Form XObject whenever geometry or style
 * changes. The Points setter stores the converted vertices and recomputes /Rect as their bounding
 * box plus a 25-unit margin. The point, color and width setters call ConnectDevice, which reads
 * /Rect, /Vertices, /C, /IC, /BS and the opacity back to draw the path. Points can only be set
 * once the annotation has a page, because each point is converted through that page.
 */
using System;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Polyline markup annotation; ConnectDevice also closes the path when annotationType is
    /// Polygon.
    /// </summary>
    public class PdfPolylineAnnotation : PdfMarkupAnnotation
    {
        public PdfPolylineAnnotation()
        {
            // New annotations start with a placeholder 1x1 /Rect at the origin and a red /C (RGB
            // 1,0,0); the real bounds come later from Points.
            this.NavigateConfig[PdfNames.Subtype] = PdfNames.PolyLine;
            this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[]
            {
                0.0,
                0.0,
                1.0,
                1.0
            });
            this.NavigateConfig[PdfNames.C] = new PdfCosArray(new double[]
            {
                1.0,
                0.0,
                0.0
            });
            this.annotationType = PdfAnnotationType.Polyline;
            // Builds the first appearance stream, which has no path until Points is set.
            this.ConnectDevice();
        }

        /// <summary>
        /// Wraps an existing dictionary; no appearance is rebuilt here, so any stored /AP stays
        /// until a setter runs.
        /// </summary>
        internal PdfPolylineAnnotation(PdfCosDictionary handler)
            : base(handler)
        {
            this.annotationType = PdfAnnotationType.Polyline;
        }

        public PdfPoint[] Points
        {
            get
            {
                // Returns null, not an empty array, when /Vertices is missing or has no elements.
                PdfPoint[] array = null;
                PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.Vertices] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    if (pdfCosArray.Length > 0)
                    {
                        // Numbers are read as x,y pairs; integer division drops an odd trailing
                        // number, so 5 numbers give 2 points.
                        array = new PdfPoint[pdfCosArray.Length / 2];
                        for (int i = 0; i < array.Length; i++)
                        {
                            double elementAsNumber = pdfCosArray.GetElementAsNumber(2 * i);
                            double elementAsNumber2 = pdfCosArray.GetElementAsNumber(2 * i + 1);
                            // With a page, each stored pair goes through
                            // MenuInvoker.GenerateEmulator with that page; without one, the raw
                            // stored values are returned.
                            if (this.Page != null)
                            {
                                array[i] = MenuInvoker.GenerateEmulator(new PdfPoint(elementAsNumber, elementAsNumber2), this.Page);
                            }
                            else
                            {
                                array[i] = new PdfPoint(elementAsNumber, elementAsNumber2);
                            }
                        }
                    }
                }
                return array;
            }
            set
            {
                // The page is required because each point is passed through
                // MenuInvoker.CheckActivator with it before being stored.
                if (this.Page == null)
                {
                    throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
                }
                if (value == null)
                {
                    // Clearing removes /Vertices but leaves /Rect and the current appearance as
                    // they are.
                    this.NavigateConfig[PdfNames.Vertices] = null;
                }
                else
                {
                    // Min and max start from ±999999 sentinels so the first non-null point
                    // replaces them.
                    double num = 999999.0;
                    double num2 = 999999.0;
                    double num3 = -999999.0;
                    double num4 = -999999.0;
                    bool flag = false;
                    PdfCosArray pdfCosArray = new PdfCosArray();
                    // A fresh array replaces any previous vertices before it is filled.
                    this.NavigateConfig[PdfNames.Vertices] = pdfCosArray;
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Null entries are skipped; the flag records whether any point was stored,
                        // so all-null input empties /Vertices but leaves /Rect unchanged.
                        if (value[i] != null)
                        {
                            PdfPoint pdfPoint = MenuInvoker.CheckActivator(value[i], this.Page);
                            pdfCosArray.Add(new PdfCosNumber(pdfPoint.X));
                            pdfCosArray.Add(new PdfCosNumber(pdfPoint.Y));
                            if (pdfPoint.X < num)
                            {
                                num = pdfPoint.X;
                            }
                            if (pdfPoint.X > num3)
                            {
                                num3 = pdfPoint.X;
                            }
                            if (pdfPoint.Y < num2)
                            {
                                num2 = pdfPoint.Y;
                            }
                            if (pdfPoint.Y > num4)
                            {
                                num4 = pdfPoint.Y;
                            }
                            flag = true;
                        }
                    }
                    if (flag)
                    {
                        // /Rect is the bounding box of the converted points widened by 25 on every
                        // side, e.g. points (10,20) and (110,70) give [-15, -5, 135, 95].
                        this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[]
                        {
                            num - 25.0,
                            num2 - 25.0,
                            num3 + 25.0,
                            num4 + 25.0
                        });
                    }
                    // Redraws the appearance from the new /Vertices and /Rect.
                    this.ConnectDevice();
                }
            }
        }

        public override PdfVisualRectangle VisualRectangle
        {
            get
            {
                return base.VisualRectangle;
            }
            set
            {
                // The bounds are derived from the points, so direct assignment is refused.
                throw new InvalidOperationException("VisualRectangle property cannot be set for polyline / polygon annotations, use the Points property instead.");
            }
        }

        public PdfColor InteriorColor
        {
            get
            {
                PdfColor result = null;
                PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.IC] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    // The component count picks the color type: 1 gray, 3 RGB, 4 CMYK; any other
                    // count yields null.
                    double[] array = pdfCosArray.ExtractXmlFile();
                    switch (array.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(array[0]);
                            break;
                        case 3:
                            // RGB components in 0..1 are scaled to bytes with rounding, e.g. 0.5
                            // gives 127.5 + 0.5 = 128.
                            result = new PdfRgbColor((byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[1] + 0.5), (byte)(255.0 * array[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                // Writes and redraws only when the comparison with the value the getter decodes
                // reports a difference.
                if (this.InteriorColor != value)
                {
                    if (value != null)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                            {
                                if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                                {
                                    // Only gray, RGB and CMYK colors can be stored in /IC.
                                    throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                                }
                            }
                        }
                        double[] components = value.BatchBuildEmulator;
                        this.NavigateConfig[PdfNames.IC] = new PdfCosArray(components);
                    }
                    else
                    {
                        // Removing /IC means ConnectDevice adds no fill.
                        this.NavigateConfig[PdfNames.IC] = null;
                    }
                    this.ConnectDevice();
                }
            }
        }

        public PdfColor LineColor
        {
            get
            {
                PdfColor result = null;
                PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.C] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    // Same decoding as InteriorColor, applied to /C.
                    double[] array = pdfCosArray.ExtractXmlFile();
                    switch (array.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(array[0]);
                            break;
                        case 3:
                            result = new PdfRgbColor((byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[1] + 0.5), (byte)(255.0 * array[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                // This setter writes and redraws on every assignment, even when the color is
                // unchanged.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }
                    double[] components = value.BatchBuildEmulator;
                    this.NavigateConfig[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    // Removing /C turns off stroking in ConnectDevice.
                    this.NavigateConfig[PdfNames.C] = null;
                }
                this.ConnectDevice();
            }
        }

        public double LineWidth
        {
            get
            {
                // Without a /BS dictionary the width is 1.0; otherwise /W is read with 1.0 passed
                // alongside it.
                double result = 1.0;
                PdfCosDictionary pdfCosDictionary = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (pdfCosDictionary != null)
                {
                    result = pdfCosDictionary.OpenMemory("/W", 1.0);
                }
                return result;
            }
            set
            {
                // Zero is accepted and turns off stroking and the w operator in ConnectDevice;
                // negative widths throw.
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("LineWidth");
                }
                if (value != this.LineWidth)
                {
                    PdfCosDictionary pdfCosDictionary = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                    if (pdfCosDictionary == null)
                    {
                        // A missing border style dictionary is created with style /S, which in PDF
                        // means a solid border.
                        pdfCosDictionary = new PdfCosDictionary();
                        this.NavigateConfig[PdfNames.BS] = pdfCosDictionary;
                        pdfCosDictionary[PdfNames.S] = PdfNames.S;
                    }
                    pdfCosDictionary[PdfNames.W] = new PdfCosNumber(value);
                    this.ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Builds a Form XObject normal appearance: an optional opacity graphics state, optional
        /// rotation scaling, stroke and fill colors, line width, then the vertex path and one
        /// painting operator, stored under /AP /N.
        /// </summary>
        internal override void ConnectDevice()
        {
            PdfCosStream pdfCosStream = new PdfCosStream();
            pdfCosStream[PdfNames.Type] = PdfNames.XObject;
            pdfCosStream[PdfNames.Subtype] = PdfNames.Form;
            pdfCosStream[PdfNames.FormType] = new PdfCosNumber(1.0);
            PdfCosArray pdfCosArray = new PdfCosArray();
            pdfCosArray.Add(PdfNames.PDF);
            PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
            pdfCosDictionary[PdfNames.ProcSet] = pdfCosArray;
            string text = "";
            // Only opacities in [0,1) get an ExtGState; it sets both stroking (CA) and
            // non-stroking (ca) alpha and is selected by the leading "/Opacity gs".
            if (this.Opacity < 1.0 && this.Opacity >= 0.0)
            {
                PdfCosDictionaryContainer pdfCosDictionaryContainer = new PdfCosDictionaryContainer();
                pdfCosDictionaryContainer[PdfNames.Type] = PdfNames.ExtGState;
                pdfCosDictionaryContainer[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                pdfCosDictionaryContainer[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
                pdfCosDictionary2["/Opacity"] = pdfCosDictionaryContainer;
                pdfCosDictionary[PdfNames.ExtGState] = pdfCosDictionary2;
                text = "/Opacity gs\r\n";
            }
            pdfCosStream[PdfNames.Resources] = pdfCosDictionary;
            pdfCosStream.InternalStream = new PdfBlockStream();
            StreamSite.CheckActivator(pdfCosStream.InternalStream, text);
            PdfStandardRectangle rectangle = this.CloneNode;
            double width = rectangle.Width;
            double height = rectangle.Height;
            int rotation = this.Rotation;
            // For quarter-turn rotations the form's width and height swap, and the numbers passed
            // before "0 0 cm" make a scaling matrix; e.g. a 100x50 rect gives width 50, height
            // 100, num 2, num2 0.5, so 0.5 0 0 2 0 0 cm.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = rectangle.Height;
                height = rectangle.Width;
                double num = rectangle.Width / width;
                double num2 = rectangle.Height / height;
                StreamSite.BatchBuildConnection(pdfCosStream.InternalStream, new double[]
                {
                    num2,
                    0.0,
                    0.0,
                    num
                });
                StreamSite.CheckActivator(pdfCosStream.InternalStream, "0 0 cm\n");
            }
            double[] array = new double[]
            {
                0.0,
                0.0,
                width,
                height
            };
            // BBox spans the possibly swapped width and height from the origin; Matrix comes from
            // FunctionEditor.ReduceTreeNode with that BBox and the rotation.
            pdfCosStream[PdfNames.BBox] = new PdfCosArray(array);
            double[] array2 = FunctionEditor.ReduceTreeNode(array, rotation);
            pdfCosStream[PdfNames.Matrix] = new PdfCosArray(array2);
            double lineWidth = this.LineWidth;
            // Painting operators by index: none, fill, stroke, fill-and-stroke.
            string[] array3 = new string[]
            {
                "",
                "f",
                "S",
                "B"
            };
            int num3 = 0;
            // Stroking needs both a line color and a positive width and adds 2 to the index; an
            // interior color adds 1, so both give 3 and "B", and fill alone gives 1 and "f".
            if (this.LineColor != null && lineWidth > 0.0)
            {
                // The color puts its components into doubleBuffer and returns their count for
                // GenerateEmulator; true is passed for the line color and false for the interior
                // color.
                int start = this.LineColor.DetachDockingPane(this.doubleBuffer, 0);
                StreamSite.GenerateEmulator(pdfCosStream.InternalStream, this.doubleBuffer, 0, start, true);
                num3 = 2;
            }
            if (this.InteriorColor != null)
            {
                int start2 = this.InteriorColor.DetachDockingPane(this.doubleBuffer, 0);
                StreamSite.GenerateEmulator(pdfCosStream.InternalStream, this.doubleBuffer, 0, start2, false);
                num3++;
            }
            if (lineWidth > 0.0)
            {
                StreamSite.BatchBuildConnection(pdfCosStream.InternalStream, new double[]
                {
                    lineWidth
                });
                StreamSite.CheckActivator(pdfCosStream.InternalStream, "w\n");
            }
            PdfCosArray pdfCosArray2 = this.NavigateConfig[PdfNames.Vertices] as PdfCosArray;
            if (pdfCosArray2 != null)
            {
                if (pdfCosArray2.Length > 0)
                {
                    double[] array4 = pdfCosArray2.ExtractXmlFile();
                    if (array4.Length > 1)
                    {
                        // Vertices are shifted by the rect's lower-left corner so the path sits in
                        // form space with that corner at the origin; the first pair becomes the m
                        // moveto.
                        double num4 = array4[0] - rectangle.LLX;
                        double num5 = array4[1] - rectangle.LLY;
                        StreamSite.BatchBuildConnection(pdfCosStream.InternalStream, new double[]
                        {
                            num4,
                            num5
                        });
                        StreamSite.CheckActivator(pdfCosStream.InternalStream, "m\n");
                    }
                    // Each pair after the first adds an l segment.
                    for (int i = 2; i < array4.Length; i += 2)
                    {
                        double num6 = array4[i] - rectangle.LLX;
                        double num7 = array4[i + 1] - rectangle.LLY;
                        StreamSite.BatchBuildConnection(pdfCosStream.InternalStream, new double[]
                        {
                            num6,
                            num7
                        });
                        StreamSite.CheckActivator(pdfCosStream.InternalStream, "l\n");
                    }
                    // Paints only with at least two points (four numbers); the Polygon type closes
                    // the path with h first, and index 0 appends an empty operator, leaving the
                    // path unpainted.
                    if (array4.Length > 3)
                    {
                        if (this.annotationType == PdfAnnotationType.Polygon)
                        {
                            StreamSite.CheckActivator(pdfCosStream.InternalStream, "h ");
                        }
                        StreamSite.CheckActivator(pdfCosStream.InternalStream, array3[num3] + "\n");
                    }
                }
            }
            // The content is replaced by the result of FileTree.ShowControl and labelled
            // /FlateDecode, so that result must be Flate-encoded data.
            pdfCosStream.InternalStream = FileTree.ShowControl(pdfCosStream.InternalStream);
            pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
            PdfCosDictionary pdfCosDictionary3 = new PdfCosDictionary();
            pdfCosDictionary3[PdfNames.N] = pdfCosStream;
            // Replaces any existing /AP with a dictionary holding only /N, and keeps the same
            // stream in the appearance field.
            this.NavigateConfig[PdfNames.AP] = pdfCosDictionary3;
            this.appearance = new PdfAnnotationAppearance(pdfCosStream);
        }
    }
}
