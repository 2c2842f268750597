/*
 * Rewrites a PDF content stream while it is parsed, so that text, images and forms inside
 * redaction areas are removed from the output. Operators that are not redacted are copied byte for
 * byte from the source stream into outputStream. Text operators are written out again as TJ
 * arrays, with negative spacing numbers in place of redacted glyphs, so the kept glyphs stay where
 * they were. Image XObjects are decoded, the covered pixels are passed to the decoded image, and
 * the image is re-encoded. Form XObjects are parsed by a child NodeLayout and their streams
 * replaced. Redaction areas live in three parallel lists on the PackageSite context, indexed
 * together.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Redaction;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Represents PDF content stream parser for content redaction.
    /// Internally used by framework.
    /// </summary>
    internal class NodeLayout : ResourceQueue
    {


        /// <summary>
        /// Holds the operator most recently handled; it is set at the end of every HandleOperator
        /// call.
        /// </summary>
        private PdfContentStreamOperatorType lastOperator;
        /// <summary>
        /// Scratch buffer for copying operator bytes from the source stream to outputStream in
        /// chunks of at most 16384 bytes.
        /// </summary>
        private byte[] copyBuffer;
        /// <summary>
        /// Receives the rewritten content; CleanSolution returns it, and RedactForm gives each
        /// child parser a fresh one before parsing a form.
        /// </summary>
        private PdfBlockStream outputStream;


        /// <summary>
        /// Uses ResourceQueue's parameterless constructor; both constructors allocate a fresh
        /// output stream and copy buffer.
        /// </summary>
        internal NodeLayout()
        {
            outputStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Starts from a given graphics state; RedactForm uses this so a form's content is tested
        /// with the CTM in effect where the form is drawn.
        /// </summary>
        internal NodeLayout(PdfGraphicsState initialState) : base(initialState)
        {
            outputStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }


        /// <summary>
        /// Callers read the rewritten stream through this after parsing, setting Position to 0
        /// first, as RedactForm does.
        /// </summary>
        internal PdfBlockStream CleanSolution
        {
            get { return outputStream; }
            set { outputStream = value; }
        }


        /// <summary>
        /// Dispatches one parsed operator. operatorStartIndex and operatorEndIndex bound the
        /// operator's bytes in the source stream, so length is the number of bytes to copy when the
        /// operator passes through unchanged.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
			long length = this.operatorEndIndex - this.operatorStartIndex;

            switch (op)
            {
                #region PdfContentStreamOperator.ShowText

                // Single-string text operators go only to the base class and no bytes are copied
                // here; OpenSelection, the override for one text string, writes either a redacted
                // TJ array or the original bytes.
                case PdfContentStreamOperatorType.ShowText:
                case PdfContentStreamOperatorType.ShowText3:
                case PdfContentStreamOperatorType.ShowText4:
                        base.HandleOperator(op, doubleOperands, objectOperands);
                    break;

                #endregion PdfContentStreamOperator.ShowText

                #region PdfContentStreamOperator.ShowText2

                // The array form of text showing is rebuilt by RedactTextArray, which writes its
                // own TJ, so the original operator bytes are not copied.
                case PdfContentStreamOperatorType.ShowText2:
                        RedactTextArray(graphicsState.Peek(), context as TreeNodeHelper, objectOperands[0] as PdfCosArray);
                    break;

                #endregion PdfContentStreamOperator.ShowText2

                #region PdfContentStreamOperator.DisplayXObject

                case PdfContentStreamOperatorType.DisplayXObject:
                        // The same context object is used as TreeNodeHelper, for the resources
                        // that name XObjects, and as PackageSite, for the redaction areas.
                        var resources = (context as TreeNodeHelper).ShowReference;
                        var name = objectOperands[0] as PdfCosName;
                        PdfCosStream cosStream = this.FindXObjectInResources(resources, name);
                        // When the name is not found, or the XObject is neither an image nor a
                        // form, nothing is written for this operator.
                        if (cosStream != null)
                        {
                            string subType = cosStream.ExtractRegistry("/Subtype", "");
                            if (subType == "/Image")
                            {
                                // RedactImage replaces the image stream's data and filter on the
                                // stream object itself, so the Do operator is written back
                                // unchanged and draws the redacted pixels.
                                this.RedactImage(graphicsState.Peek(), context as PackageSite, cosStream);
                                StreamSite.CheckActivator(outputStream, name.Value + " Do\n");
                            }
                            else if (subType == "/Form")
                            {
                                // RedactForm replaces the form stream's content with its rewritten
                                // version, so the same Do is written back.
                                this.RedactForm(graphicsState.Peek(), context as PackageSite, cosStream);
                                StreamSite.CheckActivator(outputStream, name.Value + " Do\n");
                            }
                        }
                    break;

                #endregion PdfContentStreamOperator.DisplayXObject

                #region default

                default:
                        // The base class handles the operator first; then the source stream is
                        // moved back to the operator's start and its bytes are copied through in
                        // chunks. Example: 40000 bytes are copied as 16384, 16384, then 7232.
                        base.HandleOperator(op, doubleOperands, objectOperands);
                        this.categoryMap.BatchBuildConnection.Position = this.operatorStartIndex;
                        while (length > 0)
                        {
                            int count = (int)Math.Min(length, copyBuffer.Length);
                            // Read may return fewer bytes than requested, so only what was read is
                            // written and subtracted from length.
                            count = this.categoryMap.BatchBuildConnection.Read(copyBuffer, 0, count);
                            outputStream.Write(copyBuffer, 0, count);
                            length -= count;
                        }
                    break;

                #endregion default
            }

            lastOperator = op;
        }

        /// <summary>
        /// Handles one text string. If RedactTextString returns an array, that array is written
        /// followed by TJ, which turns the single-string operator into TJ; if it returns null, the
        /// operator's original bytes are copied unchanged. The adjustment passed is zero because no
        /// array number comes before the string.
        /// </summary>
        protected internal override void OpenSelection(PdfGraphicsState state, TreeNodeHelper redactionContext, PdfCosString text, PdfContentStreamOperatorType operatorType)
        {
            var processedArray = RedactTextString(state, redactionContext, text, 0);
            if (processedArray != null)
            {
                // MenuContext is built over outputStream, and Save writes the array through it
                // before the TJ keyword is appended.
                var builder = new MenuContext(0, outputStream, new BookmarkScope(), false);
                processedArray.Save(builder, 0);
                StreamSite.CheckActivator(outputStream, "TJ\n");
            }
            else
            {
                // Nothing was redacted, so the original operator bytes are copied in chunks, as in
                // the default case of HandleOperator.
                this.categoryMap.BatchBuildConnection.Position = this.operatorStartIndex;
                var length = this.operatorEndIndex - this.operatorStartIndex;
                while (length > 0)
                {
                    int count = (int)Math.Min(length, copyBuffer.Length);
                    count = this.categoryMap.BatchBuildConnection.Read(copyBuffer, 0, count);
                    outputStream.Write(copyBuffer, 0, count);
                    length -= count;
                }
            }
        }


        #region private methods

        /// <summary>
        /// Rebuilds a TJ array element by element. Each string is replaced by the elements
        /// RedactTextString returns, or kept when it returns null, and every other element is kept
        /// as it is. The last number seen is the adjustment passed for the strings after it; a
        /// string does not reset it. The result is always written with a leading newline and a
        /// closing TJ, even when nothing was redacted.
        /// </summary>
        private void RedactTextArray(PdfGraphicsState state, TreeNodeHelper redactionContext, PdfCosArray textArray)
        {
            StreamSite.CheckActivator(outputStream, "\n");
            var processedArray = new PdfCosArray();
            double adjustment = 0;
            int i;
            for (i = 0; i < textArray.Length; i++)
            {
                PdfCosString str = textArray[i] as PdfCosString;
                if (str != null)
                {
                    // Returned elements are spliced in, so one string may become several strings
                    // and numbers. Example: [(abc) -50 (def)] with e redacted becomes [(abc) -50
                    // (d) n (f)], where n is the negative scaled width of e.
                    var array2 = RedactTextString(state, redactionContext, str, adjustment);
                    if (array2 != null)
                    {
                        for (int j = 0; j < array2.Length; j++)
                        {
                            processedArray.Add(array2[j]);
                        }
                    }
                    else
                    {
                        processedArray.Add(str);
                    }
                }
                else
                {
                    processedArray.Add(textArray[i]);
                    PdfCosNumber number = textArray[i] as PdfCosNumber;
                    if (number != null)
                    {
                        adjustment = number.Value;
                    }
                }
            }

            var builder = new MenuContext(0, outputStream, new BookmarkScope(), false);
            processedArray.Save(builder, 0);

            StreamSite.CheckActivator(outputStream, "TJ\n");
        }

        /// <summary>
        /// Returns the TJ elements that replace one string, or null when nothing changes. It
        /// returns null when there is no font dictionary, when the context holds no decoder or no
        /// metrics for the font, or when no glyph falls in a text area. Otherwise the bytes are
        /// decoded to glyphs, the glyphs are positioned using the metrics and tested against each
        /// area, and the kept glyphs are re-encoded around spacing numbers.
        /// </summary>
        private PdfCosArray RedactTextString(PdfGraphicsState state, TreeNodeHelper redactionContext, PdfCosString text, double adjustment)
        {
            PdfCosArray array = null;
            byte[] bytes = text.BinaryValue;

            var package = redactionContext as PackageSite;
            if (state.FontDictionary != null)
            {
                if (redactionContext.SelectMenuItem.ContainsKey(state.FontDictionary))
                {
                    // SelectMenuItem is keyed by font dictionary; its entry splits the string
                    // bytes into glyphs, and each glyph carries the corners, width, SearchBuilder
                    // and SplitMenu values used below.
                    List<PdfTextGlyph> allGlyphs = redactionContext.SelectMenuItem[state.FontDictionary].ReduceTreeNode(bytes);
                    for (int i = 0; i < allGlyphs.Count; i++)
                    {
                        allGlyphs[i].GlyphCorners[0].X = adjustment;
                    }

                    // Tm combined with the CTM gives the text-to-device scale. Its Y unit scale
                    // turns the font size into the size used with glyph widths. Example: FontSize
                    // 10 under a scale of 2 gives TransformedFontSize 20.
                    PdfMatrix temp = new PdfMatrix(state.CTM);
                    temp.Multiply(state.Tm);

                    PdfPoint point = temp.GetUnitScales();

                    PdfTextFragment fragment = new PdfTextFragment();
                    fragment.FontSize = state.FontSize;
                    fragment.TransformedFontSize = state.FontSize * point.Y;
                    fragment.Glyphs = new PdfTextGlyphCollection(allGlyphs);

                    if (redactionContext.CopyResource.ContainsKey(state.FontDictionary))
                    {
                        PdfFontMetrics fontMetrics = redactionContext.CopyResource[state.FontDictionary];
                        // ChangeDockingPane is given the fragment, the state and the font's
                        // metrics before any glyph is tested; the tests below read corners and
                        // widths from allGlyphs.
                        this.ChangeDockingPane(fragment, state, fontMetrics, null);

                        // Walks fragment.Glyphs backwards and calls CheckActivator for each glyph
                        // whose SearchBuilder is 0 and whose text is a single space. Walking
                        // backwards keeps lower indices valid if entries are taken out.
                        for (int j = fragment.Glyphs.Count - 1; j >= 0; j--)
                        {
                            if (fragment.Glyphs[j].SearchBuilder == 0)
                            {
                                if (fragment.Glyphs[j].Text == " ")
                                { fragment.Glyphs.CheckActivator(j); }
                            }
                        }

                        // list holds redacted runs as flat (start, count) pairs of glyph indices.
                        // Example: if glyphs 2, 3, 4 and 7 are redacted, list is [2, 3, 7, 1].
                        List<int> list = new List<int>();
                        for (int i = 0; i < allGlyphs.Count; i++)
                        {
                            for (int j = 0; j < package.SplitPackage.Count; j++)
                            {
                                // Only areas flagged for text are tested. The first area that
                                // covers a glyph ends the inner loop through break, so a glyph is
                                // counted once even when several areas cover it.
                                if ((package.SplitProject[j] & PdfContentRedactType.Text) != 0)
                                {
                                    bool isRedacted;
                                    // IncreasePath[j] chooses the test. When it is true, the glyph
                                    // is redacted only if FunctionEditor.SearchBuilder accepts its
                                    // corners; when it is false,
                                    // FunctionEditor.BatchBuildConnection decides.
                                    if (!package.IncreasePath[j] || !FunctionEditor.SearchBuilder(package.SplitPackage[j], allGlyphs[i].GlyphCorners))
			                        {
				                        if (!package.IncreasePath[j])
				                        {
					                        isRedacted = FunctionEditor.BatchBuildConnection(package.SplitPackage[j], allGlyphs[i].GlyphCorners);
			                        }
			                        else
			                        {
				                        isRedacted = false;
			                        }
		                        }
		                        else
		                        {
			                        isRedacted = true;
		                        }

                                    if (isRedacted)
                                    {
                                        if (list.Count == 0)
                                        {
                                            list.Add(i);
                                            list.Add(1);
                                            break;
                                        }
                                        else
                                        {
                                            int length = list.Count;
                                            // A glyph right after the last run extends that run;
                                            // any other glyph starts a new run. Example: the last
                                            // pair (2, 3) ends before index 5, so glyph 5 turns it
                                            // into (2, 4).
                                            if (list[length - 2] + list[length - 1] == i)
                                            {
                                                list[length - 1] = list[length - 1] + 1;
                                                break;
                                            }
                                            else
                                            {
                                                list.Add(i);
                                                list.Add(1);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (list.Count > 0)
                        {
                            array = new PdfCosArray();
                            PdfCosString dataString = null;
                            List<byte> data = new List<byte>();
                            double redactedWidth = 0;
                            int position = 0;

                            // For each run, writes the kept glyphs since the previous run as one
                            // string, then one negative number for the run's width. i advances by
                            // 2 because list holds pairs.
                            for (int i = 0; i < list.Count; )
                            {
                                int start = list[i];
                                int count = list[i + 1];

                                data.Clear();
                                for (int j = position; j < start; j++)
                                {
                                    // Each glyph code is written back big-endian in SplitMenu
                                    // bytes. Example: SplitMenu 2 and code 0x0102 start with shift
                                    // 8 and give bytes 0x01, 0x02.
                                    int shift = (allGlyphs[j].SplitMenu - 1) * 8;
                                    for (int k = 0; k < allGlyphs[j].SplitMenu; k++)
                                    {
                                        data.Add((byte)((allGlyphs[j].SearchBuilder >> shift) & 0xFF));
                                        shift -= 8;
                                    }
                                }

                                // No empty string is added when a run starts right at position,
                                // for example when glyph 0 is redacted.
                                if (data.Count > 0)
                                {
                                    dataString = new PdfCosString();
                                    dataString.BinaryValue = data.ToArray();
                                    array.Add(dataString);
                                }

                                redactedWidth = 0;
                                for (int j = start; j < (start + count); j++)
                                {
                                    redactedWidth += allGlyphs[j].Width;
                                }

                                if (redactedWidth > 0)
                                {
                                    // TJ numbers are thousandths of the font size and are
                                    // subtracted from the text position, so this negative value
                                    // moves the next glyph right by the redacted width and later
                                    // glyphs keep their place. Example: width 6 with
                                    // TransformedFontSize 12 gives -500.
                                    var number = new PdfCosNumber(-redactedWidth * 1000.0 / fragment.TransformedFontSize);
                                    array.Add(number);
                                }

                                position = start + count;
                                i += 2;
                            }

                            redactedWidth = 0;
                            data.Clear();
                            // Glyphs after the last run are encoded the same way and form the
                            // trailing string.
                            for (int i = position; i < allGlyphs.Count; i++)
                            {
                                int index = (allGlyphs[i].SplitMenu - 1) * 8;
                                for (int k = 0; k < allGlyphs[i].SplitMenu; k++)
                                {
                                    data.Add((byte)((allGlyphs[i].SearchBuilder >> index) & 0xFF));
                                    index -= 8;
                                }
                            }

                            if (data.Count > 0)
                            {
                                dataString = new PdfCosString();
                                dataString.BinaryValue = data.ToArray();
                                array.Add(dataString);
                            }
                        }
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Maps the image's unit square through the CTM to get its outline on the page. For each
        /// area flagged for images, MapPoints gives a polygon for that outline. The polygon is
        /// mapped back to unit space, converted to pixel coordinates and handed to the decoded
        /// image as a whole-image, rectangle or row-span operation. The image is decoded only once,
        /// so all areas act on the same pixels, and it is re-encoded only if some area returned
        /// points.
        /// </summary>
        private void RedactImage(PdfGraphicsState state, PackageSite redactionContext, PdfCosStream imageStream)
        {
            var points = new PdfPoint[] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
            state.CTM.TransformPoints(points);

            PdfVisualImage visualImage = null;
            for (int i = 0; i < redactionContext.SplitPackage.Count; i++)
            {
                if ((redactionContext.SplitProject[i] & PdfContentRedactType.Image) != 0)
                {
                    var transformedPoints = redactionContext.SplitPackage[i].MapPoints(points);
                    if (transformedPoints != null && transformedPoints.Length > 0)
                    {
                        // Mapping back through the CTM gives coordinates in the image's unit
                        // square, where 0 to 1 spans the width and the height.
                        state.CTM.InverseTransformPoints(transformedPoints);

                        if (visualImage == null)
                        {
                            visualImage = PdfImageDecoder.GenerateEmulator(imageStream);
                        }

                        // The bounds start inverted so that the first point sets them.
                        int minY = visualImage.Height - 1;
                        int maxY = 0, minX = visualImage.Width - 1, maxX = 0;
                        int j;
                        for (j = 0; j < transformedPoints.Length; j++)
                        {
                            // Unit X is scaled to a column, rounded to the nearest value and
                            // clamped to 0..Width-1. Example: Width 100 and x 0.5 give 0.5*99+0.5
                            // = 50.
                            transformedPoints[j].X = (int)(transformedPoints[j].X * (visualImage.Width - 1) + 0.5);
                            transformedPoints[j].X = transformedPoints[j].X < 0 ? 0 : transformedPoints[j].X > visualImage.Width - 1 ? visualImage.Width - 1 : transformedPoints[j].X;

                            // Y is flipped because unit space rises upwards while pixel rows count
                            // from the top. Example: Height 100 and y 0.25 give 0.75*99+0.5 =
                            // 74.75, so row 74.
                            transformedPoints[j].Y = (int)((1.0 - transformedPoints[j].Y) * (visualImage.Height - 1) + 0.5);
                            transformedPoints[j].Y = transformedPoints[j].Y < 0 ? 0 : transformedPoints[j].Y > visualImage.Height - 1 ? visualImage.Height - 1 : transformedPoints[j].Y;

                            if (transformedPoints[j].X < minX)
                            { minX = (int)transformedPoints[j].X; }

                            if (transformedPoints[j].X > maxX)
                            { maxX = (int)transformedPoints[j].X; }

                            if (transformedPoints[j].Y < minY)
                            { minY = (int)transformedPoints[j].Y; }

                            if (transformedPoints[j].Y > maxY)
                            { maxY = (int)transformedPoints[j].Y; }
                        }

                        // Four points whose two diagonals have equal X extents and equal Y extents
                        // are handled as a rectangle. A rectangle covering every pixel goes to
                        // BatchBuildTemplate and any other to EnableToolbox with its bounds;
                        // continue skips the polygon path.
                        if (transformedPoints.Length == 4)
                        {
                            if (Math.Abs(transformedPoints[0].X - transformedPoints[2].X) == Math.Abs(transformedPoints[1].X - transformedPoints[3].X))
                            {
                                if (Math.Abs(transformedPoints[0].Y - transformedPoints[2].Y) == Math.Abs(transformedPoints[1].Y - transformedPoints[3].Y))
                                {
                                    if (minX == 0)
                                    {
                                        if (maxX == (visualImage.Width - 1))
                                        {
                                            if (minY == 0)
                                            {
                                                if (maxY == (visualImage.Height - 1))
                                                {
                                                    visualImage.BatchBuildTemplate();
                                                    continue;
                                                }
                                            }
                                        }
                                    }

                                    visualImage.EnableToolbox(minX, minY, maxX, maxY);
                                    continue;
                                }
                            }
                        }

                        // Otherwise the polygon is scan-converted. rowSpans has one slot per row
                        // from minY to maxY, and ScanEdge traces every edge, including the closing
                        // edge from the last point to the first.
                        int[][] rowSpans = new int[maxY - minY + 1][];
                        for (int k = 0; k < transformedPoints.Length - 1; k++)
                        {
                            this.ScanEdge((int)transformedPoints[k].X, (int)transformedPoints[k].Y, (int)transformedPoints[k + 1].X, (int)transformedPoints[k + 1].Y, rowSpans, minY);
                        }
                        this.ScanEdge((int)transformedPoints[transformedPoints.Length - 1].X, (int)transformedPoints[transformedPoints.Length - 1].Y, (int)transformedPoints[0].X, (int)transformedPoints[0].Y, rowSpans, minY);

                        for (int k = 0; k < rowSpans.Length; k++)
                        {
                            if (rowSpans[k] != null)
                            {
                                // Each row that has an entry is passed with its two recorded X
                                // values; the second X stays -1 when only one edge reached that
                                // row.
                                visualImage.QuoteNode(rowSpans[k][0], rowSpans[k][1], k + minY);
                            }
                        }

                    }
                }
            }

            if (visualImage != null)
            {
                // Bilevel data means an image mask, or a single component of one bit.
                if (visualImage.IsImageMask || visualImage.BitsPerComponent * visualImage.ColorSpace.ColorComponentCount == 1)
                {
                    string filters = imageStream.ExtractRegistry("/Filter", "");
                    // A substring match on the /Filter text decides whether the image is
                    // re-encoded with CCITT.
                    if (filters.IndexOf("CCITT") != -1 || filters.IndexOf("CCF") != -1)
                    {
                        var encoder = new CcittEncoder(visualImage.Width, visualImage.Height, visualImage.ImageStream, true);
                        imageStream.InternalStream = encoder.Encode();

                        imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

                        PdfCosDictionary decodeParms = imageStream[PdfNames.DecodeParms] as PdfCosDictionary;
                        if (decodeParms == null)
                        {
                            decodeParms = new PdfCosDictionary();
                            imageStream[PdfNames.DecodeParms] = decodeParms;
                        }

                        // BlackIs1 is set to true and Predictor is cleared in the DecodeParms,
                        // whether it existed or was just created.
                        decodeParms[PdfNames.BlackIs1] = PdfCosBoolean.True;
                        decodeParms[PdfNames.Predictor] = null;

                    }
                    else
                    {
                        if (visualImage.IsImageMask)
                        {
                            // For a mask, every byte of the first strip is bit-inverted before
                            // Flate encoding.
                            byte[] maskData = (visualImage.ImageStream as PdfImageStream).Strips[0];
                            for (int i = 0; i < maskData.Length; i++)
                            {
                                maskData[i] = (byte)~maskData[i];
                            }
                        }
                        // The output of FileTree.ShowControl replaces the stream data. /Filter
                        // becomes /FlateDecode and DecodeParms is cleared so no earlier parameters
                        // apply to the new data.
                        imageStream.InternalStream = FileTree.ShowControl(visualImage.ImageStream);
                        imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                        imageStream[PdfNames.DecodeParms] = null;
                    }
                }
                else
                {
                    // Images that are not bilevel take the same Flate path, without any inversion.
                    imageStream.InternalStream = FileTree.ShowControl(visualImage.ImageStream);
                    imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                    imageStream[PdfNames.DecodeParms] = null;
                }

            }
        }

        /// <summary>
        /// Traces one polygon edge into rowSpans, recording where it crosses each row it covers.
        /// The first edge to reach a row stores [x, -1], and a later edge overwrites index 1. The
        /// edge is first ordered top to bottom. Rows y1 through y2-1 are recorded, leaving the end
        /// row to the next edge so a shared vertex is not counted twice. Horizontal, vertical,
        /// 45-degree, steep and shallow edges each use their own integer stepping.
        /// </summary>
        private void ScanEdge(int x1, int y1, int x2, int y2, int[][] rowSpans, int minY)
        {
            if (y1 > y2)
            {
                int swap = y1;
                y1 = y2;
                y2 = swap;
                swap = x1;
                x1 = x2;
                x2 = swap;
            }

            // xFactor is the sign of the X step; for a vertical edge it is -1, but that branch
            // never uses it.
            int xduration = x2 - x1, xFactor = xduration > 0 ? 1 : -1, yFactor, yDuration;
            // After the swap, yDuration is 0 only for a horizontal edge, which records just x1 at
            // its row.
            if ((yDuration = y2 - y1) <= 0)
            {
                if (rowSpans[y2 - minY] == null)
                {
                    rowSpans[y2 - minY] = new int[] { x1, -1 };
                }
                else
                {
                    rowSpans[y2 - minY][1] = x1;
                }

                return;
            }

            int xLength, i;
            if ((xLength = Math.Abs(xduration)) == 0)
            {
                for (i = yDuration; i > 0; i--)
                {
                    // As i counts down from yDuration to 1, y1 - minY + yDuration - i walks the
                    // rows from y1 to y2-1.
                    if (rowSpans[y1 - minY + yDuration - i] == null)
                    {
                        rowSpans[y1 - minY + yDuration - i] = new int[] { x1, -1 };
                    }
                    else
                    {
                        rowSpans[y1 - minY + yDuration - i][1] = x1;
                    }
                }

                return;
            }

            if (xLength == yDuration)
            {
                for (i = yDuration; i > 0; i--)
                {
                    if (rowSpans[y1 - minY + yDuration - i] == null)
                    {
                        rowSpans[y1 - minY + yDuration - i] = new int[] { x1, -1 };
                    }
                    else
                    {
                        rowSpans[y1 - minY + yDuration - i][1] = x1;
                    }
                    x1 += xFactor;
                }

                return;
            }

            int d;
            // Steep edge: X moves at most one pixel per row, driven by the error term d. Leftward
            // edges start d at 1 - yDuration, so they step later than rightward ones. Example:
            // (0,0) to (2,5) records X 0, 1, 1, 2, 2 on rows 0 to 4.
            if (yDuration > xLength)
            {

                d = xduration < 0 ? -yDuration + 1 : 0;
                for (i = yDuration; i > 0; i--)
                {
                    if (rowSpans[y1 - minY + yDuration - i] == null)
                    {
                        rowSpans[y1 - minY + yDuration - i] = new int[] { x1, -1 };
                    }
                    else
                    {
                        rowSpans[y1 - minY + yDuration - i][1] = x1;
                    }
                    if ((d += xLength) > 0)
                    {
                        x1 += xFactor;
                        d -= yDuration;
                    }
                }

                return;
            }

            // Shallow edge: X moves by the whole part of xLength/yDuration on every row, plus one
            // pixel when the remainder error turns positive. Example: (0,0) to (10,3) gives xSpeed
            // 3 and xExtra 1, and records X 0, 4, 7 on rows 0 to 2.
            int xSpeed = xLength / yDuration * xFactor, xExtra = xLength % yDuration;
            yFactor = xduration < 0 ? -yDuration + 1 : 0;
            for (i = yDuration; i > 0; i--)
            {
                if (rowSpans[y1 - minY + yDuration - i] == null)
                {
                    rowSpans[y1 - minY + yDuration - i] = new int[] { x1, -1 };
                }
                else
                {
                    rowSpans[y1 - minY + yDuration - i][1] = x1;
                }
                x1 += xSpeed;

                if ((yFactor += xExtra) > 0)
                {
                    x1 += xFactor;
                    yFactor -= yDuration;
                }
            }
        }

        /// <summary>
        /// Redacts a form XObject by parsing its decoded content with a child NodeLayout and
        /// replacing the form's stream data with the child's output, Flate-encoded. When the form
        /// has a /Matrix, a new graphics state is built from the current one and that matrix is
        /// combined into its CTM, so areas are tested where the form is drawn. The child context
        /// for the form stream gets the parent's three area lists in the same order, so they stay
        /// aligned by index.
        /// </summary>
        private void RedactForm(PdfGraphicsState state, PackageSite redactionContext, PdfCosStream formStream)
        {
            PdfCosArray matrix = (formStream[PdfNames.Matrix] as PdfCosArray);
            if (matrix != null)
            {
                var temp = new PdfMatrix(matrix.ExtractXmlFile());
                state = new PdfGraphicsState(state);
                state.CTM.Multiply(temp);
            }

            var parser = new NodeLayout(state);

            var childContext = new PackageSite(formStream);
            childContext.SplitPackage.AddRange(redactionContext.SplitPackage);
            childContext.SplitProject.AddRange(redactionContext.SplitProject);
            childContext.IncreasePath.AddRange(redactionContext.IncreasePath);

            parser.Context = childContext;
            // Each form gets its own output stream, which is set back to Position 0 after parsing
            // so that encoding reads it from the start.
            parser.CleanSolution = new PdfBlockStream();

            parser.ParseContent(formStream.DecodedStream, true, true);
            parser.CleanSolution.Position = 0;

            formStream[PdfNames.Filter] = PdfNames.FlateDecode;
            formStream.InternalStream = FileTree.ShowControl(parser.CleanSolution);
        }

        #endregion private methods

    }

}
