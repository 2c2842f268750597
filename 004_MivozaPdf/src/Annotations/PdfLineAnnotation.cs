/*
 * Models a PDF line annotation whose drawing is always regenerated from its dictionary entries.
 * The two endpoints live in the /L array, the stroke color in /C, the fill color in /IC, the width
 * in /BS /W, and the end symbols in the two names of /LE. Setters that change geometry also
 * rebuild /Rect as the line's bounding box padded by five line widths. After each change they call
 * ConnectDevice, which writes a fresh Form XObject. Its path holds the end-symbol subpaths plus
 * the main segment, all painted by one final operator.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a line/arrow annotation in a PDF file.
    /// </summary>
    public class PdfLineAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Creates a PdfLineAnnotation instance.
        /// </summary>
        public PdfLineAnnotation()
        {
            // Defaults are a red RGB stroke, a unit /Rect, and an /L line from (0,0) to (1,1).
            // ConnectDevice is called last, so a new annotation has an appearance from the start.
            NavigateConfig[PdfNames.Subtype] = PdfNames.Line;
            NavigateConfig[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            NavigateConfig[PdfNames.L] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.annotationType = PdfAnnotationType.Line;
            this.ConnectDevice();
        }

        /// <summary>
        /// Wraps an existing dictionary without calling ConnectDevice, so whatever /AP the
        /// dictionary already carries is kept until a setter changes something.
        /// </summary>
        internal PdfLineAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            this.annotationType = PdfAnnotationType.Line;
        }

        /// <summary>
        /// Gets or sets the annotation interior color.
        /// </summary>
        public PdfColor InteriorColor
        {
            // The /IC component count picks the color space: 1 is gray, 3 is RGB, 4 is CMYK. Any
            // other count, or a missing array, yields null.
            get
            {
                PdfColor color = null;
                PdfCosArray colorArray = this.NavigateConfig[PdfNames.IC] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] components = colorArray.ExtractXmlFile();
                    switch (components.Length)
                    {
                        case 1:
                            color = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            // RGB components in 0..1 are scaled to bytes with rounding, so 0.5
                            // gives 127.5 + 0.5 = 128 and 1.0 gives 255.
                            color = new PdfRgbColor( (byte)(255.0 * components[0] + 0.5),
                                (byte)( 255.0 * components[1] + 0.5),  (byte)(255.0 * components[2] + 0.5));
                            break;
                        case 4:
                            color = new PdfCmykColor( components[0],
                                 components[1],  components[2],  components[3]);
                            break;
                    }
                }

                return color;
            }

            set
            {
                // Only a real change rewrites /IC and regenerates the appearance. Setting null
                // removes the fill, and ConnectDevice then adds no fill step to the paint mode.
                if (this.InteriorColor != value)
                {
                    if (value != null)
                    {
                        // Only device gray, RGB and CMYK can be stored, because the getter can
                        // only rebuild those three from a plain number array.
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                            && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        {
                            throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                        }

                        double[] components = value.BatchBuildEmulator;
                        this.NavigateConfig[PdfNames.IC] = new PdfCosArray(components);
                    }
                    else
                    {
                        this.NavigateConfig[PdfNames.IC] = null;
                    }

                    this.ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the annotation line color.
        /// </summary>
        public PdfColor LineColor
        {
            get
            {
                PdfColor color = null;
                // Same decoding as InteriorColor, applied to the /C entry, which ConnectDevice
                // uses as the stroke color.
                PdfCosArray colorArray = this.NavigateConfig[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] components = colorArray.ExtractXmlFile();
                    switch (components.Length)
                    {
                        case 1:
                            color = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            color = new PdfRgbColor((byte)(255.0 * components[0] + 0.5),
                                (byte)(255.0 * components[1] + 0.5), (byte)(255.0 * components[2] + 0.5));
                            break;
                        case 4:
                            color = new PdfCmykColor(components[0],
                                components[1], components[2], components[3]);
                            break;
                    }
                }

                return color;
            }

            set
            {
                // Unlike InteriorColor, there is no equality check, so every assignment rewrites
                // /C and regenerates the appearance.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                        && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
                    }

                    double[] components = value.BatchBuildEmulator;
                    this.NavigateConfig[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    // With /C null, ConnectDevice sets no stroke color and drops the stroke step
                    // from the paint mode.
                    this.NavigateConfig[PdfNames.C] = null;
                }

                this.ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the annotation line width.
        /// </summary>
        public double LineWidth
        {
            get
            {
                // Without a /BS dictionary the width is 1, the same value OpenMemory is given
                // alongside the /W key.
                double width = 1;
                PdfCosDictionary borderStyle = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    width = borderStyle.OpenMemory("/W", 1);
                }

                return width;
            }

            set
            {
                // Zero is accepted. At width zero ConnectDevice writes no w operator and no stroke
                // color, so only a fill can remain.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                if (value != this.LineWidth)
                {
                    PdfCosDictionary borderStyle = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        // A new border-style dictionary gets its /S style entry set to the name
                        // /S, solid in PDF terms.
                        borderStyle = new PdfCosDictionary();
                        this.NavigateConfig[PdfNames.BS] = borderStyle;
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }

                    borderStyle[PdfNames.W] = new PdfCosNumber(value);
                    // /Rect is rebuilt only when /L holds exactly four numbers. Otherwise just /W
                    // changes.
                    PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.L] as PdfCosArray;
                    if (pdfCosArray != null && pdfCosArray.Length == 4)
                    {
                        double x1 = pdfCosArray.GetElementAsNumber(0);
                        double y1 = pdfCosArray.GetElementAsNumber(1);
                        double x2 = pdfCosArray.GetElementAsNumber(2);
                        double y2 =  pdfCosArray.GetElementAsNumber(3);
                        // Reads back the width just stored. With /L = (10,20,50,80) and width 2,
                        // /Rect becomes (0,10,60,90).
                        double width = this.LineWidth;
                        this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(x1, x2) - 5.0 *  width,
                            Math.Min(y1, y2) - 5.0 *  width, Math.Max(x1, x2) + 5.0 *  width,
                            Math.Max(y1, y2) + 5.0 *  width });
                    }

                    this.ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line start symbol.
        /// </summary>
        public PdfLineEndSymbol StartLineSymbol
        {
            get
            {
                PdfLineEndSymbol lineEnd = PdfLineEndSymbol.None;
                // Index 0 of /LE holds the start symbol. Names outside the four recognised ones
                // fall back to None.
                PdfCosArray lineEndings = this.NavigateConfig.ExtractTextFile("/LE", null);
                if (lineEndings != null)
                {
                    string symbolName = (lineEndings[0] as PdfCosName).Value;
                    if (symbolName == "/None")
                    {
                        lineEnd = PdfLineEndSymbol.None;
                    }
                    else if (symbolName == "/Circle")
                    {
                        lineEnd = PdfLineEndSymbol.Circle;
                    }
                    else if (symbolName == "/ClosedArrow")
                    {
                        lineEnd = PdfLineEndSymbol.ClosedArrow;
                    }
                    else if (symbolName == "/OpenArrow")
                    {
                        lineEnd = PdfLineEndSymbol.OpenArrow;
                    }
                }

                return lineEnd;
            }

            set
            {
                if (value != this.StartLineSymbol)
                {
                    PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.LE] as PdfCosArray;
                    if (pdfCosArray == null)
                    {
                        // When /LE is absent it is created as [/None /None], so setting one end
                        // leaves the other end with no symbol.
                        pdfCosArray = new PdfCosArray();
                        pdfCosArray.Add(new PdfCosName("/None"));
                        pdfCosArray.Add(new PdfCosName("/None"));
                        this.NavigateConfig[PdfNames.LE] = pdfCosArray;
                    }

                    // The stored name is "/" plus the enum member's name, e.g. /ClosedArrow. This
                    // matches the strings the getter compares against.
                    pdfCosArray[0] = new PdfCosName("/" + value);
                    this.ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line end symbol.
        /// </summary>
        public PdfLineEndSymbol EndLineSymbol
        {
            get
            {
                PdfLineEndSymbol lineEnd = PdfLineEndSymbol.None;
                PdfCosArray lineEndings = this.NavigateConfig.ExtractTextFile("/LE", null);
                if (lineEndings != null)
                {
                    // Same decoding as StartLineSymbol, but reading index 1 of /LE, the end
                    // symbol.
                    string symbolName = (lineEndings[1] as PdfCosName).Value;
                    if (symbolName == "/None")
                    {
                        lineEnd = PdfLineEndSymbol.None;
                    }
                    else if (symbolName == "/Circle")
                    {
                        lineEnd = PdfLineEndSymbol.Circle;
                    }
                    else if (symbolName == "/ClosedArrow")
                    {
                        lineEnd = PdfLineEndSymbol.ClosedArrow;
                    }
                    else if (symbolName == "/OpenArrow")
                    {
                        lineEnd = PdfLineEndSymbol.OpenArrow;
                    }
                }

                return lineEnd;
            }

            set
            {
                if (value != this.EndLineSymbol)
                {
                    PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.LE] as PdfCosArray;
                    if (pdfCosArray == null)
                    {
                        pdfCosArray = new PdfCosArray();
                        pdfCosArray.Add(new PdfCosName("/None"));
                        pdfCosArray.Add(new PdfCosName("/None"));
                        this.NavigateConfig[PdfNames.LE] = pdfCosArray;
                    }

                    // Writes only index 1, leaving the start symbol untouched.
                    pdfCosArray[1] = new PdfCosName("/" +  value);
                    this.ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the annotation bounding rectangle located on the page. 
        /// </summary>
        /// <remarks>VisualRectangle property cannot be set for line annotation. Set the line position using the StartPoint and EndPoint properties instead.</remarks>
        public override PdfVisualRectangle VisualRectangle
        {
            get
            {
                return base.VisualRectangle;
            }

            set
            {
                // /Rect is always derived from /L plus a width-based margin, so direct assignment
                // is refused.
                throw new InvalidOperationException("VisualRectangle property cannot be set for line annotations, use the StartPoint / EndPoint properties instead.");
            }
        }

        /// <summary>
        /// Gets or sets the starting coordinates of the line.
        /// </summary>
        public PdfPoint StartPoint
        {
            get
            {
                PdfPoint point = null;
                PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.L] as PdfCosArray;
                // Null unless /L has exactly four numbers. The first pair is the start. When the
                // annotation is on a page, the stored values are passed through
                // MenuInvoker.GenerateEmulator with that page.
                if (pdfCosArray != null && pdfCosArray.Length == 4)
                {
                    point = new PdfPoint();
                    point.X = pdfCosArray.GetElementAsNumber(0);
                    point.Y =  pdfCosArray.GetElementAsNumber(1);
                    if (this.Page != null)
                    {
                        point = MenuInvoker.GenerateEmulator(point, Page);
                    }
                }

                return point;
            }

            set
            {
                // The page is needed because the incoming point is passed through
                // MenuInvoker.CheckActivator with it before being stored.
                if (this.Page == null)
                {
                    throw new ArgumentException("The annotation must be added to a page before setting the StartPoint property.");
                }

                if (value == null)
                {
                    throw new ArgumentNullException("StartPoint");
                }

                PdfCosArray l = this.NavigateConfig[PdfNames.L] as PdfCosArray;
                // A missing or malformed /L is replaced by (0,0,1,1), so the end point becomes
                // (1,1) unless it is set afterwards.
                if (l == null || l.Length != 4)
                {
                    l = new PdfCosArray();
                    l.Add(new PdfCosNumber(0));
                    l.Add(new PdfCosNumber(0));
                    l.Add(new PdfCosNumber(1));
                    l.Add( new PdfCosNumber(1));
                    this.NavigateConfig[PdfNames.L] = l;
                }

                // The stored value is the result of CheckActivator, not the caller's raw point,
                // and /Rect is computed from that result.
                value = MenuInvoker.CheckActivator(value, Page);
                l[0] = new PdfCosNumber( value.X);
                l[1] = new PdfCosNumber(value.Y);
                double x2 = l.GetElementAsNumber(2);
                double y2 = l.GetElementAsNumber(3);
                double width = this.LineWidth;
                // Bounding box of the new start and the stored end, padded by five widths. Start
                // (10,20), end (50,80) and width 1 give (5,15,55,85).
                this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, x2) - 5.0 *  width, Math.Min(value.Y, y2) - 5.0 *  width,
                    Math.Max(value.X, x2) + 5.0 *  width, Math.Max(value.Y, y2) + 5.0 *  width });
                this.ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the ending coordinates of the line.
        /// </summary>
        public PdfPoint EndPoint
        {
            get
            {
                PdfPoint point = null;
                // Reads the second pair of /L. As with StartPoint, the result is null unless /L
                // has four numbers.
                PdfCosArray l = this.NavigateConfig[PdfNames.L] as PdfCosArray;
                if (l != null)
                {
                    if (l.Length == 4)
                    {
                        point = new PdfPoint();
                        point.X = l.GetElementAsNumber(2);
                        point.Y = l.GetElementAsNumber(3);
                        if (this.Page != null)
                        {
                            point = MenuInvoker.GenerateEmulator(point, Page);
                        }
                    }
                }

                return point;
            }

            set
            {
                // Mirrors the StartPoint setter: a page is required, null is rejected, and a
                // malformed /L is reset before the end pair is written.
                if (this.Page == null)
                {
                    throw new ArgumentException("The annotation must be added to a page before setting the EndPoint property.");
                }

                if (value == null)
                {
                    throw new ArgumentNullException("EndPoint");
                }

                PdfCosArray pdfCosArray = this.NavigateConfig[PdfNames.L] as PdfCosArray;
                if (pdfCosArray == null || pdfCosArray.Length != 4)
                {
                    pdfCosArray = new PdfCosArray();
                    pdfCosArray.Add(new PdfCosNumber(0));
                    pdfCosArray.Add(new PdfCosNumber(0));
                    pdfCosArray.Add(new PdfCosNumber(1));
                    pdfCosArray.Add(new PdfCosNumber(1));
                    this.NavigateConfig[PdfNames.L] = pdfCosArray;
                }

                // Only indices 2 and 3 change. /Rect is then recomputed from the converted end
                // point and the stored start.
                value = MenuInvoker.CheckActivator(value, Page);
                pdfCosArray[2] =new PdfCosNumber(value.X);
                pdfCosArray[3] =new PdfCosNumber(value.Y);
                double x1 = pdfCosArray.GetElementAsNumber(0);
                double y1 =  pdfCosArray.GetElementAsNumber(1);
                double width = this.LineWidth;
                this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, x1) - 5.0 *  width, Math.Min(value.Y, y1) - 5.0 *  width,
                    Math.Max(value.X, x1) + 5.0 *  width, Math.Max(value.Y, y1) + 5.0 * width });
                this.ConnectDevice();
            }
        }

        /// <summary>
        /// Rebuilds the normal appearance from scratch each call: a Form XObject with ProcSet
        /// [/PDF], optional opacity state, colors, width, and then the path. It replaces /AP and
        /// the cached appearance.
        /// </summary>
        internal override void ConnectDevice()
        {
            PdfCosStream appearanceStream = new PdfCosStream();
            appearanceStream[PdfNames.Type] = PdfNames.XObject;
            appearanceStream[PdfNames.Subtype] = PdfNames.Form;
            appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);
            PdfCosArray pdfCosArray = new PdfCosArray();
            pdfCosArray.Add(PdfNames.PDF);
            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = pdfCosArray;
            string graphicsState = "";
            // Opacity strictly below 1 and not negative adds an ExtGState named /Opacity. It sets
            // CA for stroking and ca for non-stroking to the same value, and the content starts
            // with "/Opacity gs".
            if (this.Opacity < 1 && this.Opacity >= 0)
            {
                PdfCosDictionaryContainer opacityState = new PdfCosDictionaryContainer();
                opacityState[PdfNames.Type] = PdfNames.ExtGState;
                opacityState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                opacityState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                PdfCosDictionary extGStates = new PdfCosDictionary();
                extGStates["/Opacity"] = opacityState;
                resources[PdfNames.ExtGState] = extGStates;
                graphicsState = "/Opacity gs" + "\r\n";
            }

            appearanceStream[PdfNames.Resources] = resources;
            appearanceStream.InternalStream = new PdfBlockStream();
            StreamSite.CheckActivator(appearanceStream.InternalStream, graphicsState);
            // The rectangle's Width and Height size the BBox, and its LLX and LLY shift the line
            // into box-local coordinates further below.
            PdfStandardRectangle pdfArea = this.CloneNode;
            double width = pdfArea.Width;
            double height = pdfArea.Height;
            int rotation = this.Rotation;
            // For quarter-turn rotations width and height are swapped and a scale is written
            // before the cm operator. A 100x50 area gives width 50 and height 100, so scaleY =
            // 100/50 = 2 and scaleX = 50/100 = 0.5.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = pdfArea.Height;
                height = pdfArea.Width;
                double scaleY = pdfArea.Width / width;
                double scaleX = pdfArea.Height / height;
                StreamSite.BatchBuildConnection(appearanceStream.InternalStream, new double[] { scaleX, 0.0, 0.0, scaleY });
                StreamSite.CheckActivator(appearanceStream.InternalStream, "0 0 cm" + "\n");
            }

            // The BBox starts at the origin. The /Matrix comes from FunctionEditor.ReduceTreeNode
            // using the same box and the rotation.
            double[] boundingBox = new double[] { 0.0, 0.0, width, height };
            appearanceStream[PdfNames.BBox] = new PdfCosArray(boundingBox);
            double[] matrix = FunctionEditor.ReduceTreeNode(boundingBox, rotation);
            appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
            double lineWidth = this.LineWidth;
            // The paint mode indexes this table. A stroke adds 2 and a fill adds 1, so stroke only
            // gives S, fill only gives f, both give B, and neither leaves the path unpainted.
            string[] paintOperators = new string[] { "", "f", "S", "B" };
            int paintMode = 0;
            if (this.LineColor != null && lineWidth > 0)
            {
                // doubleBuffer receives the color's components. The returned count tells
                // GenerateEmulator how many to write, and the true flag is used here for the line
                // color.
                int strokeComponentCount = this.LineColor.DetachDockingPane(doubleBuffer, 0);
                StreamSite.GenerateEmulator(appearanceStream.InternalStream, doubleBuffer, 0, strokeComponentCount, true);
                paintMode = 2;
            }

            if (this.InteriorColor != null)
            {
                // The interior color goes through the same buffer with the flag false. It is
                // applied even when the width is zero.
                int fillComponentCount = this.InteriorColor.DetachDockingPane(doubleBuffer, 0);
                StreamSite.GenerateEmulator(appearanceStream.InternalStream, doubleBuffer, 0, fillComponentCount, false);
                paintMode++;
            }

            if (lineWidth > 0)
            {
                StreamSite.BatchBuildConnection(appearanceStream.InternalStream, new double[] { lineWidth });
                StreamSite.CheckActivator(appearanceStream.InternalStream, "w" + "\n");
            }

            PdfCosArray l = this.NavigateConfig[PdfNames.L] as PdfCosArray;
            if (l != null)
            {
                if (l.Length == 4)
                {
                    // Endpoints are made relative to the rectangle's lower-left corner. With LLX 0
                    // and LLY 10, a stored start of (10,20) becomes (10,10).
                    PdfPoint startPoint = new PdfPoint(l.GetElementAsNumber(0) - pdfArea.LLX, l.GetElementAsNumber(1) - pdfArea.LLY);
                    PdfPoint endPoint = new PdfPoint(l.GetElementAsNumber(2) - pdfArea.LLX, l.GetElementAsNumber(3) - pdfArea.LLY);
                    // The symbol subpaths are emitted before the main segment, and each call
                    // returns where the segment should begin or end. A closed arrow or circle
                    // shortens the segment so it does not run through the symbol.
                    PdfPoint lineStart = this.DrawStartSymbol(appearanceStream.InternalStream,  startPoint,  endPoint);
                    PdfPoint lineEnd = this.DrawEndSymbol(appearanceStream.InternalStream,  startPoint,  endPoint);
                    StreamSite.BatchBuildConnection(appearanceStream.InternalStream, new double[] { lineStart.X, lineStart.Y });
                    StreamSite.CheckActivator(appearanceStream.InternalStream, "m" + "\n");
                    StreamSite.BatchBuildConnection(appearanceStream.InternalStream, new double[] { lineEnd.X, lineEnd.Y });
                    // The single paint operator after the segment paints every subpath written so
                    // far, so the symbols share the line's stroke and fill.
                    StreamSite.CheckActivator(appearanceStream.InternalStream, "l " + paintOperators[paintMode] + "\n");
                }
            }

            // The /Filter entry declares FlateDecode for the content returned by
            // FileTree.ShowControl, so the two must stay in agreement.
            appearanceStream.InternalStream = FileTree.ShowControl(appearanceStream.InternalStream);
            appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;
            PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
            // Only a normal (/N) appearance is written, and it replaces any previous /AP
            // dictionary.
            appearanceDictionary[PdfNames.N] = appearanceStream;
            this.NavigateConfig[PdfNames.AP] = appearanceDictionary;
            this.appearance = new PdfAnnotationAppearance(appearanceStream);
        }

        /// <summary>
        /// Maps StartLineSymbol to a drawing routine at the start point, with the end point giving
        /// the direction. It returns the point where the main segment should start.
        /// </summary>
        private PdfPoint DrawStartSymbol(System.IO.Stream stream, PdfPoint startPoint, PdfPoint endPoint)
        {
            PdfLineEndSymbol lineEnd = this.StartLineSymbol;
            PdfPoint point = null;
            switch (lineEnd)
            {
                case PdfLineEndSymbol.None:
                    point = startPoint;
                    break;
                case PdfLineEndSymbol.Circle:
                    point = this.DrawCircle( stream,  startPoint,  endPoint);
                    break;
                case PdfLineEndSymbol.ClosedArrow:
                    point = this.DrawArrow( stream, startPoint, endPoint, false);
                    break;
                case PdfLineEndSymbol.OpenArrow:
                    point = this.DrawArrow(stream, startPoint, endPoint, true);
                    break;
            }

            return point;
        }

        /// <summary>
        /// Same as DrawStartSymbol with the roles swapped: the symbol sits at the end point and the
        /// start point gives the direction.
        /// </summary>
        private PdfPoint DrawEndSymbol(System.IO.Stream stream, PdfPoint startPoint, PdfPoint endPoint)
        {
            PdfLineEndSymbol lineEnd = this.EndLineSymbol;
            PdfPoint point = null;
            switch (lineEnd)
            {
                case PdfLineEndSymbol.None:
                     point = endPoint;
                    break;
                case PdfLineEndSymbol.Circle:
                    point = this.DrawCircle( stream,  endPoint,  startPoint);
                    break;
                case PdfLineEndSymbol.ClosedArrow:
                     point = this.DrawArrow( stream,  endPoint,  startPoint,  false);
                    break;
                case PdfLineEndSymbol.OpenArrow:
                    point = this.DrawArrow(stream, endPoint, startPoint, true);
                    break;
            }

            return point;
        }

        /// <summary>
        /// The arrow size is a third of the segment's length, capped at five widths. Tracing tip
        /// (0,0), other end (30,0) and width 1: size = min(10,5) = 5 and a = 0. The base centre is
        /// (5,0) and the wings are (5,-2.5) and (5,2.5).
        /// </summary>
        private PdfPoint DrawArrow(System.IO.Stream stream, PdfPoint tip, PdfPoint otherEnd, bool openArrow)
        {
            double width = this.LineWidth;
            double num = Math.Min(Math.Sqrt((tip.X - otherEnd.X) * (tip.X - otherEnd.X) + (tip.Y - otherEnd.Y) * (tip.Y - otherEnd.Y)) / 3.0, width * 5.0);
            // The y difference is taken tip-minus-other while the x difference is other-minus-tip.
            // Together with the minus sign on num2, this places (num1,num2) on the segment at
            // distance num from the tip.
            double a = Math.Atan2(tip.Y - otherEnd.Y, otherEnd.X - tip.X);
            double num1 = tip.X + num * System.Math.Cos(a);
            double num2 = tip.Y - num * Math.Sin(a);
            double num3 = num1 - num / 2.0 * System.Math.Sin(a);
            double num4 = num2 - num / 2.0 *  System.Math.Cos(a);
            double num5 = num1 + num / 2.0 * System.Math.Sin(a);
            double num6 = num2 + num / 2.0 *  System.Math.Cos(a);
            StreamSite.BatchBuildConnection(stream, new double[] { num3, num4 });
            StreamSite.CheckActivator(stream, "m ");
            StreamSite.BatchBuildConnection(stream, new double[] { tip.X,  tip.Y });
            StreamSite.CheckActivator(stream, "l ");
            StreamSite.BatchBuildConnection(stream, new double[] { num5, num6 });
            StreamSite.CheckActivator(stream, "l ");
            // A closed arrow gets h to close the triangle, and the segment then starts at the
            // arrow base. An open arrow stays a V, and the segment runs all the way to the tip.
            if (!openArrow)
            {
                StreamSite.CheckActivator(stream, "h ");
            }

            return openArrow ? tip : new PdfPoint(num1, num2);
        }

        /// <summary>
        /// The radius is a third of the segment's length, capped at three widths. With centre
        /// (0,0), other end (30,0) and width 1 the radius is 3, and (3,0) is returned as the rim
        /// point facing the other end.
        /// </summary>
        private PdfPoint DrawCircle(System.IO.Stream stream, PdfPoint center, PdfPoint otherEnd)
        {
            double width = this.LineWidth;
            double num = Math.Min(Math.Sqrt((center.X - otherEnd.X) * (center.X - otherEnd.X) + (center.Y - otherEnd.Y) * (center.Y - otherEnd.Y)) / 3.0, width * 3.0);
            double a = Math.Atan2(center.Y - otherEnd.Y, otherEnd.X - center.X);
            double num2 =  center.X + num * System.Math.Cos(a);
            double num3 =  center.Y - num *  System.Math.Sin(a);
            // Control-point factor used in each of the four quarter curves below, which together
            // trace the circle counter-clockwise starting from its rightmost point.
            double num4 = 0.552299976348877;
            StreamSite.BatchBuildConnection(stream, new double[] { center.X + num, center.Y });
            StreamSite.CheckActivator(stream, "m" + "\n");
            StreamSite.BatchBuildConnection(stream, new double[] { center.X + num, center.Y + num * num4,
                center.X + num * num4, center.Y + num, center.X, center.Y + num });
            StreamSite.CheckActivator(stream, "c" + "\n");
            StreamSite.BatchBuildConnection(stream, new double[] { center.X - num * num4, center.Y + num, center.X - num,
                center.Y + num * num4, center.X - num, center.Y });
            StreamSite.CheckActivator(stream, "c" + "\n");
            StreamSite.BatchBuildConnection(stream, new double[] { center.X - num, center.Y - num * num4, center.X - num * num4,
                center.Y - num, center.X, center.Y - num });
            StreamSite.CheckActivator(stream, "c" + "\n");
            StreamSite.BatchBuildConnection(stream, new double[] { center.X + num *  num4, center.Y - num, center.X + num,
                center.Y - num * num4, center.X + num, center.Y });
            StreamSite.CheckActivator(stream, "c" + "\n");
            // The main segment starts on the rim, not at the centre. The circle path is left open
            // and is painted by the final operator in ConnectDevice.
            return new PdfPoint(num2, num3);
        }
    }
}
