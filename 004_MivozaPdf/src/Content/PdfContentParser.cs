/*
 * Walks a PDF content stream token by token. Numbers go into a counted double array and all other
 * operands into a list, and at each operator the virtual HandleOperator gets both before they are
 * cleared. Subclasses override HandleOperator and HandleEndParsing and use the protected helpers.
 * These find named resources by climbing Parent links and apply operator effects to a
 * PdfGraphicsState held on the graphicsState stack. The token reader in categoryMap exists only
 * while ParseContent runs, so HandleInlineImage, which reads image bytes through that reader,
 * works only when called from inside HandleOperator. Stop sets a volatile flag that the loop
 * checks before each token.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging;
using System.ComponentModel;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents an object that is used to parse operators and operands in PDF content.
    /// </summary>
    public class PdfContentParser
    {
        /// <summary>
        /// Holds one state after either constructor. SortReference replaces its whole content with
        /// a single given state, and no other member of this class pushes or pops.
        /// </summary>
        protected Stack<PdfGraphicsState> graphicsState;
        /// <summary>
        /// Token reader over the stream being parsed. ParseContent creates it at the start and sets
        /// it to null when it returns normally, so between runs it is null.
        /// </summary>
        internal PageStack categoryMap;
        /// <summary>
        /// Declared volatile so that a Stop call from another thread is seen by the parsing loop.
        /// Only Stop sets it to true, and no member of this class sets it back to false.
        /// </summary>
        private volatile bool stopRequested;
        /// <summary>
        /// Opaque value for callers and subclasses; apart from the Context property, nothing in
        /// this class reads it.
        /// </summary>
        protected object context;
        /// <summary>
        /// Stream positions around the latest operator. At each operator the previous end becomes
        /// the start, and the position just after the operator token becomes the new end. The pair
        /// therefore spans from the end of one operator to the end of the next, operands included.
        /// </summary>
        protected long operatorStartIndex;
        protected long operatorEndIndex;
        /// <summary>
        /// Objects from the non-numeric token kinds (names, strings and reader-built objects), in
        /// the order they were read.
        /// </summary>
        private List<PdfCosObject> operandObjects;
        /// <summary>
        /// Element 0 holds how many numbers were read, and elements 1..count hold the values, so "3
        /// w" leaves {1, 3}. Handlers read operand i at index i.
        /// </summary>
        private double[] numericOperands;
        /// <summary>
        /// A scratch buffer of 1,048,576 bytes that the reader fills with each token. It is reused
        /// for every token, so bytes that must outlive one token have to be copied out.
        /// </summary>
        protected byte[] workBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentParser"/> class.
        /// </summary>
        public PdfContentParser()
        {
            graphicsState = new Stack<PdfGraphicsState>();
            graphicsState.Push(new PdfGraphicsState());

            operandObjects = new List<PdfCosObject>();
            // Sixty-five slots hold the count plus 64 operands before the array must grow.
            numericOperands = new double[65];
            numericOperands[0] = 0.0;
            stopRequested = false;

            workBuffer = new byte[1048576];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentParser"/> class.
        /// </summary>
        /// <param name="initialGraphicsState"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public PdfContentParser(PdfGraphicsState initialGraphicsState)
        {
            graphicsState = new Stack<PdfGraphicsState>();
            // The stack gets a new state built from initialGraphicsState, not the caller's
            // instance itself.
            graphicsState.Push(new PdfGraphicsState(initialGraphicsState));

            operandObjects = new List<PdfCosObject>();
            numericOperands = new double[65];
            numericOperands[0] = 0.0;

            workBuffer = new byte[1048576];
        }


        /// <summary>
        /// Gets or sets a context object that is associated with the <see cref="PdfContentParser"/>.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public object Context
        {
            get { return context; }
            set { context = value; }
        }

        /// <summary>
        /// Parses PDF content stream
        /// </summary>
        /// <param name="stream">The <see cref="PdfStream"/> that contains content.</param>
        /// <param name="clearOperandsList">Indicates whether the operand list should be cleared before parsing or not.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void ParseContent(PdfStream stream, bool clearOperandsList, bool notifyEndParsing)
        {
            var cnt = 0;
            var isDone = false;
            // Both positions restart at 0 on each call, so the first operator's span starts at 0.
            operatorStartIndex = operatorEndIndex = 0;

            // With clearOperandsList false, operands left over from an earlier call become
            // operands of the first operator in this stream. For example, an earlier call may have
            // stopped between an operand and its operator.
            if (clearOperandsList)
            {
                operandObjects.Clear();
                numericOperands[0] = 0.0;
            }

            PdfCosObject obj = null;

            // A new reader is made for each call. HandleInlineImage reads through this same reader
            // while the loop is paused in HandleOperator, and the loop never sees the bytes it
            // consumes.
            categoryMap = new PageStack(stream);
            while (!isDone)
            {
                // Checked once per token. A Stop issued during HandleOperator takes effect only
                // after that operator returns and its operands are cleared.
                if (stopRequested)
                {
                    break;
                }
                MemoryHelper typeOfResult;
                // Returns the token's length in bytes and its kind; the token bytes start at
                // workBuffer[0].
                cnt = categoryMap.SearchBuilder.SplitPackage(workBuffer, out typeOfResult); 

                // A negative length signals a reader failure and aborts the parse. The final reset
                // is then skipped, so categoryMap stays assigned.
                if (cnt < 0)
                {
                    throw new PdfInvalidPageContentException("Invalid token in page content stream.");
                }
                switch (typeOfResult)
                {
                    // Either kind ends the loop normally. Operands that were read but not yet
                    // followed by an operator are not passed to HandleOperator.
                    case MemoryHelper.cancelLength:
                    case MemoryHelper.propStoreHeader:
                        isDone = true;
                        break;
                    // RemoveIcon builds the operand object from the reader itself; the buffer
                    // offsets passed are 0.
                    case MemoryHelper.messageMap:
                        obj = categoryMap.RemoveIcon(workBuffer, 0, 0);
                        operandObjects.Add(obj);
                        break;

                    case MemoryHelper.address:
                        // DisposePane also reads from the reader; HandleInlineImage uses its
                        // result as a dictionary.
                        obj = categoryMap.DisposePane(workBuffer, 0, 0);
                        operandObjects.Add(obj);
                        break;

                    // Name tokens are converted to text, prefixed with "/" and matched through
                    // PdfNames.GetMatchingName. Names are thus stored with their slash, which is
                    // the form compared against, for example, "/DeviceRGB" below.
                    case MemoryHelper.variableHeader:
                        obj = PdfNames.GetMatchingName("/" + StoreSettings.SaveStore.IncreasePath(workBuffer, 0, cnt));
                        operandObjects.Add(obj);
                        break;
                    // Both numeric kinds are converted from the token bytes by
                    // EditorTable.BatchBuildConnection.
                    case MemoryHelper.handler:
                    case MemoryHelper.syncObjectLength:
                        numericOperands[0]++;
                        // The array doubles when the new count reaches its length. With 64 numbers
                        // stored, the 65th raises the count to 65; since 65 >= 65 the array grows
                        // to 130 slots and the value lands at index 65. Array.Resize keeps the
                        // earlier values.
                        if ((int)numericOperands[0] >= numericOperands.Length)
                        {
                            Array.Resize(ref numericOperands, numericOperands.Length * 2);
                        }
                        numericOperands[(int)numericOperands[0]] = EditorTable.BatchBuildConnection(workBuffer, 0, cnt);
                        break;
                    case MemoryHelper.generatorInitialized:
                        // Copied into its own array because the next token overwrites workBuffer.
                        var stringValue = new byte[cnt];
                        Array.Copy(workBuffer, stringValue, cnt);
                        obj = new PdfCosString()
                        {
                            BinaryValue = stringValue,
                        };

                        operandObjects.Add(obj);

                        break;
                    // An operator token: its bytes map to a PdfContentStreamOperatorType, and the
                    // handler sees every operand collected since the previous operator.
                    case MemoryHelper.messageHeader:
                        operatorStartIndex = operatorEndIndex;
                        // Read after the operator token was consumed, so the end lies just past
                        // the operator.
                        operatorEndIndex = stream.Position;
                        var stream1 = PdfContentStreamOperator.ReplaceComponent(workBuffer, cnt);

                        HandleOperator(stream1, numericOperands, operandObjects);

                        // Cleared only after HandleOperator returns, and the same list and array
                        // serve every operator. Handlers must copy any operand they want to keep.
                        operandObjects.Clear();
                        numericOperands[0] = 0.0;
                        break;
                }
            }
            // HandleEndParsing runs only when requested and when the stop flag is not set.
            if (notifyEndParsing && (!stopRequested))
            {
                HandleEndParsing();
            }

            categoryMap = null;
        }

		/// <summary>
		/// Called when content stream operator has been parsed.
		/// </summary>
        /// <param name="op"></param>
        /// <param name="doubleOperands"></param>
        /// <param name="objectOperands"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
        }

		/// <summary>
		/// Called when content stream parsing has completed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void HandleEndParsing()
        {
        }

		/// <summary>
		/// Instructs parser to stop.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void Stop()
        {
            // Parsing halts at the next token check. Nothing clears the flag, so any later
            // ParseContent call on this instance reads no tokens.
            stopRequested = true;
        }

        /// <summary>
        /// Drops every saved state and leaves the passed instance itself as the only entry.
        /// </summary>
        internal void SortReference(PdfGraphicsState handler)
        {
            graphicsState.Clear();
            graphicsState.Push(handler);
        }

        /// <summary>
        /// Checks operand counts and kinds for the listed operators: doubleOperands[0] must equal
        /// the expected count, and objectOperands must have the expected size and types. An
        /// operator without a case passes because result starts true. "1 0 0 1 5 5 cm" gives six
        /// numbers and no objects, so ConcatenateMatrix passes, while "5 5 cm" fails.
        /// </summary>
        protected bool IsValidOperator(PdfContentStreamOperatorType op, double[] doubleOperands,
                                            List<PdfCosObject> objectOperands)
        {
            bool result = true;
            switch (op)
            {
                case PdfContentStreamOperatorType.ConcatenateMatrix:
                    result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.CCurveTo:
                    result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.DisplayXObject:
                    result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.LineTo:
                    result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.MoveTextPosition:
                    result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.MoveTextPositionSetLeading:
                    result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.MoveTo:
                    result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.Rectangle:
                    result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetCharacterSpacing:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetCmykFill:
                    result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetCmykStroke:
                    result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetFillColorSpace:
                    result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.SetFlatnessTolerance:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetGrayFill:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetGraphicsState:
                    result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.SetGrayStroke:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetLineCap:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetLineJoin:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetLineWidth:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetMiterLimit:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetRgbFill:
                    result = ((doubleOperands[0] == 3) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetRgbStroke:
                    result = ((doubleOperands[0] == 3) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetShading:
                    result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.SetStrokeColorSpace:
                    result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.SetTextFontAndSize:
                    // The only case that needs both kinds of operand: exactly one name and one
                    // number.
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 1) &&
                              (objectOperands[0] is PdfCosName));
                    break;
                case PdfContentStreamOperatorType.SetTextHorizontalScaling:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetTextLeading:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetTextMatrix:
                    result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetTextRendering:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetTextRise:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.SetWordSpacing:
                    result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.ShowText:
                    result = (((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                               (objectOperands[0] is PdfCosString)));
                    break;
                case PdfContentStreamOperatorType.ShowText2:
                    result = (((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                               (objectOperands[0] is PdfCosArray)));
                    break;
                case PdfContentStreamOperatorType.ShowText3:
                    result = (((doubleOperands[0] == 0) && (objectOperands.Count == 1) &&
                               (objectOperands[0] is PdfCosString)));
                    break;
                case PdfContentStreamOperatorType.ShowText4:
                    // Needs two numbers plus one string.
                    result = (((doubleOperands[0] == 2) && (objectOperands.Count == 1) &&
                               (objectOperands[0] is PdfCosString)));
                    break;
                case PdfContentStreamOperatorType.VCurveTo:
                    result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
                    break;
                case PdfContentStreamOperatorType.YCurveTo:
                    result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
                    break;
            }

            return result;
        }


        /// <summary>
        /// Looks in container's /Resources, then its /Font dictionary, then the ID. On a miss it
        /// climbs /Parent and repeats, so the nearest level holding the entry wins. The walk
        /// returns null once a level has no /Parent dictionary. An entry that is not a dictionary
        /// counts as a miss, and the search goes on upward.
        /// </summary>
        protected PdfCosDictionary FindFontInResources(PdfCosDictionary containerDictionary, PdfCosName fontID)
        {
            PdfCosDictionary fontDictionary = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var fontResource = resources[PdfNames.Font] as PdfCosDictionary;
                    if (fontResource != null)
                    {
                        fontDictionary = fontResource[fontID] as PdfCosDictionary;
                    }
                }

                if (fontDictionary != null)
                {
                    break;
                }
                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return fontDictionary;
        }

        protected PdfCosObject FindColorSpaceInResources(PdfCosDictionary containerDictionary, PdfCosName colorSpaceID)
        {
            PdfCosObject csDictionary = null;

            // The three device names need no resource entry, so the name itself is returned as the
            // color space object.
            if ((colorSpaceID.Value == "/DeviceRGB") ||
                (colorSpaceID.Value == "/DeviceCMYK") ||
                    (colorSpaceID.Value == "/DeviceGray"))
            {
                return colorSpaceID;
            }

            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var csResource = resources[PdfNames.ColorSpace] as PdfCosDictionary;
                    if (csResource != null)
                    {
                        // No type filter is applied, so the entry is returned as whatever object
                        // it is.
                        csDictionary = csResource[colorSpaceID];
                    }
                }

                if (csDictionary != null)
                {
                    break;
                }
                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return csDictionary;
        }

        /// <summary>
        /// Same upward walk over /XObject, but only a stream counts as a hit; an entry of any other
        /// type is treated as absent.
        /// </summary>
        protected PdfCosStream FindXObjectInResources(PdfCosDictionary containerDictionary, PdfCosName xObjectID)
        {
            PdfCosStream xObject = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var xobjectResource = resources[PdfNames.XObject] as PdfCosDictionary;
                    if (xobjectResource != null)
                    {
                        xObject = xobjectResource[xObjectID] as PdfCosStream;
                    }
                }

                if (xObject != null)
                {
                    break;
                }

                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return xObject;
        }

        /// <summary>
        /// Same upward walk as FindFontInResources, over the /Shading category.
        /// </summary>
        protected PdfCosDictionary FindShadingInResources(PdfCosDictionary containerDictionary, PdfCosName shadingID)
        {
            PdfCosDictionary shadingObject = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var shadingResource = resources[PdfNames.Shading] as PdfCosDictionary;
                    if (shadingResource != null)
                    {
                        shadingObject = shadingResource[shadingID] as PdfCosDictionary;
                    }
                }

                if (shadingObject != null)
                {
                    break;
                }

                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return shadingObject;
        }

        /// <summary>
        /// Same upward walk, over the /Pattern category.
        /// </summary>
        protected PdfCosDictionary FindPatternInResources(PdfCosDictionary containerDictionary, PdfCosName patternID)
        {
            PdfCosDictionary patternObject = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var patternResource = resources[PdfNames.Pattern] as PdfCosDictionary;
                    if (patternResource != null)
                    {
                        patternObject = patternResource[patternID] as PdfCosDictionary;
                    }
                }

                if (patternObject != null)
                {
                    break;
                }

                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return patternObject;
        }

        /// <summary>
        /// Same upward walk, over the /ExtGState category.
        /// </summary>
        protected PdfCosDictionary FindExtGStateInResources(PdfCosDictionary containerDictionary, PdfCosName gsID)
        {
            PdfCosDictionary gsDictionary = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var gsResource = resources[PdfNames.ExtGState] as PdfCosDictionary;
                    if (gsResource != null)
                    {
                        gsDictionary = gsResource[gsID] as PdfCosDictionary;
                    }
                }

                if (gsDictionary != null)
                {
                    break;
                }

                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return gsDictionary;
        }

        /// <summary>
        /// Same upward walk, over the /Properties category.
        /// </summary>
        protected PdfCosDictionary FindPropertyInResources(PdfCosDictionary containerDictionary, PdfCosName propertyID)
        {
            PdfCosDictionary propertyDictionary = null;
            while (containerDictionary != null)
            {
                var resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    var propertyResource = resources[PdfNames.Properties] as PdfCosDictionary;
                    if (propertyResource != null)
                    {
                        propertyDictionary = propertyResource[propertyID] as PdfCosDictionary;
                    }
                }

                if (propertyDictionary != null)
                {
                    break;
                }
                containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return propertyDictionary;
        }


        #region General operators

        protected void HandleConcatenateMatrix(PdfGraphicsState gs, double[] doubleOperands)
        {
            // Operands 1..6 fill the matrix in the order they appear in the content. The CTM
            // object is modified in place, so any holder of gs.CTM sees the result.
            var m = new PdfMatrix(doubleOperands[1], doubleOperands[2],
                                  doubleOperands[3], doubleOperands[4],
                                  doubleOperands[5], doubleOperands[6]);
            gs.CTM.Multiply(m);
        }

        protected void HandleSetStrokeColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
        {
            // Set first to the name as written. It stays the resource name when the lookup fails,
            // when creation gives null, or when the type branch below leaves it alone.
            gs.StrokeColorSpaceID = colorSpaceID.Value;

            var cs = FindColorSpaceInResources(container, colorSpaceID);
            if (cs != null)
            {
                gs.StrokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(cs);

                if (gs.StrokeColorSpace != null)
                {
                    // SaveStore keeps the name used in the content stream even when the ID below
                    // is normalized.
                    gs.StrokeColorSpace.SaveStore = colorSpaceID.Value;

                    // Device spaces get a normalized ID and an initial color of zeros, with K = 1
                    // for CMYK. "/CS0 CS" resolving to an RGB space sets the ID to "/DeviceRGB"
                    // and the color to {0, 0, 0}. The CalGray, CalRgb, Lab, Separation and DeviceN
                    // cases leave the previous color in place.
                    switch (gs.StrokeColorSpace.Type)
                    {
                        case PdfColorSpaceType.Rgb:
                            gs.StrokeColorSpaceID = "/DeviceRGB";
                            gs.StrokeColor = new double[] { 0.0, 0.0, 0.0 };
                            break;
                        case PdfColorSpaceType.Cmyk:
                            gs.StrokeColorSpaceID = "/DeviceCMYK";
                            gs.StrokeColor = new double[] { 0.0, 0.0, 0.0, 1.0 };
                            break;
                        case PdfColorSpaceType.CalGray:
                            break;
                        case PdfColorSpaceType.CalRgb:
                            break;
                        case PdfColorSpaceType.Gray:
                            gs.StrokeColorSpaceID = "/DeviceGray";
                            gs.StrokeColor = new double[] { 0.0 };
                            break;
                        // Indexed spaces get Init called; the color is left as it was.
                        case PdfColorSpaceType.Indexed:
                            ((PdfIndexedColorSpace)gs.StrokeColorSpace).Init();
                            break;
                        // ICC spaces keep the resource name as their ID but get a zeroed color
                        // sized by their alternate space; other alternate types leave the color
                        // unchanged.
                        case PdfColorSpaceType.IccBased:
                            var cosIccBased = (PdfIccColorSpace)gs.StrokeColorSpace;
                            if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
                            {
                                gs.StrokeColor = new double[] { 0.0, 0.0, 0.0 };
                            }
                            else if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
                            {
                                gs.StrokeColor = new double[] { 0.0, 0.0, 0.0, 1.0 };
                            }
                            else if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
                            {
                                gs.StrokeColor = new double[] { 0.0 };
                            }
                            break;
                        case PdfColorSpaceType.Lab:
                            break;
                        // Marks pattern mode on the stroke side; the color array is not touched.
                        case PdfColorSpaceType.Pattern:
                            gs.StrokePatternColorID = "/Pattern";
                            break;
                        case PdfColorSpaceType.Separation:
                            break;
                        case PdfColorSpaceType.DeviceN:
                            break;
                    }
                }
            }
            else if (colorSpaceID.Value == "/Pattern")  //colored tiling pattern has this
            {
                // When "/Pattern" is not found in the resources, a pattern color space with a null
                // pattern is installed instead.
                gs.StrokePatternColorID = "/Pattern";
                gs.StrokeColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                gs.StrokeColorSpace.SaveStore = colorSpaceID.Value;
            }
        }

        /// <summary>
        /// Follows HandleSetStrokeColorSpace step by step, writing the fill fields instead of the
        /// stroke ones.
        /// </summary>
        protected void HandleSetFillColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
        {
            gs.FillColorSpaceID = colorSpaceID.Value;

            var cs = FindColorSpaceInResources(container, colorSpaceID);
            if (cs != null)
            {
                gs.FillColorSpace = PdfColorSpace.CreateFromCosColorSpace(cs);

                if (gs.FillColorSpace != null)
                {
                    gs.FillColorSpace.SaveStore = colorSpaceID.Value;

                    switch (gs.FillColorSpace.Type)
                    {
                        case PdfColorSpaceType.Rgb:
                            gs.FillColorSpaceID = "/DeviceRGB";
                            gs.FillColor = new double[] { 0.0, 0.0, 0.0 };
                            break;
                        case PdfColorSpaceType.Cmyk:
                            gs.FillColorSpaceID = "/DeviceCMYK";
                            gs.FillColor = new double[] { 0.0, 0.0, 0.0, 1.0 };
                            break;
                        case PdfColorSpaceType.CalGray:
                            break;
                        case PdfColorSpaceType.CalRgb:
                            break;
                        case PdfColorSpaceType.Gray:
                            gs.FillColorSpaceID = "/DeviceGray";
                            gs.FillColor = new double[] { 0.0 };
                            break;
                        case PdfColorSpaceType.Indexed:
                            ((PdfIndexedColorSpace)gs.FillColorSpace).Init();
                            break;
                        case PdfColorSpaceType.IccBased:
                            var cosIccBased = (PdfIccColorSpace)gs.FillColorSpace;
                            if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
                            {
                                gs.FillColor = new double[] { 0.0, 0.0, 0.0 };
                            }
                            else if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
                            {
                                gs.FillColor = new double[] { 0.0, 0.0, 0.0, 1.0 };
                            }
                            else if (cosIccBased.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
                            {
                                gs.FillColor = new double[] { 0.0 };
                            }
                            break;
                        case PdfColorSpaceType.Lab:
                            break;
                        case PdfColorSpaceType.Pattern:
                            gs.FillPatternColorID = "/Pattern";
                            break;
                        case PdfColorSpaceType.Separation:
                            break;
                        case PdfColorSpaceType.DeviceN:
                            break;
                    }
                }
            }
            else if (colorSpaceID.Value == "/Pattern")  //colored tiling pattern has this
            {
                gs.FillPatternColorID = "/Pattern";
                gs.FillColorSpace = new PdfPatternColorSpace((PdfPattern)null);
                gs.FillColorSpace.SaveStore = colorSpaceID.Value;
            }
        }

        protected void HandleSetStrokeColor(PdfGraphicsState gs, double[] operands)
        {
            // Clearing the pattern ID leaves pattern mode; the color space is not changed. The
            // color takes one component per number: operands {3, 0.2, 0.4, 0.6} give {0.2, 0.4,
            // 0.6}.
            gs.StrokePatternColorID = "";
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetFillColor(PdfGraphicsState gs, double[] operands)
        {
            gs.FillPatternColorID = "";
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetRgbStroke(PdfGraphicsState gs, double[] operands)
        {
            // Unlike HandleSetStrokeColor, this also replaces the space. The component count still
            // comes from operands[0], which IsValidOperator requires to be 3 here, 4 for CMYK and
            // 1 for gray.
            gs.StrokeColorSpaceID = "/DeviceRGB";
            gs.StrokeColorSpace = new PdfRgbColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetRgbFill(PdfGraphicsState gs, double[] operands)
        {
            gs.FillColorSpaceID = "/DeviceRGB";
            gs.FillColorSpace = new PdfRgbColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetCmykStroke(PdfGraphicsState gs, double[] operands)
        {
            gs.StrokeColorSpaceID = "/DeviceCMYK";
            gs.StrokeColorSpace = new PdfCmykColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetCmykFill(PdfGraphicsState gs, double[] operands)
        {
            gs.FillColorSpaceID = "/DeviceCMYK";
            gs.FillColorSpace = new PdfCmykColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetGrayStroke(PdfGraphicsState gs, double[] operands)
        {
            gs.StrokeColorSpaceID = "/DeviceGray";
            gs.StrokeColorSpace = new PdfGrayColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetGrayFill(PdfGraphicsState gs, double[] operands)
        {
            gs.FillColorSpaceID = "/DeviceGray";
            gs.FillColorSpace = new PdfGrayColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetLineWidth(PdfGraphicsState gs, double[] operands)
        {
            // Single-number setters read operands[1], the first number after the count.
            gs.LineWidth = operands[1];
        }

        protected void HandleSetLineCap(PdfGraphicsState gs, double[] operands)
        {
            // The int cast truncates toward zero before the enum conversion, so 1.7 becomes 1;
            // there is no range check.
            gs.LineCap = (PdfLineCap)(int)(operands[1]);
        }

        protected void HandleSetLineJoin(PdfGraphicsState gs, double[] operands)
        {
            gs.LineJoin = (PdfLineJoin)(int)(operands[1]);
        }

        protected void HandleSetLineDashPattern(PdfGraphicsState gs, double[] operands,
                                                    List<PdfCosObject> objectOperands)
        {
            // The phase is stored only when a number came with the operator, and the pattern only
            // when an object did; a missing part leaves that field unchanged. "[3 2] 0 d" gives
            // the pattern {3, 2} and phase 0.
            if (operands[0] > 0)
            {
                gs.DashPhase = operands[1];
            }

            if (objectOperands.Count > 0)
            {
                var dpArray = objectOperands[0] as PdfCosArray;
                var dashPattern = new double[dpArray.Length];
                for (var i = 0; i < dashPattern.Length; i++)
                {
                    dashPattern[i] = dpArray.GetElementAsNumber(i);
                }

                gs.DashPattern = dashPattern;
            }
        }

        #endregion

        #region Text operations

        protected void HandleBeginText(PdfGraphicsState gs)
        {
            // Each text block starts from matrices made by the PdfMatrix default constructor.
            gs.Tm = new PdfMatrix();
            gs.Tlm = new PdfMatrix();
        }

        protected void HandleSetTextMatrix(PdfGraphicsState gs, double[] operands)
        {
            gs.Tm = new PdfMatrix(operands[1], operands[2], operands[3], operands[4],
                                  operands[5], operands[6]);

            // Tlm gets a separate PdfMatrix built from the new Tm, so the two fields are not the
            // same object.
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleMoveTextPosition(PdfGraphicsState gs, double[] operands)
        {
            // Tm is translated in place, then Tlm is rebuilt from the result.
            gs.Tm.Translate(operands[1], operands[2]);
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleMoveTextPositionSetLeading(PdfGraphicsState gs, double[] operands)
        {
            HandleMoveTextPosition(gs, operands);
            // Runs after the move with the same operands and stores the negated y offset, so "0
            // -14 TD" sets the leading to 14.
            gs.TextLeading = -operands[2];
        }

        protected void HandleMoveStartNextTextLine(PdfGraphicsState gs)
        {
            // Moves down by the current leading: with leading 14 this is Translate(0, -14).
            gs.Tm.Translate(0.0, -gs.TextLeading);
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleSetCharacterSpacing(PdfGraphicsState gs, double[] operands)
        {
            gs.CharacterSpacing = operands[1];
        }

        protected void HandleSetWordSpacing(PdfGraphicsState gs, double[] operands)
        {
            gs.WordSpacing = operands[1];
        }

        protected void HandleSetTextHorizontalScaling(PdfGraphicsState gs, double[] operands)
        {
            // Stored as a fraction, so "150 Tz" gives 1.5.
            gs.HorizontalScaling = operands[1] / 100.0;
        }

        protected void HandleSetTextLeading(PdfGraphicsState gs, double[] operands)
        {
            gs.TextLeading = operands[1];
        }

        protected void HandleSetTextRendering(PdfGraphicsState gs, double[] operands)
        {
            // Truncated the same way as the line cap, with no range check.
            gs.TextRenderingMode = (PdfTextRenderingMode)(int)operands[1];
        }

        protected void HandleSetTextRise(PdfGraphicsState gs, double[] operands)
        {
            gs.TextRise = operands[1];
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Reads an inline image from the stream ParseContent is reading, so it needs categoryMap
        /// and is usable only during a parse. It leaves the reader right after the closing "EI"
        /// pair so the main loop resumes with the next token. It returns an image only when
        /// decodeImageData is true; otherwise the data is only skipped and null is returned.
        /// </summary>
        protected PdfVisualImage HandleInlineImage(PdfContentStreamContainer container, PdfCosDictionary imageDictionary, bool decodeImageData, PdfImageDecoderContext imageDecoderContext = null)
        {
            if (imageDictionary == null)
            {
                // With no dictionary supplied, one is read from the current reader position
                // through DisposePane.
                imageDictionary = categoryMap.DisposePane(workBuffer, 0, 0);
            }

            var next = categoryMap.BatchBuildConnection.Peek();
            // Consumes one whitespace byte after the dictionary and a following LF if present, so
            // both "\r\n" and a single separator are skipped before the data.
            if (next == '\r' || next == '\n' || next == ' ')
            {
                var eol = categoryMap.BatchBuildConnection.ReadByte();

                if (categoryMap.BatchBuildConnection.Peek() == '\n')
                {
                    next = categoryMap.BatchBuildConnection.ReadByte();
                }
            }

            // The abbreviated keys in ds are expanded below. Each short key is removed after its
            // value is copied, so only the full name remains.
            var ds = imageDictionary.RebuildAssistant();

            if (ds[PdfNames.CS] != null)
            {
                ds[PdfNames.ColorSpace] = ds[PdfNames.CS];
                ds[PdfNames.CS] = null;
            }

            // A named color space is replaced with the resource found through container; a name
            // that cannot be resolved stays a name.
            var csNames = ds[PdfNames.ColorSpace] as PdfCosName;
            if (csNames != null)
            {
                var cs = container.GetColorSpaceResource(csNames);
                if (cs != null)
                {
                    ds[PdfNames.ColorSpace] = cs;
                }
            }

            if (ds[PdfNames.W] != null)
            {
                ds[PdfNames.Width] = ds[PdfNames.W];
                ds[PdfNames.W] = null;
            }

            if (ds[PdfNames.H] != null)
            {
                ds[PdfNames.Height] = ds[PdfNames.H];
                ds[PdfNames.H] = null;
            }

            if (ds["/BPC"] != null)
            {
                ds[PdfNames.BitsPerComponent] = ds["/BPC"];
                ds["/BPC"] = null;
            }

            if (ds[PdfNames.D] != null)
            {
                ds[PdfNames.Decode] = ds[PdfNames.D];
                ds[PdfNames.D] = null;
            }

            if (ds["/IM"] != null)
            {
                ds[PdfNames.ImageMask] = ds["/IM"];
                ds["/IM"] = null;
            }

            if (ds[PdfNames.DP] != null)
            {
                ds[PdfNames.DecodeParms] = ds[PdfNames.DP];
                ds[PdfNames.DP] = null;
            }

            if (ds[PdfNames.F] != null)
            {
                ds[PdfNames.Filter] = ds[PdfNames.F];
                ds[PdfNames.F] = null;
            }

            var previous = 0;
            PdfVisualImage image = null;

            if (decodeImageData)
            {
                // The decoder reads straight from the content stream, starting at the current
                // position.
                ds.InternalStream = categoryMap.BatchBuildConnection;
                ds.SplitComponent = true;
                var imageDataStart = categoryMap.BatchBuildConnection.Position;
                image = PdfImageDecoder.Decode(ds, true, false, imageDecoderContext);
                var imageDataEnd = categoryMap.BatchBuildConnection.Position;

                // only manually update position for images that are retrieved from inline image dictionary and have no filters
                if (imageDataStart == imageDataEnd)
                {
                    // When decoding did not move the reader, it is advanced by the decoded
                    // stream's length so the search for the end marker begins after the data.
                    var stream12 = categoryMap.BatchBuildConnection;
                    stream12.Position = stream12.Position + image.ImageStream.Length;
                }

                // A peeked 'I' means the E was already consumed, so next is set to 'E' and
                // previous to 32, as if the loop had just read the E. A peeked 'E' is consumed
                // here and next stays 'E'.
                next = categoryMap.BatchBuildConnection.Peek();
                if (next == 'I')
                {
                    next = 'E';
                    previous = 32;
                }
                else if (next == 'E')
                {
                    previous = 32;
                    var eol = categoryMap.BatchBuildConnection.ReadByte();
                }
            }
            else if (ds[PdfNames.Filter] == null)
            {
                // With decoding off and no filters, the data size is computed and skipped, and
                // missing entries count as 0. At bpc 1 a row packs into (w + 7) / 8 bytes, so w =
                // 10 gives 2. At bpc 8 a row is w * ncomp bytes, so w = 10 in a 3-component space
                // gives 30.
                var w = ds.AttachControl(PdfNames.Width, 0);
                var h = ds.AttachControl(PdfNames.Height, 0);
                var bpc = ds.AttachControl(PdfNames.BitsPerComponent, 0);
              
                var ncomp = 1;
                // Without a ColorSpace entry, one component is assumed.
                if (ds[PdfNames.ColorSpace] != null)
                {
                    var colorSpace = PdfColorSpace.CreateFromCosColorSpace(ds[PdfNames.ColorSpace]);
                    ncomp = colorSpace.ColorComponentCount;
                }

                var stride = 0;
                switch (bpc)
                {
                    case 1:
                        stride = (w + 7) / 8;
                        break;
                    case 8:
                        stride = w * ncomp;
                        break;
                }

                // Skips h rows: h = 5 with stride 2 moves the reader 10 bytes forward.
                categoryMap.BatchBuildConnection.Position += (h * stride);
                // A space in next makes the scan below begin by reading the byte after the skipped
                // data.
                next = ' ';
            }

            while (next != -1)
            {
                if (next == 'E')
                {
                    next = categoryMap.BatchBuildConnection.ReadByte();
                    if (next == 'I')
                    {
                        if (OutlineResolver.ReduceTreeNode(categoryMap.BatchBuildConnection.Peek()))
                        {
                            if (OutlineResolver.ReduceTreeNode(previous) || previous == 62 || previous == 126)
                            {
                                break;
                            }
                        }
                    }
                }

                // previous always holds the byte read before next, which is what the test before
                // an 'E' examines.
                previous = next;
                next = categoryMap.BatchBuildConnection.ReadByte();
            }

            // Null unless decodeImageData was true.
            return image;
        }


        #endregion
    }
}
