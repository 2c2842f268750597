/*
 * Keeps a rubber-stamp annotation's dictionary entries for stamp name, colour, rectangle and
 * opacity, and rebuilds its normal appearance stream in ConnectDevice. Each setter writes the
 * dictionary first and then may call ConnectDevice, so the drawing reads the new values. Name,
 * opacity and rectangle changes redraw only for names accepted by
 * PdfRubberStampAnnotationName.GenerateEmulator, while every colour change redraws. ConnectDevice
 * renders the upper-cased name into a separate text form and wraps it in a form XObject sized to
 * the rectangle. It stores that stream both as /AP /N and in the appearance field.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Defaults are a Draft stamp, a 1×1 rectangle at the origin and colour [1 0 0], which the
        /// Color getter reads back as RGB 255,0,0. This constructor does not call ConnectDevice, so
        /// it builds no appearance itself.
        /// </summary>
        public PdfRubberStampAnnotation()
        {
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.Subtype] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.Stamp;
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.Name] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.Draft;
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.Rect] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray(new double[]{0d, 0d, 1d, 1d});
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.C] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray(new double[]{1d, 0d, 0d});
            annotationType = PdfAnnotationType.RubberStamp;
        }

        /// <summary>
        /// Wraps a dictionary that is already parsed, leaving its entries, including any existing
        /// /AP, as they are.
        /// </summary>
        internal PdfRubberStampAnnotation(Mivoza.Pdf.Core.Cos.PdfCosDictionary handler) : base(handler)
        {
            annotationType = PdfAnnotationType.RubberStamp;
        }

        /// <summary>
        /// Marks the appearance as standard, so the result of this method replaces whatever
        /// appearance the annotation had.
        /// </summary>
        internal override void ConnectDevice()
        {
            isStandardAppearance = true;
            string stampName = StampName;
            if (stampName == null)
            {
                // A missing name becomes a single space, so the text form still has a string to
                // measure and draw.
                stampName = " ";
            }

            string stampText = stampName.ToUpper();
            Mivoza.Pdf.Graphics.PdfStandardFont font = new Mivoza.Pdf.Graphics.PdfStandardFont(Mivoza.Pdf.Graphics.PdfStandardFontFace.HelveticaBold, 10d);
            // The text form's size comes from font.RebuildPane for the upper-cased text and from
            // the 10-point font size, independent of the annotation rectangle; it is scaled into
            // the box later.
            Mivoza.Pdf.Graphics.PdfFormXObject textForm = new Mivoza.Pdf.Graphics.PdfFormXObject(font.RebuildPane(stampText), font.Size);
            Mivoza.Pdf.Graphics.PdfStringAppearanceOptions appearanceOptions = new Mivoza.Pdf.Graphics.PdfStringAppearanceOptions();
            appearanceOptions.Font = font;
            appearanceOptions.Brush = new Mivoza.Pdf.Graphics.PdfBrush(Color);
            Mivoza.Pdf.Graphics.PdfStringLayoutOptions layoutOptions = new Mivoza.Pdf.Graphics.PdfStringLayoutOptions();
            // Anchoring at half the width and height, with centre and middle alignment, places the
            // text in the middle of its own form.
            layoutOptions.X = textForm.Width / 2d;
            layoutOptions.Y = textForm.Height / 2d;
            layoutOptions.HorizontalAlign = Mivoza.Pdf.Graphics.PdfStringHorizontalAlign.Center;
            layoutOptions.VerticalAlign = Mivoza.Pdf.Graphics.PdfStringVerticalAlign.Middle;
            textForm.Graphics.DrawString(stampText, appearanceOptions, layoutOptions);
            // The text form's content is finished here, before its stream is referenced as a
            // resource below.
            textForm.Graphics.CompressAndClose();
            Mivoza.Pdf.Core.Cos.PdfCosStream appearanceStream = new Mivoza.Pdf.Core.Cos.PdfCosStream();
            appearanceStream[Mivoza.Pdf.Core.PdfNames.Type] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.XObject;
            appearanceStream[Mivoza.Pdf.Core.PdfNames.Subtype] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.Form;
            appearanceStream[Mivoza.Pdf.Core.PdfNames.FormType] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosNumber(1d);
            Mivoza.Pdf.Core.Cos.PdfCosDictionary xObjects = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
            // This resource key must match the "/StampText" name passed to RegisterGroup further
            // down, or the text would not be found when drawn.
            xObjects["/StampText"] = (Mivoza.Pdf.Core.Cos.PdfCosObject)textForm.ContentStreamContainer;
            Mivoza.Pdf.Core.Cos.PdfCosArray procSet = new Mivoza.Pdf.Core.Cos.PdfCosArray();
            procSet.Add(Mivoza.Pdf.Core.PdfNames.PDF);
            Mivoza.Pdf.Core.Cos.PdfCosDictionary resources = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
            resources[Mivoza.Pdf.Core.PdfNames.ProcSet] = (Mivoza.Pdf.Core.Cos.PdfCosObject)procSet;
            resources[Mivoza.Pdf.Core.PdfNames.XObject] = (Mivoza.Pdf.Core.Cos.PdfCosObject)xObjects;
            string graphicsStateContent = "";
            Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer graphicsState;
            Mivoza.Pdf.Core.Cos.PdfCosDictionary extGStates;
            if (Opacity < 1d)
            {
                // The graphics state is added only for 0 ≤ Opacity < 1. Fully opaque or negative
                // values add no ExtGState entry, and the content stays without a gs line.
                if (Opacity >= 0d)
                {
                    graphicsState = new Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer();
                    graphicsState[Mivoza.Pdf.Core.PdfNames.Type] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.ExtGState;
                    graphicsState[Mivoza.Pdf.Core.PdfNames.CA] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosNumber(Opacity);
                    graphicsState[Mivoza.Pdf.Core.PdfNames.ca] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosNumber(Opacity);
                    extGStates = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
                    extGStates["/Opacity"] = (Mivoza.Pdf.Core.Cos.PdfCosObject)graphicsState;
                    resources[Mivoza.Pdf.Core.PdfNames.ExtGState] = (Mivoza.Pdf.Core.Cos.PdfCosObject)extGStates;
                    // Written before any drawing, so the alpha values in CA and ca apply to the
                    // frame and text that follow.
                    graphicsStateContent = "/Opacity gs\r\n";
                }
            }

            appearanceStream[Mivoza.Pdf.Core.PdfNames.Resources] = (Mivoza.Pdf.Core.Cos.PdfCosObject)resources;
            appearanceStream.InternalStream = new Mivoza.Pdf.Core.PdfBlockStream();
            // Puts the optional graphics-state line into the fresh stream first; every later call
            // appends after it.
            Mivoza.Pdf.NetStandard.StreamSite.CheckActivator(appearanceStream.InternalStream, graphicsStateContent);
            double[] rectangle = CloneNode.ToArray();
            // The box uses the rectangle's size with its origin at zero. For example, Rect [100
            // 200 250 260] gives [0 0 150 60].
            double[] boundingBox = new double[]{0d, 0d, System.Math.Abs(rectangle[2] - rectangle[0]), System.Math.Abs(rectangle[3] - rectangle[1])};
            double swap;
            // For quarter turns the width and height are exchanged, so [0 0 150 60] becomes [0 0
            // 60 150] at Rotation 90. Other angles, including 180, keep the order.
            if (Rotation == 90 || Rotation == -90 || (Rotation == 270 || Rotation == -270))
            {
                swap = boundingBox[2];
                boundingBox[2] = boundingBox[3];
                boundingBox[3] = swap;
            }

            appearanceStream[Mivoza.Pdf.Core.PdfNames.BBox] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray(boundingBox);
            // The Matrix is derived from the final box and the Rotation value, so it must be
            // computed after the swap above.
            double[] matrix = Mivoza.Pdf.NetStandard.FunctionEditor.ReduceTreeNode(boundingBox, Rotation);
            appearanceStream[Mivoza.Pdf.Core.PdfNames.Matrix] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray(matrix);
            int componentCount;
            // Frame and text are drawn only when a colour is set. With Color null the stream holds
            // just the optional gs line and no Filter.
            if (Color != null)
            {
                // The returned count is the number of doubleBuffer entries, from index 0, that the
                // next colour calls receive.
                componentCount = Color.DetachDockingPane(doubleBuffer, 0);
                Mivoza.Pdf.NetStandard.FunctionEditor.ResolvePciture(appearanceStream.InternalStream, Color.ColorSpace.SaveStore);
                Mivoza.Pdf.NetStandard.FunctionEditor.RebuildPane(appearanceStream.InternalStream, Color.ColorSpace, doubleBuffer, 0, componentCount);
                Mivoza.Pdf.NetStandard.FunctionEditor.SortComponent(appearanceStream.InternalStream, Color.ColorSpace.SaveStore);
                Mivoza.Pdf.NetStandard.FunctionEditor.TestDialog(appearanceStream.InternalStream, Color.ColorSpace, doubleBuffer, 0, componentCount);
                Mivoza.Pdf.NetStandard.FunctionEditor.CopyResource(appearanceStream.InternalStream, 1d);
                // The rectangle arguments are inset by 1 on each side, for example 1, 1, 148, 58
                // for a 150×60 box, with 5 and 5 passed as the further values.
                Mivoza.Pdf.NetStandard.FunctionEditor.ViewMemory(appearanceStream.InternalStream, 1d, 1d, boundingBox[2] - 2d, boundingBox[3] - 2d, 5d, 5d, 0d);
                Mivoza.Pdf.NetStandard.FunctionEditor.DisableDisk(appearanceStream.InternalStream);
                Mivoza.Pdf.NetStandard.FunctionEditor.BatchBuildTemplate(appearanceStream.InternalStream, 1d, 0d, 0d, -1d, 0d, 10d);
                // Places /StampText at x 4. The two factors are (box width − 8) / text width and
                // box height / text height. For example, a 150×60 box with a 50×12 text form gives
                // 2.84 and 5.
                Mivoza.Pdf.NetStandard.FunctionEditor.RegisterGroup(appearanceStream.InternalStream, "/StampText", 4d, 0d, textForm.Width, textForm.Height, 0d, (boundingBox[2] - 8d) / textForm.Width, boundingBox[3] / textForm.Height, 1, 1);
                appearanceStream.InternalStream = Mivoza.Pdf.NetStandard.FileTree.ShowControl((System.IO.Stream)appearanceStream.InternalStream);
                // /FlateDecode is declared only in this branch, together with the stream returned
                // by FileTree.ShowControl.
                appearanceStream[Mivoza.Pdf.Core.PdfNames.Filter] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.FlateDecode;
            }

            Mivoza.Pdf.Core.Cos.PdfCosDictionary appearanceDictionary = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
            appearanceDictionary[Mivoza.Pdf.Core.PdfNames.N] = (Mivoza.Pdf.Core.Cos.PdfCosObject)appearanceStream;
            // Replaces any earlier /AP dictionary, so only this stream remains as the normal
            // appearance.
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.AP] = (Mivoza.Pdf.Core.Cos.PdfCosObject)appearanceDictionary;
            appearance = new PdfAnnotationAppearance(appearanceStream);
        }

        public string StampName
        {
            get
            {
                // Reads /Name with "/" as the default and drops the leading slash. A missing entry
                // therefore yields the empty string, which is then passed through
                // OutlineResolver.SplitMenu.
                return Mivoza.Pdf.NetStandard.OutlineResolver.SplitMenu(NavigateConfig.ExtractRegistry("/Name", "/").Substring(1));
            }

            set
            {
                // An empty string is rejected with ArgumentNullException, the same as null.
                if (value == null || value == "")
                {
                    throw new System.ArgumentNullException("StampName cannot be null or empty.");
                }

                // Comparing against the decoded current name skips rewriting the entry when
                // nothing changed.
                if (value != StampName)
                {
                    // A name from the predefined list is stored as given and redrawn immediately.
                    if (PdfRubberStampAnnotationName.GenerateEmulator(value))
                    {
                        NavigateConfig[Mivoza.Pdf.Core.PdfNames.Name] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + value);
                        ConnectDevice();
                        return;
                    }

                    // Any other name is passed through OutlineResolver.SearchBuilder before it
                    // becomes a PDF name. No redraw follows, so the existing appearance is kept.
                    NavigateConfig[Mivoza.Pdf.Core.PdfNames.Name] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + Mivoza.Pdf.NetStandard.OutlineResolver.SearchBuilder(value));
                }
            }
        }

        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }

            set
            {
                if (Opacity != value)
                {
                    base.Opacity = value;
                    // The stamp is redrawn only for predefined names; a custom stamp keeps its
                    // earlier appearance even though the opacity entry changed.
                    if (PdfRubberStampAnnotationName.GenerateEmulator(StampName))
                    {
                        ConnectDevice();
                    }
                }
            }
        }

        public Mivoza.Pdf.Graphics.PdfColor Color
        {
            get
            {
                Mivoza.Pdf.Graphics.PdfColor color = null;
                // A /C entry that is missing or not an array gives a null colour.
                Mivoza.Pdf.Core.Cos.PdfCosArray colorArray = (object)NavigateConfig[Mivoza.Pdf.Core.PdfNames.C] as Mivoza.Pdf.Core.Cos.PdfCosArray;
                if (colorArray != null)
                {
                    double[] components = colorArray.ExtractXmlFile();
                    // The component count picks the colour space: 1 gray, 3 RGB, 4 CMYK. Any other
                    // length, including 0, returns null.
                    switch (components.Length)
                    {
                        case 1:
                            color = new Mivoza.Pdf.Graphics.PdfGrayColor(components[0]);
                            break;
                        case 3:
                            // Components are scaled to 0–255 and rounded half up. For example, 0.5
                            // becomes 255 × 0.5 + 0.5 = 128.
                            color = new Mivoza.Pdf.Graphics.PdfRgbColor((byte)(255d * components[0] + 0.5), (byte)(255d * components[1] + 0.5), (byte)(255d * components[2] + 0.5));
                            break;
                        case 4:
                            color = new Mivoza.Pdf.Graphics.PdfCmykColor(components[0], components[1], components[2], components[3]);
                            break;
                    }
                }

                return color;
            }

            set
            {
                if (value != null)
                {
                    // Gray, RGB and CMYK pass this check; any other colour-space type is rejected
                    // before the dictionary is touched.
                    if (value.ColorSpace.Type != Mivoza.Pdf.Graphics.PdfColorSpaceType.Gray && value.ColorSpace.Type != Mivoza.Pdf.Graphics.PdfColorSpaceType.Rgb)
                    {
                        if (value.ColorSpace.Type != Mivoza.Pdf.Graphics.PdfColorSpaceType.Cmyk)
                        {
                            throw new System.ArgumentOutOfRangeException("Color", "Color must be Gray, RGB or CMYK.");
                        }
                    }

                    double[] components = value.BatchBuildEmulator;
                    NavigateConfig[Mivoza.Pdf.Core.PdfNames.C] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray(components);
                }
                else
                {
                    // A null colour removes /C, so the redraw below produces an appearance without
                    // frame or text.
                    NavigateConfig[Mivoza.Pdf.Core.PdfNames.C] = (Mivoza.Pdf.Core.Cos.PdfCosObject)null;
                }

                // Unlike the Opacity and rectangle setters, this redraw runs for custom stamp
                // names too.
                ConnectDevice();
            }
        }

        internal override Mivoza.Pdf.Graphics.PdfStandardRectangle CloneNode
        {
            get
            {
                return base.CloneNode;
            }

            set
            {
                base.CloneNode = value;
                // After a rectangle change, the box and Matrix are rebuilt only for predefined
                // names.
                if (PdfRubberStampAnnotationName.GenerateEmulator(StampName))
                {
                    ConnectDevice();
                }
            }
        }
    }
}
