/*
 * Converts a PDF content stream, one operator at a time, into a list of visual objects: paths,
 * clips, images, shadings, text runs and form groups. HandleOperator reads the graphics state on
 * top of the inherited stack and updates it for state operators. It also collects path segments in
 * a pending list, which the private builders turn into path objects on a painting operator, a
 * clipping operator or n. Every object records the clip, the alphas, the ExtGState name, the
 * current MCID and the optional content group, which BDC, BMC and EMC maintain. Form XObjects are
 * parsed by a nested MenuScope that shares the set of forms under parse.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Graphics.OptionalContent;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Парсит код PDF контента.
    /// </summary>
    internal class MenuScope : PdfContentParser
    {
        /// <summary>
        /// Starts a parse with a fresh graphics state and a null group at the bottom of the group
        /// stack. The given int becomes the starting MCID, with -1 meaning none is active.
        /// </summary>
        internal MenuScope(PdfContentStreamContainer handler, int syncObjectLength) :
            this(new PdfGraphicsState(), handler, syncObjectLength, null)
        { }

        /// <summary>
        /// Used directly for nested form XObjects, where the caller passes its current state, the
        /// form's container, its current MCID and its current group, so objects inside the form
        /// inherit them. handler becomes the base graphics state, syncObjectLength the content
        /// container, firstName the starting MCID and uriCollection the first group on the stack.
        /// </summary>
        internal MenuScope(PdfGraphicsState handler, PdfContentStreamContainer syncObjectLength, int firstName, PdfOptionalContentGroup uriCollection) :
            base(handler)
        {
            handlerID = new List<PdfVisualObject>();
            // Text operators are forwarded to this helper, which is built over the same starting
            // graphics state.
            sessionCache = new ResourceQueue(handler);
            previousWrapper = new List<PdfPathItem>();
            filterID = firstName;
            // Nesting depth of marked content, counted from the sequence that supplied the current
            // MCID. Zero means no such sequence is open.
            parentGenerator = 0;
            fontPosition = syncObjectLength;
            optionsHeader = new Stack<PdfOptionalContentGroup>();
            // The initial group, possibly null, sits at the bottom of the stack, so JoinContext
            // returns it until a marked-content sequence pushes another one.
            optionsHeader.Push(uriCollection);
            // Replaced by the parent's set when this parser handles a nested form.
            openForms = new HashSet<PdfCosStream>();

        }

        /// <summary>
        /// Группа содержимого опций.
        /// </summary>
        internal PdfOptionalContentGroup JoinContext
        {
            // Returns the top of the group stack. Returns null when the stack is empty, for
            // example after more EMC operators than BDC or BMC have popped the initial entry.
            get
            {
                PdfOptionalContentGroup i = null;
                if (optionsHeader.Count > 0)
                {
                    i = optionsHeader.Peek();
                }

                return i;
            }
        }

        /// <summary>
        /// Holds every visual object produced so far, in content-stream order. The parent parser
        /// reads this list after a nested form has been parsed.
        /// </summary>
        internal List<PdfVisualObject> OpenForm
        {
            get
            {
                return handlerID;
            }
        }

        /// <summary>
        /// Dispatches one operator. state is the object currently on top of graphicsState, so any
        /// change made to it here is discarded when a later Q pops it. Path operators only collect
        /// segments in previousWrapper; painting operators, clipping operators and n turn those
        /// segments into output objects.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Reassigned to the text helper on every call, so the helper works with the context
            // this parser holds at the moment of the operator.
            AspectCollection showContext = Context as AspectCollection;
            sessionCache.Context = showContext;
            PdfGraphicsState state = graphicsState.Peek();

            // BDC: the operands are a tag name, followed by either an inline property dictionary
            // or a property-list name.
            if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                bool isOc = false;
                PdfOptionalContentGroup region = JoinContext;

                if (objectOperands.Count > 0)
                {
                    PdfCosName name = objectOperands[0] as PdfCosName;
                    if (name != null)
                    {
                        isOc = name.Value == "/OC"; // only /OC (Optional content) interests
                    }
                }

                if (objectOperands.Count > 1)
                {
                    PdfCosDictionary dictionary = objectOperands[1] as PdfCosDictionary;
                    if (dictionary != null)
                    {
                        // An MCID is taken only when none is active. An inner BDC with its own
                        // MCID therefore leaves the outer value in place: BDC with MCID 3, then a
                        // nested BDC with MCID 7, keeps 3.
                        int newSession = dictionary.AttachControl(PdfNames.MCID, -1);
                        if (newSession != -1)
                        {
                            if (filterID == -1)
                            {
                                filterID = newSession;
                            }
                        }
                    }

                    // Under /OC, a name operand refers to a property-list resource, which the
                    // container resolves to a group. Any other tag keeps the enclosing group.
                    PdfCosName properties = objectOperands[1] as PdfCosName;
                    if (properties != null && isOc)
                    {
                        string name = properties.Value;
                        region = fontPosition.RegisterComponent(name);
                    }
                }

                // Depth is counted only while an MCID is active, so that EMC can tell when the
                // MCID-bearing sequence closes.
                if (filterID != -1)
                {
                    ++parentGenerator;
                }
                // Pushed for every BDC, even one without /OC, so that each matching EMC pops the
                // entry its BDC pushed.
                optionsHeader.Push(region);

            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                // BMC carries no properties. It deepens the MCID count only inside an active MCID
                // sequence, and it re-pushes the current group to keep the stack balanced with
                // EMC.
                if (parentGenerator > 0)
                {
                    ++parentGenerator;
                }
                optionsHeader.Push(JoinContext);
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // Trace: BDC with MCID 5 sets the depth to 1, and a nested BMC makes it 2. The
                // first EMC returns it to 1 with the MCID still 5; the second reaches 0 and clears
                // the MCID to -1.
                if (parentGenerator > 0)
                {
                    --parentGenerator;
                }

                if (parentGenerator == 0)
                {
                    filterID = -1;
                }

                // The count check keeps an EMC with no matching BDC or BMC from popping an empty
                // stack.
                if (optionsHeader.Count > 0)
                {
                    PdfOptionalContentGroup region = optionsHeader.Pop();
                }
            }
            else if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes a new state built from the current one, so later changes apply to that
                // state until Q pops it.
                graphicsState.Push(new PdfGraphicsState(state));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                PdfGraphicsState regionTest = graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                // gs: the ExtGState name is stored on the state as RebuildMethod and is later
                // copied to each object as SearchBuilder.
                PdfCosName name = objectOperands[0] as PdfCosName;
                state.RebuildMethod = name.Value;
                PdfCosDictionary dictionary = FindExtGStateInResources((Context as AspectCollection).ShowReference, name);
                if (dictionary != null)
                {
                    // Each alpha keeps its current value when ca or CA is absent from the
                    // dictionary.
                    state.FillAlpha = dictionary.GetKeyValueAsNumber(PdfNames.ca, state.FillAlpha);
                    state.StrokeAlpha = dictionary.GetKeyValueAsNumber(PdfNames.CA, state.StrokeAlpha);
                    try
                    {
                        // The blend name loses its leading slash and is matched
                        // case-insensitively, so /Multiply is looked up as Multiply; a missing key
                        // defaults to /Normal. Any failure is swallowed, and the previous blend
                        // mode stays.
                        string value = dictionary.GetKeyValueAsString(PdfNames.BM, "/Normal");
                        state.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), value.Substring(1), true);
                    }
                    catch
                    { }
                }
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineDashPattern)
            {
                HandleSetLineDashPattern(state, doubleOperands, objectOperands);
            } //окончание поддержки графического состояния
            //начало поддержки построения пути
            else if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
            {
                // Path operands are read from index 1 of doubleOperands onward. Points stay in
                // user space here; SelectControl applies the CTM that is current at paint time.
                PdfPathItem regionState = new PdfPathItem(op == PdfContentStreamOperatorType.MoveTo ? PdfPathItemType.MoveTo : PdfPathItemType.LineTo);
                regionState.Points = new PdfPoint[1] { new PdfPoint(doubleOperands[1], doubleOperands[2]) };
                previousWrapper.Add(regionState);
            }
            else if (op == PdfContentStreamOperatorType.CCurveTo)
            {
                PdfPathItem indexValue = new PdfPathItem(PdfPathItemType.CCurveTo);
                // c stores both control points and the end point, in operand order.
                indexValue.Points = new PdfPoint[3] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]), new PdfPoint(doubleOperands[5], doubleOperands[6]), };
                previousWrapper.Add(indexValue);
            }
            else if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
            {
                // v and y carry two points each; the item type tells a consumer which control
                // point is omitted.
                PdfPathItem result = new PdfPathItem(op == PdfContentStreamOperatorType.VCurveTo ? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo);
                result.Points = new PdfPoint[2] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]) };
                previousWrapper.Add(result);
            }
            else if (op == PdfContentStreamOperatorType.Rectangle)
            {
                PdfPathItem languageCollection = new PdfPathItem(PdfPathItemType.Rectangle);
                // re is stored as two opposite corners: the operands x y w h = 10 20 30 40 give
                // (10,20) and (40,60).
                languageCollection.Points = new PdfPoint[2] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[1] + doubleOperands[3], doubleOperands[2] + doubleOperands[4]) };
                previousWrapper.Add(languageCollection);
            }
            else if (op == PdfContentStreamOperatorType.CloseSubpath)
            {
                PdfPathItem skipWindow = new PdfPathItem(PdfPathItemType.CloseSubpath);
                previousWrapper.Add(skipWindow);
            } //окончание поддержки построения пути
            //начало поддержки рисования фигур по контуру
            else if (op == PdfContentStreamOperatorType.Stroke)
            {
                // S strokes the pending path with a pen built from the current state.
                DisableAction(state);
            }
            else if (op == PdfContentStreamOperatorType.CloseStroke)
            {
                // s closes the subpath before stroking by appending a CloseSubpath item to the
                // pending path.
                PdfPathItem indexXml = new PdfPathItem(PdfPathItemType.CloseSubpath);
                previousWrapper.Add(indexXml);
                DisableAction(state);
            } //окончание поддержки рисования фигур по контуру
            //начало поддержки закраски и фигур по контуру
            else if (op == PdfContentStreamOperatorType.FillNonZero || op == PdfContentStreamOperatorType.FillNonZero2 || op == PdfContentStreamOperatorType.FillOddEven)
            {
                // f, F and f* fill the path; DetachPane picks the fill rule from the operator.
                DetachPane(state, op);
            }
            else if (op == PdfContentStreamOperatorType.FillNonZeroStroke || op == PdfContentStreamOperatorType.FillEvenOddStroke)
            {
                // B and B* fill and stroke the path without closing it first.
                CleanMenu(state, op);
            }
            else if (op == PdfContentStreamOperatorType.CloseFillNonZeroStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke)
            {
                // b and b* append a CloseSubpath item, then fill and stroke the path.
                PdfPathItem pair = new PdfPathItem(PdfPathItemType.CloseSubpath);
                previousWrapper.Add(pair);

                CleanMenu(state, op);
            } //окончание поддержки закраски и фигур по контуру
            else if (op == PdfContentStreamOperatorType.EndPath)
            {
                // n ends the path without painting it.
                BatchBuildContext(state);
            }
            else if (op == PdfContentStreamOperatorType.SetClipNonZero || op == PdfContentStreamOperatorType.SetClipEvenOdd)
            {
                // W and W* emit a clip object but leave the pending path in place, so the
                // following painting operator or n still sees it.
                ChangeToolbox(state, op);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Do looks the name up in the current resources dictionary, which inside a form is
                // the form stream itself.
                PdfCosName name = objectOperands[0] as PdfCosName;
                PdfCosStream xobjectStream = FindXObjectInResources(showContext.ShowReference, name); //ссылка на xobject

                if (xobjectStream != null)
                {
                    string subtype = xobjectStream.ExtractRegistry("/Subtype", ""); //Image or Form or Postscript
                    if (subtype == "/Image")
                    {
                        // Pixel data goes through the decoder only when the context's
                        // BatchBuildEmulator flag is set. Otherwise an empty image holds just the
                        // metadata set below.
                        PdfVisualImage content = showContext.BatchBuildEmulator ?
                                PdfImageDecoder.Decode(xobjectStream, true, false, null) :
                                new PdfVisualImage();
                        content.ImageID = name.Value;
                        // The image occupies the unit square in its own space, so mapping those
                        // four corners through the CTM gives its placement on the page.
                        PdfPoint[] deltaInProject = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                        state.CTM.TransformPoints(deltaInProject);
                        content.ImageCorners = deltaInProject;
                        content.Width = xobjectStream.AttachControl(PdfNames.Width, 0);
                        content.Height = xobjectStream.AttachControl(PdfNames.Height, 0);
                        // Resolution is computed from pixels over points: 300 pixels shown 72
                        // points wide give 300*72/72 = 300. A zero display size skips the division
                        // and leaves the DPI unset.
                        if (content.DisplayWidth != 0)
                            content.DpiX = (content.Width * 72) / content.DisplayWidth;
                        if (content.DisplayHeight != 0)
                            content.DpiY = (content.Height * 72) / content.DisplayHeight;
                        content.BitsPerComponent = xobjectStream.AttachControl(PdfNames.BitsPerComponent, 0);
                        // The color space is left unset when the dictionary has no /ColorSpace
                        // entry.
                        if (xobjectStream[PdfNames.ColorSpace] != null)
                        {
                            content.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(xobjectStream[PdfNames.ColorSpace]);
                        }

                        // The object's fields are taken from the state at this operator: the CTM,
                        // the clip, the alphas, the ExtGState name, the MCID and the group.
                        PdfVisualObject pdfObject = new PdfImageVisualObject(content, fontPosition);
                        pdfObject.CTM = new PdfMatrix(state.CTM);
                        pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
                        pdfObject.GraphicsState.ClippingPath = state.CloseFile;
                        pdfObject.GraphicsState.FillAlpha = state.FillAlpha;
                        pdfObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
                        pdfObject.GraphicsState.SearchBuilder = state.RebuildMethod;
                        pdfObject.MCID = filterID;
                        pdfObject.OptionalContentGroup = JoinContext;
                        handlerID.Add(pdfObject);
                    }
                    else if (subtype == "/Form" && !openForms.Contains(xobjectStream))
                    {
                        // /Matrix is combined into the CTM of a new state built from the current
                        // one. state refers to that new object for the rest of this branch, so the
                        // nested parser and the wrapper object both use it.
                        PdfCosArray matrix = xobjectStream[PdfNames.Matrix] as PdfCosArray;
                        PdfMatrix matrix3x3;
                        if (matrix != null)
                        {
                            matrix3x3 = new PdfMatrix(matrix.ExtractXmlFile());
                            PdfGraphicsState temp = new PdfGraphicsState(state);
                            temp.CTM.Multiply(matrix3x3);
                            state = temp;
                        }
                        // The nested parser starts with the current MCID and group, so objects
                        // inside a form drawn within marked content carry them too.
                        MenuScope private_namespace = new MenuScope(state, new PdfFormXObject(xobjectStream), filterID, JoinContext);
                        // Sharing one set across all levels is what lets the check above see every
                        // form that is open.
                        private_namespace.openForms = openForms;
                        // Both Parent and ShowReference are set back to their earlier values once
                        // the nested parse returns.
                        xobjectStream[PdfNames.Parent] = showContext.ShowReference; // parent resources dictionary
                        PdfCosDictionary temp2 = showContext.ShowReference;
                        showContext.ShowReference = xobjectStream; // this form xobject is parent for nested reources streams
                        private_namespace.Context = showContext;
                        // Added before parsing and removed in finally, so this form leaves the set
                        // even if parsing throws.
                        openForms.Add(xobjectStream);
                        try
                        {
                            private_namespace.ParseContent(xobjectStream.DecodedStream, true, true);
                        }
                        finally
                        {
                            openForms.Remove(xobjectStream);
                        }
                        xobjectStream[PdfNames.Parent] = null;
                        showContext.ShowReference = temp2;

                        // With ShowBitmap set, the form's objects are kept together under one form
                        // object. Otherwise they are appended to this parser's list as if they had
                        // been drawn here.
                        if (showContext.ShowBitmap)
                        {
                            PdfPoint[] corners = null;
                            double llx = 0, lly = 0, urx = 0, ury = 0;
                            // BBox is normalised with min and max: [100 50 0 0] gives llx 0, lly
                            // 0, urx 100 and ury 50, so the width is 100 and the height 50 in form
                            // space. Only the corners go through the CTM. Without a BBox, the
                            // corners stay null and the width and height are 0.
                            PdfCosArray bbox = xobjectStream[PdfNames.BBox] as PdfCosArray;
                            if (bbox != null)
                            {
                                var container = bbox.ExtractXmlFile();
                                llx = Math.Min(container[0], container[2]);
                                lly = Math.Min(container[1], container[3]);
                                urx = Math.Max(container[0], container[2]);
                                ury = Math.Max(container[1], container[3]);
                                corners = new PdfPoint[4] { new PdfPoint(llx, lly), new PdfPoint(urx, lly), new PdfPoint(urx, ury), new PdfPoint(llx, ury) };
                                state.CTM.TransformPoints(corners);
                            }

                            // The nested results are copied into a separate list before they are
                            // wrapped.
                            List<PdfVisualObject> list = new List<PdfVisualObject>();
                            for (int i = 0; i < private_namespace.OpenForm.Count; ++i)
                            {
                                list.Add(private_namespace.OpenForm[i]);
                            }

                            PdfFormXObjectVisualObject pdfObject = new PdfFormXObjectVisualObject(fontPosition);
                            pdfObject.FormXObjectID = name.Value;
                            pdfObject.VisualObjects = new PdfVisualObjectCollection(list);
                            pdfObject.CTM = new PdfMatrix(state.CTM);
                            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
                            pdfObject.GraphicsState.FillAlpha = state.FillAlpha;
                            pdfObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
                            pdfObject.GraphicsState.ClippingPath = state.CloseFile;
                            pdfObject.GraphicsState.SearchBuilder = state.RebuildMethod;
                            pdfObject.FormXObjectCorners = corners;
                            pdfObject.Width = urx - llx;
                            pdfObject.Height = ury - lly;

                            // /Group becomes the wrapper's transparency group, but only when it is
                            // a dictionary.
                            PdfCosDictionary group = xobjectStream[PdfNames.Group] as PdfCosDictionary;
                            if (group != null)
                            {
                                pdfObject.TransparencyGroup = PdfGroupXObject.ReduceTreeNode(group);
                            }

                            // The wrapper gets the MCID and group that are active at the Do
                            // operator.
                            pdfObject.MCID = filterID;
                            pdfObject.OptionalContentGroup = JoinContext;
                            handlerID.Add(pdfObject);
                        }
                        else
                        {
                            for (int i = 0; i < private_namespace.OpenForm.Count; ++i)
                            {
                                handlerID.Add(private_namespace.OpenForm[i]);
                            }
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // BI: the inline image dictionary is taken from the base parser's buffers. The
                // image has no resource name, so ImageID is null.
                PdfCosDictionary imageStream = categoryMap.DisposePane(workBuffer, 0, 0);
                PdfVisualImage content = new PdfVisualImage();
                content.ImageID = null;
                PdfPoint[] deltaInProject = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                state.CTM.TransformPoints(deltaInProject);
                content.ImageCorners = deltaInProject;
                // Inline images may use the abbreviated keys /W and /H. The full key is used
                // whenever it gives a nonzero value.
                content.Width = imageStream.AttachControl("/Width", 0);
                if (content.Width == 0)
                {
                    content.Width = imageStream.AttachControl("/W", 0);
                }
                content.Height = imageStream.AttachControl("/Height", 0);
                if (content.Height == 0)
                {
                    content.Height = imageStream.AttachControl("/H", 0);
                }
                if (content.DisplayWidth != 0)
                    content.DpiX = (content.Width * 72) / content.DisplayWidth;
                if (content.DisplayHeight != 0)
                    content.DpiY = (content.Height * 72) / content.DisplayHeight;

                // The inline data is handled against the current resources, with the same
                // BatchBuildEmulator flag that XObject images use. A null result leaves the
                // stream, the color space and the bit depth unset.
                PdfVisualImage imageTemp = HandleInlineImage(new PdfContentStreamContainer(showContext.ShowReference as PdfCosDictionaryContainer), imageStream, showContext.BatchBuildEmulator, null);
                if (imageTemp != null)
                {
                    content.ImageStream = imageTemp.ImageStream;
                    content.ColorSpace = imageTemp.ColorSpace;
                    content.BitsPerComponent = imageTemp.BitsPerComponent;
                }

                PdfVisualObject pdfObject = new PdfImageVisualObject(content, fontPosition);
                pdfObject.CTM = new PdfMatrix(state.CTM);
                pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
                pdfObject.GraphicsState.ClippingPath = state.CloseFile;
                pdfObject.GraphicsState.FillAlpha = state.FillAlpha;
                pdfObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
                pdfObject.GraphicsState.SearchBuilder = state.RebuildMethod;
                pdfObject.MCID = filterID;
                pdfObject.OptionalContentGroup = JoinContext;
                handlerID.Add(pdfObject);
                //end inline image
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // CS and cs look the color space name up in the current resources.
                HandleSetStrokeColorSpace(state, showContext.ShowReference, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(state, showContext.ShowReference, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // SCN sets the color components first and then, for a Pattern color space, reads
                // the pattern name operand.
                HandleSetStrokeColor(state, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    // The pattern itself is not resolved here. The stroke color space is replaced
                    // by a pattern color space with no pattern, which carries only the resource
                    // name in SaveStore; the name is also kept in StrokePatternColorID.
                    if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        PdfCosName pattern = objectOperands[0] as PdfCosName;
                        state.StrokePatternColorID = pattern.Value;
                        state.StrokeColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                        state.StrokeColorSpace.SaveStore = pattern.Value;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                // scn follows the same steps as SCN, on the fill side.
                HandleSetFillColor(state, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        PdfCosName pattern = objectOperands[0] as PdfCosName;
                        state.FillPatternColorID = pattern.Value;
                        state.FillColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                        state.FillColorSpace.SaveStore = pattern.Value;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // sh paints a shading named in the current resources; the entry may be a
                // dictionary or a stream, and both are read as PdfCosDictionaryContainer. A
                // missing operand or resource entry adds nothing.
                if (objectOperands.Count > 0)
                {
                    PdfCosName name = objectOperands[0] as PdfCosName;
                    PdfCosDictionaryContainer shadingContainer = FindShadingInResources(showContext.ShowReference, name) as PdfCosDictionaryContainer; //shading dictionary or stream
                    if (shadingContainer != null)
                    {
                        PdfShading shading = PdfShading.CreateFromCosDictionary(shadingContainer);
                        PdfShadingVisualObject pdfObject = new PdfShadingVisualObject(fontPosition);
                        pdfObject.Shading = shading;
                        pdfObject.ShadingID = name.Value;
                        pdfObject.CTM = new PdfMatrix(state.CTM);
                        pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
                        pdfObject.GraphicsState.ClippingPath = state.CloseFile;
                        pdfObject.GraphicsState.FillAlpha = state.FillAlpha;
                        pdfObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
                        pdfObject.GraphicsState.SearchBuilder = state.RebuildMethod;
                        pdfObject.MCID = filterID;
                        pdfObject.OptionalContentGroup = JoinContext;
                        handlerID.Add(pdfObject);
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                // The text positioning and parameter operators only update the state through
                // base-class handlers; no object is emitted until a show operator arrives.
                HandleBeginText(state);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(state);
            }
            else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                HandleSetCharacterSpacing(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                HandleSetWordSpacing(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                HandleSetTextHorizontalScaling(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                HandleSetTextLeading(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                HandleSetTextRise(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // Tf is forwarded to the text helper after handing it the current state, the same
                // step the show operators take.
                sessionCache.SortReference(state);
                sessionCache.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText2 || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                sessionCache.SortReference(state);
                sessionCache.HandleOperator(op, doubleOperands, objectOperands);

                // The helper leaves its results in AttachAssembly. Each result becomes a text
                // object carrying the text parameters from the state at this moment.
                for (int i = 0; i < sessionCache.AttachAssembly.Count; ++i)
                {
                    PdfTextVisualObject pdfObject = new PdfTextVisualObject(sessionCache.AttachAssembly[i], fontPosition);
                    pdfObject.RenderingMode = state.TextRenderingMode;
                    pdfObject.CTM = new PdfMatrix(state.CTM);
                    pdfObject.TextMatrix = new PdfMatrix(state.Tm);
                    pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
                    pdfObject.GraphicsState.ClippingPath = state.CloseFile;
                    pdfObject.GraphicsState.FillAlpha = state.FillAlpha;
                    pdfObject.GraphicsState.StrokeAlpha = state.StrokeAlpha;
                    pdfObject.GraphicsState.SearchBuilder = state.RebuildMethod;
                    pdfObject.CharacterSpacing = state.CharacterSpacing;
                    pdfObject.WordSpacing = state.WordSpacing;
                    pdfObject.HorizontalScaling = state.HorizontalScaling;
                    pdfObject.TextLeading = state.TextLeading;
                    pdfObject.TextRise = state.TextRise;
                    pdfObject.Form = state.FontDictionary;
                    pdfObject.FontDictionaryID = state.FontDictionaryID;
                    pdfObject.MCID = filterID;
                    pdfObject.OptionalContentGroup = JoinContext;
                    handlerID.Add(pdfObject);
                }

                // Cleared so that the next show operator does not emit these items again.
                sessionCache.AttachAssembly.Clear();
            }
        }

        /// <summary>
        /// Builds the stroke pen from the state. The color comes from the stroke color space
        /// applied to the current components, and a Pattern color space gives a PdfPatternPen.
        /// Width, cap, join, dash pattern and dash phase all come from the same state.
        /// </summary>
        private void SortPane(PdfGraphicsState handler, PdfPathVisualObject syncObjectLength)
        {
            if (handler.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                syncObjectLength.Pen = new PdfPatternPen(handler.StrokeColorSpace.CopyResource(handler.StrokeColor) as PdfPatternColor, handler.LineWidth);
            }
            else
            {
                syncObjectLength.Pen = new PdfPen(handler.StrokeColorSpace.CopyResource(handler.StrokeColor), handler.LineWidth);
            }
            syncObjectLength.Pen.LineCap = handler.LineCap;
            syncObjectLength.Pen.LineJoin = handler.LineJoin;
            syncObjectLength.Pen.DashPattern = handler.DashPattern;
            syncObjectLength.Pen.DashOffset = handler.DashPhase;
        }

        /// <summary>
        /// Returns the pending path in page space: each item is rebuilt and its points are mapped
        /// through the CTM of the given state. previousWrapper itself is not changed, which lets W
        /// keep the path for the following paint or n. Items without points, such as CloseSubpath,
        /// pass through as they are.
        /// </summary>
        private List<PdfPathItem> SelectControl(PdfGraphicsState handler)
        {
            List<PdfPathItem> profile = new List<PdfPathItem>();
            for (int i = 0; i < previousWrapper.Count; ++i)
            {
                PdfPathItem item = new PdfPathItem(previousWrapper[i]);
                if (item.Points != null)
                {
                    for (int p = 0; p < item.Points.Length; ++p)
                    {
                        item.Points[p] = handler.CTM.TransformPoint(item.Points[p]);
                    }
                }

                profile.Add(item);
            }

            return profile;
        }
        /// <summary>
        /// Builds a stroke-only path object, with a pen but no brush, then drops the pending path
        /// so the next one starts empty.
        /// </summary>
        private void DisableAction(PdfGraphicsState handler)
        {
            List<PdfPathItem> profile = SelectControl(handler);
            PdfPathVisualObject pdfObject = new PdfPathVisualObject(fontPosition);
            pdfObject.PathItems = new PdfPathItemCollection(profile);
            SortPane(handler, pdfObject);
            pdfObject.CTM = new PdfMatrix(handler.CTM);
            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pdfObject.GraphicsState.ClippingPath = handler.CloseFile;
            pdfObject.GraphicsState.FillAlpha = handler.FillAlpha;
            pdfObject.GraphicsState.StrokeAlpha = handler.StrokeAlpha;
            pdfObject.GraphicsState.SearchBuilder = handler.RebuildMethod;
            pdfObject.MCID = filterID;
            pdfObject.OptionalContentGroup = JoinContext;
            handlerID.Add(pdfObject);
            previousWrapper = new List<PdfPathItem>();
        }

        /// <summary>
        /// Builds a fill-only path object. f* selects Alternate (even-odd); f and F select Winding
        /// (nonzero).
        /// </summary>
        private void DetachPane(PdfGraphicsState handler, PdfContentStreamOperatorType syncObjectLength)
        {
            List<PdfPathItem> profile = SelectControl(handler);
            PdfPathVisualObject pdfObject = new PdfPathVisualObject(fontPosition);
            pdfObject.PathItems = new PdfPathItemCollection(profile);
            pdfObject.FillMode = syncObjectLength == PdfContentStreamOperatorType.FillOddEven ? PdfFillMode.Alternate : PdfFillMode.Winding;

            // A Pattern fill color space yields a PdfPatternBrush built from the pattern color;
            // any other color space gives a plain PdfBrush.
            if (handler.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pdfObject.Brush = new PdfPatternBrush(handler.FillColorSpace.CopyResource(handler.FillColor) as PdfPatternColor);
            }
            else
            {
                pdfObject.Brush = new PdfBrush(handler.FillColorSpace.CopyResource(handler.FillColor));
            }
            pdfObject.CTM = new PdfMatrix(handler.CTM);
            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pdfObject.GraphicsState.ClippingPath = handler.CloseFile;
            pdfObject.GraphicsState.FillAlpha = handler.FillAlpha;
            pdfObject.GraphicsState.StrokeAlpha = handler.StrokeAlpha;
            pdfObject.GraphicsState.SearchBuilder = handler.RebuildMethod;
            pdfObject.MCID = filterID;
            pdfObject.OptionalContentGroup = JoinContext;
            handlerID.Add(pdfObject);
            previousWrapper = new List<PdfPathItem>();
        }

        /// <summary>
        /// Builds a fill-and-stroke object carrying both a pen and a brush. The fill rule is
        /// Alternate only for FillEvenOddStroke and Winding otherwise; the pending path is dropped
        /// afterwards.
        /// </summary>
        private void CleanMenu(PdfGraphicsState handler, PdfContentStreamOperatorType syncObjectLength)
        {
            List<PdfPathItem> profile = SelectControl(handler);
            PdfPathVisualObject pdfObject = new PdfPathVisualObject(fontPosition);
            pdfObject.PathItems = new PdfPathItemCollection(profile);
            pdfObject.FillMode = syncObjectLength == PdfContentStreamOperatorType.FillEvenOddStroke ? PdfFillMode.Alternate : PdfFillMode.Winding;

            SortPane(handler, pdfObject);
            if (handler.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pdfObject.Brush = new PdfPatternBrush(handler.FillColorSpace.CopyResource(handler.FillColor) as PdfPatternColor);
            }
            else
            {
                pdfObject.Brush = new PdfBrush(handler.FillColorSpace.CopyResource(handler.FillColor));
            }
            pdfObject.CTM = new PdfMatrix(handler.CTM);
            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pdfObject.GraphicsState.ClippingPath = handler.CloseFile;
            pdfObject.GraphicsState.FillAlpha = handler.FillAlpha;
            pdfObject.GraphicsState.StrokeAlpha = handler.StrokeAlpha;
            pdfObject.GraphicsState.SearchBuilder = handler.RebuildMethod;
            pdfObject.MCID = filterID;
            pdfObject.OptionalContentGroup = JoinContext;
            handlerID.Add(pdfObject);
            previousWrapper = new List<PdfPathItem>();
        }

        /// <summary>
        /// Emits the clip as its own path object flagged IsClippingPath. Its ClippingPath is the
        /// clip that was active before, so clips form a chain, and the new object then becomes the
        /// active clip (CloseFile) on the current state. Because that state is on top of
        /// graphicsState, a Q that pops it returns to the clip held by the state beneath. The
        /// pending path is kept.
        /// </summary>
        private void ChangeToolbox(PdfGraphicsState handler, PdfContentStreamOperatorType syncObjectLength)
        {
            List<PdfPathItem> profile = SelectControl(handler);
            PdfPathVisualObject pdfObject = new PdfPathVisualObject(fontPosition);
            pdfObject.PathItems = new PdfPathItemCollection(profile);
            pdfObject.FillMode = syncObjectLength == PdfContentStreamOperatorType.SetClipEvenOdd ? PdfFillMode.Alternate : PdfFillMode.Winding;
            pdfObject.IsClippingPath = true;
            pdfObject.CTM = new PdfMatrix(handler.CTM);
            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pdfObject.GraphicsState.ClippingPath = handler.CloseFile;
            pdfObject.GraphicsState.FillAlpha = handler.FillAlpha;
            pdfObject.GraphicsState.StrokeAlpha = handler.StrokeAlpha;
            pdfObject.GraphicsState.SearchBuilder = handler.RebuildMethod;
            pdfObject.MCID = filterID;
            pdfObject.OptionalContentGroup = JoinContext;
            handlerID.Add(pdfObject);
            handler.CloseFile = pdfObject;
        }

        /// <summary>
        /// Handles n, and does nothing for an empty path. If the last output object is a clipping
        /// path, as after W n, the path was already emitted as the clip and is only discarded.
        /// Otherwise it becomes a path object with neither pen nor brush.
        /// </summary>
        private void BatchBuildContext(PdfGraphicsState handler)
        {
            if (previousWrapper.Count == 0)
            {
                return;
            }

            PdfPathVisualObject pdfObject = null;
            if (handlerID.Count > 0)
            {
                pdfObject = handlerID[handlerID.Count - 1] as PdfPathVisualObject;
                if (pdfObject != null)
                {
                    if (pdfObject.IsClippingPath)
                    {
                        previousWrapper = new List<PdfPathItem>();
                        return;
                    }
                }
            }

            List<PdfPathItem> profile = SelectControl(handler);
            pdfObject = new PdfPathVisualObject(fontPosition);
            pdfObject.PathItems = new PdfPathItemCollection(profile);
            pdfObject.CTM = new PdfMatrix(handler.CTM);
            pdfObject.GraphicsState = new PdfVisualObjectGraphicsState();
            pdfObject.GraphicsState.ClippingPath = handler.CloseFile;
            pdfObject.GraphicsState.FillAlpha = handler.FillAlpha;
            pdfObject.GraphicsState.StrokeAlpha = handler.StrokeAlpha;
            pdfObject.GraphicsState.SearchBuilder = handler.RebuildMethod;
            pdfObject.MCID = filterID;
            pdfObject.OptionalContentGroup = JoinContext;
            handlerID.Add(pdfObject);
            previousWrapper = new List<PdfPathItem>();
        }

        /// <summary>
        /// Holds the groups of open marked-content sequences; the top entry is the current group.
        /// </summary>
        Stack<PdfOptionalContentGroup> optionsHeader;
        /// <summary>
        /// Form XObject streams currently being parsed at this level or an enclosing one.
        /// </summary>
        HashSet<PdfCosStream> openForms;
        /// <summary>
        /// Content container passed to every visual object and used to resolve /OC property names.
        /// </summary>
        PdfContentStreamContainer fontPosition;
        /// <summary>
        /// Text helper that turns show operators into items in AttachAssembly.
        /// </summary>
        ResourceQueue sessionCache;
        /// <summary>
        /// Path segments collected since the last painting operator or n, kept in user space.
        /// </summary>
        List<PdfPathItem> previousWrapper;
        /// <summary>
        /// Output list of visual objects, exposed through OpenForm.
        /// </summary>
        List<PdfVisualObject> handlerID;

        /// <summary>
        /// MCID stamped on each new object; -1 when none is active.
        /// </summary>
        int filterID;
        /// <summary>
        /// Marked-content depth inside the sequence that set filterID; EMC clears filterID when it
        /// reaches 0.
        /// </summary>
        int parentGenerator;
    }
}
