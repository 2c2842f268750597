/*
 * Turns a PDF content stream into a flat list of visual objects (paths, images, shadings, text
 * runs and, optionally, form XObject groups) by handling each operator as the base parser reports
 * it. Graphics-state operators change the top of the state stack, and path-construction operators
 * add segments to a pending list. Painting operators turn that list into a path object and clear
 * it. Image, shading, text and form operators add objects straight away, each stamped with the
 * current transform, clip, alphas and ExtGState name. Form XObjects are parsed by a child instance
 * that shares the open-forms chain, so self-referencing forms are not entered twice.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;
using System.Linq;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Parser subclass whose only product is the object list exposed through CloneAddin; the base
    /// class drives parsing and calls HandleOperator once per operator.
    /// </summary>
    internal class ActionHelper : PdfContentParser
    {
        /// <summary>
        /// Helper that handles the text operators Tf and Tj/TJ/'/"; its SaveCommand results become
        /// text objects here, and it receives this parser's context on every operator call.
        /// </summary>
        private MenuItemInfo captionLength;
        /// <summary>
        /// Path segments added since the last painting, clipping or end-path operator, with points
        /// still in user space; the paint helpers replace it with a fresh list, and ShowPackage
        /// leaves it in place.
        /// </summary>
        private List<PdfPathItem> nextColor;
        /// <summary>
        /// Output list, in content-stream order; nested forms either append their children here or
        /// are wrapped into one form object.
        /// </summary>
        private List<PdfVisualObject> nodeCollection;
        /// <summary>
        /// Forms currently being parsed on this chain of nested parsers; a child parser is given
        /// this same list instance, so a form that draws itself directly or through other forms is
        /// skipped.
        /// </summary>
        private List<object> openForms;

        /// <summary>
        /// Starts from a new default graphics state.
        /// </summary>
        internal ActionHelper() : this(new PdfGraphicsState()) {  }

        /// <summary>
        /// The given state becomes the initial state for the base parser and is also handed to the
        /// text helper; form parsing passes the caller's current state here.
        /// </summary>
        internal ActionHelper(PdfGraphicsState currentAddress) : base(currentAddress)
        {
            nodeCollection = new List<PdfVisualObject>();
            captionLength = new MenuItemInfo(currentAddress);
            nextColor = new List<PdfPathItem>();
            openForms = new List<object>();
        }

        /// <summary>
        /// Returns the live output list, not a copy, so objects added later are visible to anyone
        /// holding it.
        /// </summary>
        internal List<PdfVisualObject> CloneAddin
        {
            get { return nodeCollection; }
        }

        /// <summary>
        /// Dispatches one operator; coordinate operands are read from doubleOperands starting at
        /// index 1, and name operands from objectOperands[0].
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // The context is cast on every call and pushed into the text helper, so text sees the
            // same resources, including the temporary swap made while a form is parsed.
            var context = this.context as FunctionTable;
            this.captionLength.Context = context;
            // Every branch below reads or mutates this top-of-stack state; the emitted objects
            // record its values at the moment of emission.
            var currentElement = graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes a copy, so later changes such as a cm or a clip stay on the copy until
                // Q discards it.
                graphicsState.Push(new PdfGraphicsState(currentElement));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // Q drops the top state, so a clip set by ShowPackage after the matching q no
                // longer applies, because only the popped object was changed.
                var previousAddress = graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                var dictName = objectOperands[0] as PdfCosName;
                // The gs resource name is kept on the state and later copied into OpenPane of
                // every emitted object.
                currentElement.BatchBuildSolution = dictName.Value;
                var state = FindExtGStateInResources((context).ExtractPciture, dictName);
                if (state != null)
                {
                    // ca sets fill alpha and CA sets stroke alpha; when a key is absent the
                    // current value is passed as the default, so it stays unchanged.
                    currentElement.FillAlpha = state.GetKeyValueAsNumber(PdfNames.ca, currentElement.FillAlpha);
                    currentElement.StrokeAlpha = state.GetKeyValueAsNumber(PdfNames.CA, currentElement.StrokeAlpha);
                    try
                    {
                        // A BM name such as "/Multiply" loses its leading slash and is parsed
                        // case-insensitively into PdfBlendMode; any exception, such as an unknown
                        // name, is swallowed and the previous blend mode is kept.
                        var blendModeName = state.GetKeyValueAsString(PdfNames.BM, "/Normal");
                        currentElement.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), blendModeName.Substring(1), true);
                    }
                    catch
                    {
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineDashPattern)
            {
                HandleSetLineDashPattern(currentElement, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
            {
                // m and l both store a single point; the segments stay in user space until a
                // painting operator maps them with the CTM.
                var item = new PdfPathItem(op == PdfContentStreamOperatorType.MoveTo ? PdfPathItemType.MoveTo : PdfPathItemType.LineTo);
                if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
                    item.Points = new[] { new PdfPoint(doubleOperands[1], doubleOperands[2]) };
                nextColor.Add(item);
            }
            else if (op == PdfContentStreamOperatorType.CCurveTo)
            {
                var item = new PdfPathItem(PdfPathItemType.CCurveTo);
                if (op == PdfContentStreamOperatorType.CCurveTo)
                    item.Points = new[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]), new PdfPoint(doubleOperands[5], doubleOperands[6]) };
                nextColor.Add(item);
            }
            else if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
            {
                var item = new PdfPathItem(op == PdfContentStreamOperatorType.VCurveTo ? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo);
                if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
                    item.Points = new[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]) };
                nextColor.Add(item);
            }
            else if (op == PdfContentStreamOperatorType.Rectangle)
            {
                var item = new PdfPathItem(PdfPathItemType.Rectangle);
                if (op == PdfContentStreamOperatorType.Rectangle)
                    item.Points = new[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[1] + doubleOperands[3], doubleOperands[2] + doubleOperands[4]) };
                nextColor.Add(item);
            }
            else if (op == PdfContentStreamOperatorType.CloseSubpath)
            {
                var item = new PdfPathItem(PdfPathItemType.CloseSubpath);
                nextColor.Add(item);
            }
            else if (op == PdfContentStreamOperatorType.Stroke)
            {
                // S strokes the pending path without adding a close segment.
                LoadSelection(currentElement);
            }
            else if (op == PdfContentStreamOperatorType.CloseStroke)
            {
                // s is h followed by S: a close segment is appended before stroking.
                var item = new PdfPathItem(PdfPathItemType.CloseSubpath);
                nextColor.Add(item);
                LoadSelection(currentElement);
            }
            else if (op == PdfContentStreamOperatorType.FillNonZero || op == PdfContentStreamOperatorType.FillNonZero2 || op == PdfContentStreamOperatorType.FillOddEven)
            {
                // f, F and f* fill only; CleanPciture picks even-odd solely for f*.
                CleanPciture(currentElement, op);
            }
            else if (op == PdfContentStreamOperatorType.FillNonZeroStroke || op == PdfContentStreamOperatorType.FillEvenOddStroke)
            {
                ExtractPane(currentElement, op);
            }
            else if (op == PdfContentStreamOperatorType.CloseFillNonZeroStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke)
            {
                // b and b* close the subpath first and then fill and stroke, as B and B* do.
                var item = new PdfPathItem(PdfPathItemType.CloseSubpath);
                nextColor.Add(item);
                ExtractPane(currentElement, op);
            }
            else if (op == PdfContentStreamOperatorType.EndPath)
            {
                // n ends the path without painting; JoinAssembly decides whether anything is
                // emitted.
                JoinAssembly(currentElement);
            }
            else if (op == PdfContentStreamOperatorType.SetClipNonZero || op == PdfContentStreamOperatorType.SetClipEvenOdd)
            {
                // W and W* record a clip from the pending segments but keep them, so the following
                // painting or n operator still sees the same path.
                ShowPackage(currentElement, op);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                var nameObject = objectOperands[0] as PdfCosName;
                // Only XObjects found in the current resources are handled; an unknown name is
                // ignored silently.
                var image = FindXObjectInResources(context.ExtractPciture, nameObject);
                if (image != null)
                {
                    var type = image.ExtractRegistry("/Subtype", "");
                    if (type == "/Image")
                    {
                        // Pixel data is decoded only when NavigateAction is set; otherwise an
                        // empty image still carries placement, size and colour-space data.
                        PdfVisualImage visualImage = context.NavigateAction ? PdfImageDecoder.Decode(image, false, true, null) : new PdfVisualImage();
                        visualImage.ImageID = nameObject.Value;

                        // An image fills the unit square of its user space, so the CTM maps that
                        // square to the page; CTM [200 0 0 100 50 50] gives (50,50), (250,50),
                        // (250,150), (50,150).
                        var corners = new[] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                        currentElement.CTM.TransformPoints(corners);
                        visualImage.ImageCorners = corners;

                        visualImage.Width = image.AttachControl(PdfNames.Width, 0);
                        visualImage.Height = image.AttachControl(PdfNames.Height, 0);
                        // The ratio is computed only for a nonzero display size, which avoids a
                        // division by zero; 600 pixels across 200 units gives 600*72/200 = 216
                        // dpi.
                        if (visualImage.DisplayWidth != 0)
                        {
                            visualImage.DpiX = visualImage.Width * 72 / visualImage.DisplayWidth;
                        }
                        if (visualImage.DisplayHeight != 0)
                        {
                            visualImage.DpiY = visualImage.Height * 72 / visualImage.DisplayHeight;
                        }

                        visualImage.BitsPerComponent = image.AttachControl(PdfNames.BitsPerComponent, 0);

                        // ColorSpace stays unset when the dictionary has no ColorSpace entry, as
                        // with image masks.
                        if (image[PdfNames.ColorSpace] != null)
                            visualImage.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(image[PdfNames.ColorSpace]);

                        PdfVisualObject assemblyElement = new PdfImageVisualObject(visualImage);

                        assemblyElement.CTM = new PdfMatrix(currentElement.CTM);
                        assemblyElement.GraphicsState = new PdfVisualObjectGraphicsState();
                        // The clip is the path object most recently set by W/W* in this state, or
                        // whatever the state carried before.
                        assemblyElement.GraphicsState.ClippingPath = currentElement.CheckMenuItem;

                        assemblyElement.GraphicsState.FillAlpha = currentElement.FillAlpha;
                        assemblyElement.GraphicsState.StrokeAlpha = currentElement.StrokeAlpha;
                        assemblyElement.GraphicsState.OpenPane = currentElement.BatchBuildSolution;

                        nodeCollection.Add(assemblyElement);
                    }
                    else if (type == "/Form" && !openForms.Any(form => ReferenceEquals(form, image)))
                    {
                        // A form Matrix is applied to a new copy of the state, so the caller's
                        // state on the stack keeps its CTM; without a Matrix the child starts from
                        // the current state object itself.
                        var matrix = image[PdfNames.Matrix] as PdfCosArray;
                        if (matrix != null)
                        {
                            var m = new PdfMatrix(matrix.ExtractXmlFile());
                            currentElement = new PdfGraphicsState(currentElement);
                            currentElement.CTM.Multiply(m);
                        }
                        var parser = new ActionHelper(currentElement);
                        // The child shares the open-forms list rather than starting with an empty
                        // one, which is what makes the recursion check span all levels.
                        parser.openForms = openForms;

                        // During the child parse the form is linked to the enclosing resources
                        // through Parent and becomes the active resource dictionary; both are
                        // undone after the parse.
                        image[PdfNames.Parent] = context.ExtractPciture;
                        var oldResources = context.ExtractPciture;
                        context.ExtractPciture = image;

                        parser.Context = context;
                        // Push before parsing and pop in finally, so the chain stays balanced even
                        // when parsing the form throws.
                        openForms.Add(image);
                        try
                        {
                            parser.ParseContent(image.DecodedStream, true, true);
                        }
                        finally
                        {
                            openForms.RemoveAt(openForms.Count - 1);
                        }
                        image[PdfNames.Parent] = null;
                        context.ExtractPciture = oldResources;

                        // With OrderEmulator set, the form's objects are grouped under one form
                        // object; otherwise they are appended flat to this list.
                        if (context.OrderEmulator)
                        {
                            // Without a BBox, corners stay null and width and height stay 0.
                            PdfPoint[] corners = null;

                            double xMin = 0;
                            double yMin = 0;
                            double xMax = 0;
                            double yMax = 0;
                            var bboxObject = image[PdfNames.BBox] as PdfCosArray;
                            if (bboxObject != null)
                            {
                                var bbox = bboxObject.ExtractXmlFile();

                                // Min and max normalise the BBox, so [100 50 0 0] gives xMin 0,
                                // xMax 100, yMin 0, yMax 50 and a width of 100.
                                xMin = Math.Min(bbox[0], bbox[2]);
                                yMin = Math.Min(bbox[1], bbox[3]);
                                xMax = Math.Max(bbox[0], bbox[2]);
                                yMax = Math.Max(bbox[1], bbox[3]);

                                corners = new[] { new PdfPoint(xMin, yMin), new PdfPoint(xMax, yMin), new PdfPoint(xMax, yMax), new PdfPoint(xMin, yMax) };
                                // Corners are mapped to the page with the form's CTM, but Width
                                // and Height stay in form space.
                                currentElement.CTM.TransformPoints(corners);
                            }

                            // The child's objects are copied into a new list, which then backs the
                            // group's own collection.
                            var addinElemetns = new List<PdfVisualObject>();
                            for (var i = 0; i < parser.CloneAddin.Count; i++)
                            {
                                addinElemetns.Add(parser.CloneAddin[i]);
                            }
                            var formXObject = new PdfFormXObjectVisualObject();
                            formXObject.FormXObjectID = nameObject.Value;
                            formXObject.VisualObjects = new PdfVisualObjectCollection(addinElemetns);
                            formXObject.CTM = new PdfMatrix(currentElement.CTM);
                            formXObject.GraphicsState = new PdfVisualObjectGraphicsState();
                            formXObject.GraphicsState.FillAlpha = currentElement.FillAlpha;
                            formXObject.GraphicsState.StrokeAlpha = currentElement.StrokeAlpha;
                            formXObject.GraphicsState.ClippingPath = currentElement.CheckMenuItem;
                            formXObject.GraphicsState.OpenPane = currentElement.BatchBuildSolution;
                            formXObject.FormXObjectCorners = corners;
                            formXObject.Width = xMax - xMin;
                            formXObject.Height = yMax - yMin;
                            var groupDict = image[PdfNames.Group] as PdfCosDictionary;
                            // A Group entry makes the form a transparency group; without it
                            // TransparencyGroup is left unset.
                            if (groupDict != null)
                                formXObject.TransparencyGroup = PdfGroupXObject.DeleteQueue(groupDict);
                            nodeCollection.Add(formXObject);
                        }
                        else
                        {
                            for (var i = 0; i < parser.CloneAddin.Count; i++)
                            {
                                nodeCollection.Add(parser.CloneAddin[i]);
                            }
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is built from the base parser's buffered data before
                // the pixel data is handled.
                var dict = wrapperCount.ShowControl(workBuffer, 0L, 0);
                var image = new PdfVisualImage();
                // Inline images have no resource name, so the ID is null.
                image.ImageID = null;

                var corners = new[] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                currentElement.CTM.TransformPoints(corners);
                image.ImageCorners = corners;

                image.Width = dict.AttachControl("/Width", 0);
                // Inline images may use the abbreviated keys; /W is tried only when /Width yields
                // 0, and a size stays 0 if both are missing.
                if (image.Width == 0)
                    image.Width = dict.AttachControl("/W", 0);
                image.Height = dict.AttachControl("/Height", 0);
                if (image.Height == 0)
                    image.Height = dict.AttachControl("/H", 0);

                if (image.DisplayWidth != 0)
                {
                    image.DpiX = image.Width * 72 / image.DisplayWidth;
                }
                if (image.DisplayHeight != 0)
                {
                    image.DpiY = image.Height * 72 / image.DisplayHeight;
                }

                // HandleInlineImage reads the pixel data against the current resources; when it
                // returns null the image keeps its geometry but has no stream, colour space or bit
                // depth.
                var img = HandleInlineImage(new PdfContentStreamContainer(context.ExtractPciture as PdfCosDictionaryContainer), dict, context.NavigateAction);
                if (img != null)
                {
                    image.ImageStream = img.ImageStream;
                    image.ColorSpace = img.ColorSpace;
                    image.BitsPerComponent = img.BitsPerComponent;
                }

                PdfVisualObject update = new PdfImageVisualObject(image);

                update.CTM = new PdfMatrix(currentElement.CTM);
                update.GraphicsState = new PdfVisualObjectGraphicsState();
                update.GraphicsState.ClippingPath = currentElement.CheckMenuItem;

                update.GraphicsState.FillAlpha = currentElement.FillAlpha;
                update.GraphicsState.StrokeAlpha = currentElement.StrokeAlpha;
                update.GraphicsState.OpenPane = currentElement.BatchBuildSolution;

                nodeCollection.Add(update);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // CS and cs look up the named colour space in the current resources.
                HandleSetStrokeColorSpace(currentElement, context.ExtractPciture, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(currentElement, context.ExtractPciture, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                HandleSetStrokeColor(currentElement, doubleOperands);
                // SCN sets the numeric components first; a name operand is taken as a pattern only
                // when the stroke colour space is already a Pattern space.
                if (objectOperands.Count > 0)
                {
                    if (currentElement.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        var obj = objectOperands[0] as PdfCosName;
                        currentElement.StrokePatternColorID = obj.Value;
                        // The stroke colour space is replaced by a new pattern space carrying the
                        // pattern name, which ExtractAddin later turns into a pattern pen.
                        currentElement.StrokeColorSpace = new PdfPatternColorSpace(null);
                        currentElement.StrokeColorSpace.ReplaceConfig = obj.Value;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(currentElement, doubleOperands);
                // Same as SCN, for the fill side: the pattern name is stored and later used by the
                // fill helpers to build a pattern brush.
                if (objectOperands.Count > 0)
                {
                    if (currentElement.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        var obj = objectOperands[0] as PdfCosName;
                        currentElement.FillPatternColorID = obj.Value;
                        currentElement.FillColorSpace = new PdfPatternColorSpace(null);
                        currentElement.FillColorSpace.ReplaceConfig = obj.Value;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // sh paints a shading straight away, with no path; a missing operand or a resource
                // that is not a dictionary container emits nothing.
                if (objectOperands.Count > 0)
                {
                    var nameObject = objectOperands[0] as PdfCosName;
                    var shadingDictObject = FindShadingInResources(context.ExtractPciture, nameObject) as PdfCosDictionaryContainer;
                    if (shadingDictObject != null)
                    {
                        var insert = PdfShading.DeployContext(shadingDictObject);

                        var shadingVisualObject = new PdfShadingVisualObject();
                        shadingVisualObject.Shading = insert;
                        shadingVisualObject.ShadingID = nameObject.Value;

                        shadingVisualObject.CTM = new PdfMatrix(currentElement.CTM);
                        shadingVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                        shadingVisualObject.GraphicsState.ClippingPath = currentElement.CheckMenuItem;

                        shadingVisualObject.GraphicsState.FillAlpha = currentElement.FillAlpha;
                        shadingVisualObject.GraphicsState.StrokeAlpha = currentElement.StrokeAlpha;
                        shadingVisualObject.GraphicsState.OpenPane = currentElement.BatchBuildSolution;

                        nodeCollection.Add(shadingVisualObject);
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                HandleBeginText(currentElement);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(currentElement);
            }
            else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                HandleSetCharacterSpacing(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                HandleSetWordSpacing(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                HandleSetTextHorizontalScaling(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                HandleSetTextLeading(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                HandleSetTextRise(currentElement, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // The text helper is given the current state before Tf, so font and size changes
                // are made against the same state the text operators will use.
                captionLength.ShowStub(currentElement);
                captionLength.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText2 || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                captionLength.ShowStub(currentElement);
                captionLength.HandleOperator(op, doubleOperands, objectOperands);
                // One show operator may yield several results in SaveCommand; each becomes its own
                // text object stamped with the current text and graphics parameters.
                for (int i = 0; i < captionLength.SaveCommand.Count; i++)
                {
                    var textObject = new PdfTextVisualObject(captionLength.SaveCommand[i]);

                    textObject.RenderingMode = currentElement.TextRenderingMode;
                    textObject.CTM = new PdfMatrix(currentElement.CTM);
                    textObject.TextMatrix = new PdfMatrix(currentElement.Tm);

                    textObject.GraphicsState = new PdfVisualObjectGraphicsState();
                    textObject.GraphicsState.ClippingPath = currentElement.CheckMenuItem;

                    textObject.GraphicsState.FillAlpha = currentElement.FillAlpha;
                    textObject.GraphicsState.StrokeAlpha = currentElement.StrokeAlpha;
                    textObject.GraphicsState.OpenPane = currentElement.BatchBuildSolution;

                    textObject.CharacterSpacing = currentElement.CharacterSpacing;
                    textObject.WordSpacing = currentElement.WordSpacing;
                    textObject.HorizontalScaling = currentElement.HorizontalScaling;
                    textObject.TextLeading = currentElement.TextLeading;
                    textObject.TextRise = currentElement.TextRise;

                    textObject.UpdateProject = currentElement.FontDictionary;
                    textObject.CopyAssembly = currentElement.FontDictionaryID;

                    nodeCollection.Add(textObject);
                }
                // Clearing the results stops the next show operator from emitting these runs
                // again.
                captionLength.SaveCommand.Clear();
            }
        }

        /// <summary>
        /// Builds the pen from the stroke colour space and colour, using a pattern pen when the
        /// space is a Pattern space, then copies line cap, join, dash pattern and dash phase from
        /// the state.
        /// </summary>
        private void ExtractAddin(PdfGraphicsState currentAddress, PdfPathVisualObject nextLine)
        {
            if (currentAddress.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                nextLine.Pen = new PdfPatternPen(currentAddress.StrokeColorSpace.CopyResource(currentAddress.StrokeColor) as PdfPatternColor, currentAddress.LineWidth);
            else
                nextLine.Pen = new PdfPen(currentAddress.StrokeColorSpace.CopyResource(currentAddress.StrokeColor), currentAddress.LineWidth);

            nextLine.Pen.LineCap = currentAddress.LineCap;
            nextLine.Pen.LineJoin = currentAddress.LineJoin;

            nextLine.Pen.DashPattern = currentAddress.DashPattern;
            nextLine.Pen.DashOffset = currentAddress.DashPhase;
        }

        /// <summary>
        /// Builds new path items from the pending segments, mapping every point with the CTM in
        /// force at painting time; a translation by (10,20) turns (5,5) into (15,25). Items without
        /// points, such as close segments, are kept as they are.
        /// </summary>
        private List<PdfPathItem> LoadConnection(PdfGraphicsState currentAddress)
        {
            var updateState = new List<PdfPathItem>();
            var address = 0;
            while (address < nextColor.Count)
            {
                var item = new PdfPathItem(nextColor[address]);
                if (item.Points != null)
                {
                    for (var i = 0; i < item.Points.Length; i++)
                    {
                        item.Points[i] = currentAddress.CTM.TransformPoint(item.Points[i]);
                    }
                }
                updateState.Add(item);
                address++;
            }
            return updateState;
        }

        /// <summary>
        /// Stroke-only path: a pen is set and no brush; the pending segments are then cleared.
        /// </summary>
        private void LoadSelection(PdfGraphicsState currentAddress)
        {
            var selectionToDeployment = LoadConnection(currentAddress);
            var addinObject = new PdfPathVisualObject();
            addinObject.PathItems = new PdfPathItemCollection(selectionToDeployment);
            ExtractAddin(currentAddress, addinObject);

            addinObject.CTM = new PdfMatrix(currentAddress.CTM);
            addinObject.GraphicsState = new PdfVisualObjectGraphicsState();
            addinObject.GraphicsState.ClippingPath = currentAddress.CheckMenuItem;
            addinObject.GraphicsState.FillAlpha = currentAddress.FillAlpha;
            addinObject.GraphicsState.StrokeAlpha = currentAddress.StrokeAlpha;
            addinObject.GraphicsState.OpenPane = currentAddress.BatchBuildSolution;

            nodeCollection.Add(addinObject);

            nextColor = new List<PdfPathItem>();
        }

        /// <summary>
        /// Fill-only path: only f* selects even-odd, and f and F both give nonzero; a pattern fill
        /// colour space produces a pattern brush.
        /// </summary>
        private void CleanPciture(PdfGraphicsState currentAddress, PdfContentStreamOperatorType nextLine)
        {
            var selectionToDeployment = LoadConnection(currentAddress);
            var addinObject = new PdfPathVisualObject();
            addinObject.PathItems = new PdfPathItemCollection(selectionToDeployment);
            addinObject.FillMode = nextLine == PdfContentStreamOperatorType.FillOddEven ? PdfFillMode.EvenOdd : PdfFillMode.Nonzero;
            if (currentAddress.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                addinObject.Brush = new PdfPatternBrush(currentAddress.FillColorSpace.CopyResource(currentAddress.FillColor) as PdfPatternColor);
            else
                addinObject.Brush = new PdfBrush(currentAddress.FillColorSpace.CopyResource(currentAddress.FillColor));
            addinObject.CTM = new PdfMatrix(currentAddress.CTM);
            addinObject.GraphicsState = new PdfVisualObjectGraphicsState();
            addinObject.GraphicsState.ClippingPath = currentAddress.CheckMenuItem;
            addinObject.GraphicsState.FillAlpha = currentAddress.FillAlpha;
            addinObject.GraphicsState.StrokeAlpha = currentAddress.StrokeAlpha;
            addinObject.GraphicsState.OpenPane = currentAddress.BatchBuildSolution;
            nodeCollection.Add(addinObject);
            nextColor = new List<PdfPathItem>();
        }

        /// <summary>
        /// Fill-and-stroke path: the pen comes from ExtractAddin and the brush is chosen as in
        /// CleanPciture, with B* and b* giving even-odd.
        /// </summary>
        private void ExtractPane(PdfGraphicsState currentAddress, PdfContentStreamOperatorType nextLine)
        {
            var selectionToDeployment = LoadConnection(currentAddress);
            var addinObject = new PdfPathVisualObject();
            addinObject.PathItems = new PdfPathItemCollection(selectionToDeployment);
            addinObject.FillMode = nextLine == PdfContentStreamOperatorType.FillEvenOddStroke ? PdfFillMode.EvenOdd : PdfFillMode.Nonzero;

            ExtractAddin(currentAddress, addinObject);
            if (currentAddress.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                addinObject.Brush = new PdfPatternBrush(currentAddress.FillColorSpace.CopyResource(currentAddress.FillColor) as PdfPatternColor);
            else
                addinObject.Brush = new PdfBrush(currentAddress.FillColorSpace.CopyResource(currentAddress.FillColor));
            addinObject.CTM = new PdfMatrix(currentAddress.CTM);
            addinObject.GraphicsState = new PdfVisualObjectGraphicsState();
            addinObject.GraphicsState.ClippingPath = currentAddress.CheckMenuItem;
            addinObject.GraphicsState.FillAlpha = currentAddress.FillAlpha;
            addinObject.GraphicsState.StrokeAlpha = currentAddress.StrokeAlpha;
            addinObject.GraphicsState.OpenPane = currentAddress.BatchBuildSolution;
            nodeCollection.Add(addinObject);
            nextColor = new List<PdfPathItem>();
        }

        /// <summary>
        /// The clip path is emitted as an object marked IsClippingPath; it records the clip that
        /// was in force before it.
        /// </summary>
        private void ShowPackage(PdfGraphicsState currentAddress, PdfContentStreamOperatorType nextLine)
        {
            var selectionToDeployment = LoadConnection(currentAddress);
            var addinObject = new PdfPathVisualObject();
            addinObject.PathItems = new PdfPathItemCollection(selectionToDeployment);
            addinObject.FillMode = nextLine == PdfContentStreamOperatorType.SetClipEvenOdd ? PdfFillMode.EvenOdd : PdfFillMode.Nonzero;
            addinObject.IsClippingPath = true;

            addinObject.CTM = new PdfMatrix(currentAddress.CTM);
            addinObject.GraphicsState = new PdfVisualObjectGraphicsState();
            addinObject.GraphicsState.ClippingPath = currentAddress.CheckMenuItem;
            addinObject.GraphicsState.FillAlpha = currentAddress.FillAlpha;
            addinObject.GraphicsState.StrokeAlpha = currentAddress.StrokeAlpha;
            addinObject.GraphicsState.OpenPane = currentAddress.BatchBuildSolution;
            nodeCollection.Add(addinObject);

            // From now on objects drawn in this state refer to this path as their clip; the
            // pending segments are not cleared, so a following n can drop them.
            currentAddress.CheckMenuItem = addinObject;
        }

        /// <summary>
        /// With no pending segments, n emits nothing.
        /// </summary>
        private void JoinAssembly(PdfGraphicsState currentAddress)
        {
            if (nextColor.Count == 0)
                return;

            PdfPathVisualObject pathObject = null;
            if (nodeCollection.Count > 0)
            {
                pathObject = nodeCollection[nodeCollection.Count - 1] as PdfPathVisualObject;
                if (pathObject != null)
                {
                    // If the last emitted object is a clip path, n is taken to complete W n: the
                    // segments are discarded without adding a second object.
                    if (pathObject.IsClippingPath)
                    {
                        nextColor = new List<PdfPathItem>();
                        return;
                    }
                }

            }


            // Otherwise the segments become a path object with neither pen nor brush, and the
            // pending list is cleared.
            var selectionToDeployment = LoadConnection(currentAddress);
            pathObject = new PdfPathVisualObject();
            pathObject.PathItems = new PdfPathItemCollection(selectionToDeployment);

            pathObject.CTM = new PdfMatrix(currentAddress.CTM);
            pathObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pathObject.GraphicsState.ClippingPath = currentAddress.CheckMenuItem;
            pathObject.GraphicsState.FillAlpha = currentAddress.FillAlpha;
            pathObject.GraphicsState.StrokeAlpha = currentAddress.StrokeAlpha;
            pathObject.GraphicsState.OpenPane = currentAddress.BatchBuildSolution;
            nodeCollection.Add(pathObject);

            nextColor = new List<PdfPathItem>();
        }
    }
}
