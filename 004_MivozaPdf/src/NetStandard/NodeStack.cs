/*
 * Rewrites a PDF content stream while redacting it. NodeStack receives each parsed operator and
 * copies that operator's original bytes from the source into its output block stream. Text arrays,
 * image XObjects and form XObjects are instead replaced with redacted versions. Redaction regions
 * come from a ToolbarSettings context, whose three parallel lists give each region's rectangle,
 * the content types it applies to and an inside/outside flag. Text is split into kept strings and
 * negative TJ offsets, image regions become pixel rectangles or per-row spans applied to the
 * decoded image before it is re-encoded, and forms are redacted by a nested NodeStack.
 * BuilderAttribute separately keeps portfolio collection settings and their dictionary entries in
 * step.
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
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Redaction;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Content stream filter whose result is the source content with redactions applied. The result
    /// goes to the stream held in JoinDrive. The copy helpers read the original bytes back from
    /// wrapperCount.HideStream, between the base class's operatorStartIndex and operatorEndIndex.
    /// </summary>
    internal class NodeStack : MenuItemInfo
    {
        private PdfContentStreamOperatorType previousOperator;

        /// <summary>
        /// Scratch buffer for copying an operator's original bytes in chunks of at most 16384
        /// bytes; HandleOperator and CloneOptions both use it.
        /// </summary>
        private byte[] copyBuffer;

        /// <summary>
        /// Destination of the rewritten content; RedactForm gives each nested filter a fresh stream
        /// before parsing.
        /// </summary>
        private PdfBlockStream outputStream;


        internal NodeStack()
        {
            this.outputStream = new PdfBlockStream();
            this.copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Starts from a supplied graphics state, which lets RedactForm run a nested filter whose
        /// CTM is already adjusted for the form.
        /// </summary>
        internal NodeStack(PdfGraphicsState graphicsState)
            : base(graphicsState)
        {
            this.outputStream = new PdfBlockStream();
            this.copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Output of the rewrite; callers rewind it (Position = 0) before reading it back, as
        /// RedactForm does.
        /// </summary>
        internal PdfBlockStream JoinDrive
        {
            get
            {
                return this.outputStream;
            }
            set
            {
                this.outputStream = value;
            }
        }

        //
        // Summary:
        //     Invoked when PDF content stream operator found.
        //
        // Parameters:
        //   op:
        //     Content stream operator.
        //
        //   doubleOperands:
        //     Number type operands.
        //
        //   objectOperands:
        //     Other objects operands.
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Byte length of the current operator in the source, taken before any branch runs;
            // only the copy-through branch uses it.
            long remaining = base.operatorEndIndex - base.operatorStartIndex;
            // These text operators are left entirely to the base handler and nothing is copied
            // here, so any output for them has to come from the base class or its hooks.
            if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                base.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText2)
            {
                // The array form of text showing is rebuilt rather than copied; the first operand
                // is taken as the array of strings and numbers.
                WriteRedactedTextArray(base.graphicsState.Peek(), base.context as RegistryQueue, (objectOperands[0] as PdfCosArray));
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // The XObject is redacted in place, and the output gets only a bare "name Do" line
                // instead of the original operator bytes. When the XObject is not found, or its
                // subtype is neither /Image nor /Form, nothing is written for this operator.
                PdfCosDictionary resources = (base.context as RegistryQueue).ExtractPciture;
                PdfCosName xobjectName = objectOperands[0] as PdfCosName;
                PdfCosStream xobject = FindXObjectInResources(resources, xobjectName);
                if (xobject != null)
                {
                    string subtype = xobject.ExtractRegistry("/Subtype", "");
                    if (subtype == "/Image")
                    {
                        // Image data is edited inside the XObject stream itself, so the change
                        // lands in the resource object rather than in this content stream.
                        RedactImage(base.graphicsState.Peek(), base.context as ToolbarSettings, xobject);
                        RegistryDictionary.HideStream(outputStream, xobjectName.Value + " Do\n");
                    }
                    else if (subtype == "/Form")
                    {
                        // Forms are redacted by parsing their own content with a nested filter;
                        // see RedactForm.
                        RedactForm(base.graphicsState.Peek(), base.context as ToolbarSettings, xobject);
                        RegistryDictionary.HideStream(outputStream, xobjectName.Value + " Do\n");
                    }
                }
            }
            else
            {
                // Other operators still go to the base handler first, and then their source bytes
                // are copied unchanged. Example: a 40000-byte operator is copied as 16384, 16384
                // and 7232 bytes.
                base.HandleOperator(op, doubleOperands, objectOperands);
                int count = 0;
                // Seeks the source to this operator's first byte. Read may return fewer bytes than
                // asked, so the loop subtracts what was actually read.
                wrapperCount.HideStream.Position = base.operatorStartIndex;
                while (remaining > 0)
                {
                    count = (int)Math.Min(remaining, copyBuffer.Length);
                    count = wrapperCount.HideStream.Read(copyBuffer, 0, count);
                    outputStream.Write(copyBuffer, 0, count);
                    remaining -= count;
                }
            }

            this.previousOperator = op;
        }

        //
        // Summary:
        //     Clone operators if needed, override to apply additional logic.
        //
        // Parameters:
        //   currentGs:
        //     Current graphics state.
        //
        //   context:
        //     Context object.
        //
        //   textOperand:
        //     Text operand.
        //
        //   lastOperator:
        //     Last content stream operator.
        protected internal override void CloneOptions(PdfGraphicsState currentGs, RegistryQueue context, PdfCosString textOperand, PdfContentStreamOperatorType lastOperator)
        {
            // A null result means the font has no decoder or metrics here, or no glyph touches a
            // text region, so the original operator bytes are copied instead. Otherwise the single
            // string becomes a TJ array, with 0 as the starting offset.
            PdfCosArray redactedText = BuildRedactedText(currentGs, context, textOperand, 0.0);
            if (redactedText != null)
            {
                // Serialises the array into the output through the library's object writer, then
                // appends the TJ operator.
                BookmarkCollection writer = new BookmarkCollection(0, outputStream, new DeviceSet(), false);
                redactedText.Save(writer, 0L);
                RegistryDictionary.HideStream(outputStream, "TJ\n");
            }
            else
            {
                int count = 0;
                long remaining = base.operatorEndIndex - base.operatorStartIndex;
                wrapperCount.HideStream.Position = base.operatorStartIndex;
                while (remaining > 0)
                {
                    count = (int)Math.Min(remaining, copyBuffer.Length);
                    count = wrapperCount.HideStream.Read(copyBuffer, 0, count);
                    outputStream.Write(copyBuffer, 0, count);
                    remaining -= count;
                }
            }

        }

        /// <summary>
        /// Rebuilds a TJ array. Strings are passed through BuildRedactedText and their pieces
        /// spliced in place; numbers and other items are kept as they are. The last number seen
        /// becomes the offset for the next string and is not reset after a string. Example: [(ab)
        /// -120 (cd)] gives offset 0 for (ab) and -120 for (cd).
        /// </summary>
        private void WriteRedactedTextArray(PdfGraphicsState graphicsState, RegistryQueue context, PdfCosArray textArray)
        {
            // Starts the rewritten operator on its own line so it cannot run into the preceding
            // copied bytes.
            RegistryDictionary.HideStream(outputStream, "\n");
            PdfCosArray pdfCosArray = new PdfCosArray();
            double lastOffset = 0.0;
            for (int i = 0; i < textArray.Length; i++)
            {
                var textString = textArray[i] as PdfCosString;
                if (textString != null)
                {
                    PdfCosArray redactedText = BuildRedactedText(graphicsState, context, textString, lastOffset);
                    if (redactedText != null)
                    {
                        for (int j = 0; j < redactedText.Length; j++)
                        {
                            pdfCosArray.Add(redactedText[j]);
                        }
                    }
                    else
                    {
                        pdfCosArray.Add(textString);
                    }
                }
                else
                {
                    pdfCosArray.Add(textArray[i]);
                    PdfCosNumber pdfCosNumber = textArray[i] as PdfCosNumber;
                    if (pdfCosNumber != null)
                    {
                        lastOffset = pdfCosNumber.Value;
                    }
                }
            }
            BookmarkCollection writer = new BookmarkCollection(0, outputStream, new DeviceSet(), false);
            pdfCosArray.Save(writer, 0L);
            RegistryDictionary.HideStream(outputStream, "TJ\n");
        }

        /// <summary>
        /// Splits one text string into kept pieces and gaps for the redacted glyphs. Returns null
        /// when the font dictionary has no decoder in AddDockingPane or no metrics in
        /// ReplaceConfig, or when no glyph falls in a text region; callers then keep the original
        /// string.
        /// </summary>
        private PdfCosArray BuildRedactedText(PdfGraphicsState graphicsState, RegistryQueue context, PdfCosString text, double offset)
        {
            PdfCosArray pdfCosArray = null;
            byte[] binaryValue = text.BinaryValue;
            ToolbarSettings redactionDefinition = context as ToolbarSettings;
            if (context.AddDockingPane.ContainsKey(graphicsState.FontDictionary))
            {
                // Decodes the string bytes into glyphs with the decoder registered for the current
                // font dictionary.
                List<PdfTextGlyph> glyphs = context.AddDockingPane[graphicsState.FontDictionary].DeleteQueue(binaryValue);
                for (int i = 0; i < glyphs.Count; i++)
                {
                    // The first corner X of every glyph is set to the offset before the glyphs are
                    // wrapped in a fragment and laid out.
                    glyphs[i].GlyphCorners[0].X = offset;
                }
                // Combines the CTM with the text matrix; the Y of the point DeployFunction derives
                // from it scales the font size. Example: size 12 with a Y of 2 gives a transformed
                // size of 24, which is the divisor for the gap widths below.
                PdfMatrix matrix = new PdfMatrix(graphicsState.CTM);
                matrix.Multiply(graphicsState.Tm);
                PdfPoint scale = matrix.DeployFunction();
                PdfTextFragment fragment = new PdfTextFragment();
                fragment.FontSize = graphicsState.FontSize;
                fragment.TransformedFontSize = graphicsState.FontSize * scale.Y;
                fragment.Glyphs = new PdfTextGlyphCollection(glyphs);
                if (context.ReplaceConfig.ContainsKey(graphicsState.FontDictionary))
                {
                    PdfFontMetrics fontMetrics = context.ReplaceConfig[graphicsState.FontDictionary];
                    // Lays the fragment's glyphs out with the font metrics; this runs before the
                    // region tests, which read GlyphCorners.
                    IncreaseIcon(fragment, graphicsState, fontMetrics, null);
                    // Removes space glyphs whose code is 0 from the fragment; walking backwards
                    // keeps the remaining indices valid while items are deleted.
                    for (int index = fragment.Glyphs.Count - 1; index >= 0; index--)
                    {
                        if (fragment.Glyphs[index].OpenPane == 0 && fragment.Glyphs[index].Text == " ")
                        {
                            fragment.Glyphs.LoadAction(index);
                        }
                    }
                    // Flat list of (start, length) pairs covering consecutive redacted glyph
                    // indices. Example: hits at glyphs 2, 3, 4 and 7 give [2, 3, 7, 1].
                    List<int> redactedRuns = new List<int>();
                    for (int j = 0; j < glyphs.Count; j++)
                    {
                        for (int k = 0; k < redactionDefinition.DeployFunction.Count; k++)
                        {
                            // Only regions whose type flags include Text are tested against
                            // glyphs.
                            if ((redactionDefinition.DeleteSolution[k] & PdfContentRedactType.Text) == 0)
                            {
                                continue;
                            }
                            bool flag;
                            // The region's flag chooses which of the two MemoryInvoker geometry
                            // tests is applied to the glyph corners.
                            if (redactionDefinition.ShowGroup[k])
                            {
                                flag = MemoryInvoker.OpenPane(redactionDefinition.DeployFunction[k], glyphs[j].GlyphCorners);
                            }
                            else
                            {
                                flag = MemoryInvoker.HideStream(redactionDefinition.DeployFunction[k], glyphs[j].GlyphCorners);
                            }
                            if (flag)
                            {
                                // Every branch breaks, so a glyph matching several regions is
                                // counted once. A hit extends the last run when it starts exactly
                                // where that run ends; otherwise it opens a new run of length 1.
                                if (redactedRuns.Count == 0)
                                {
                                    redactedRuns.Add(j);
                                    redactedRuns.Add(1);
                                    break;
                                }
                                int count = redactedRuns.Count;
                                if (redactedRuns[count - 2] + redactedRuns[count - 1] == j)
                                {
                                    redactedRuns[count - 1] = redactedRuns[count - 1] + 1;
                                    break;
                                }
                                redactedRuns.Add(j);
                                redactedRuns.Add(1);
                                break;
                            }
                        }
                    }
                    if (redactedRuns.Count > 0)
                    {
                        pdfCosArray = new PdfCosArray();
                        PdfCosString textString = null;
                        List<byte> bytes = new List<byte>();
                        double redactedWidth = 0.0;
                        int nextGlyph = 0;
                        // For each run, emits the kept glyphs before it as one string, then one
                        // number for the run's total width. The text position thus advances past
                        // the removed glyphs without drawing them.
                        for (int r = 0; r < redactedRuns.Count; r += 2)
                        {
                            int runStart = redactedRuns[r];
                            int runLength = redactedRuns[r + 1];
                            bytes.Clear();
                            for (int l = nextGlyph; l < runStart; l++)
                            {
                                // Re-encodes each kept glyph's code (OpenPane) big-endian in
                                // ExtractDomain bytes. Example: code 0x0102 with 2 bytes yields
                                // 0x01 then 0x02.
                                int shift = (glyphs[l].ExtractDomain - 1) * 8;
                                for (int m = 0; m < glyphs[l].ExtractDomain; m++)
                                {
                                    bytes.Add((byte)((glyphs[l].OpenPane >> shift) & 0xFF));
                                    shift -= 8;
                                }
                            }
                            if (bytes.Count > 0)
                            {
                                textString = new PdfCosString();
                                textString.BinaryValue = bytes.ToArray();
                                pdfCosArray.Add(textString);
                            }
                            redactedWidth = 0.0;
                            for (int n = runStart; n < runStart + runLength; n++)
                            {
                                redactedWidth += glyphs[n].Width;
                            }
                            if (redactedWidth > 0.0)
                            {
                                // TJ numbers are thousandths of a text unit and are subtracted
                                // from the position, so a negative value moves forward. Example:
                                // width 12 at transformed size 24 gives -500.
                                PdfCosNumber pdfCosNumber = new PdfCosNumber((0.0 - redactedWidth) * 1000.0 / fragment.TransformedFontSize);
                                pdfCosArray.Add(pdfCosNumber);
                            }
                            // The next kept piece starts right after this run.
                            nextGlyph = runStart + runLength;
                        }
                        redactedWidth = 0.0;
                        bytes.Clear();
                        // Glyphs after the last run form the final kept string, if there are any.
                        for (int g = nextGlyph; g < glyphs.Count; g++)
                        {
                            int shift = (glyphs[g].ExtractDomain - 1) * 8;
                            for (int b = 0; b < glyphs[g].ExtractDomain; b++)
                            {
                                bytes.Add((byte)((glyphs[g].OpenPane >> shift) & 0xFF));
                                shift -= 8;
                            }
                        }
                        if (bytes.Count > 0)
                        {
                            textString = new PdfCosString();
                            textString.BinaryValue = bytes.ToArray();
                            pdfCosArray.Add(textString);
                        }
                    }
                }
            }
            return pdfCosArray;
        }

        /// <summary>
        /// Edits an image XObject in place for each region carrying the Image flag, then re-encodes
        /// its data. The decoded image is created once, on the first region that overlaps. If no
        /// region overlaps, the stream is left untouched.
        /// </summary>
        private void RedactImage(PdfGraphicsState graphicsState, ToolbarSettings redactionDefinition, PdfCosStream imageStream)
        {
            // The image occupies the unit square in its own space; the CTM maps those corners to
            // the page so they can be intersected with the regions.
            PdfPoint[] unitSquare = new PdfPoint[4]
            {
            new PdfPoint(0.0, 0.0),
            new PdfPoint(1.0, 0.0),
            new PdfPoint(1.0, 1.0),
            new PdfPoint(0.0, 1.0)
            };
            graphicsState.CTM.TransformPoints(unitSquare);
            PdfVisualImage image = null;
            for (int i = 0; i < redactionDefinition.DeployFunction.Count; i++)
            {
                if ((redactionDefinition.DeleteSolution[i] & PdfContentRedactType.Image) == 0)
                {
                    continue;
                }
                // The region is mapped against the image's page corners; a null or empty result
                // means no overlap.
                PdfPoint[] area = redactionDefinition.DeployFunction[i].MapPoints(unitSquare);
                if (area == null || area.Length == 0)
                {
                    continue;
                }
                // Brings the overlap back into unit image space, where 0..1 spans the full width
                // and height.
                graphicsState.CTM.InverseTransformPoints(area);
                if (image == null)
                {
                    image = PdfImageDecoder.SaveReference(imageStream, true);
                    // A JPEG 2000 image causes an immediate return with no edits, which also stops
                    // any later regions.
                    if (image.ImageFormat == PdfVisualImageFormat.Jpeg2000)
                    {
                        return;
                    }
                }
                // Bounds start inverted (min at the far edge, max at 0) so the first point always
                // replaces them.
                int minY = image.Height - 1;
                int maxY = 0;
                int minX = image.Width - 1;
                int maxX = 0;
                for (int j = 0; j < area.Length; j++)
                {
                    // Unit X becomes a pixel column by scaling to Width - 1, rounding and
                    // clamping. Example: width 101 and x 0.25 give 25.5, truncated to 25.
                    area[j].X = (int)((area[j].X) * (image.Width - 1) + 0.5);
                    area[j].X = ((area[j].X < 0.0) ? 0.0 : ((area[j].X > (double)(image.Width - 1)) ? ((double)(image.Width - 1)) : area[j].X));
                    // Y is flipped because unit space grows upward while pixel rows grow downward.
                    // Example: height 101 and y 0.25 give 0.75 x 100 + 0.5 = 75.5, so row 75.
                    area[j].Y = (int)((1.0 - area[j].Y) * (image.Height - 1) + 0.5);
                    area[j].Y = ((area[j].Y < 0.0) ? 0.0 : ((area[j].Y > (double)(image.Height - 1)) ? ((double)(image.Height - 1)) : area[j].Y));
                    if (area[j].X < (double)minX)
                    {
                        minX = (int)area[j].X;
                    }
                    if (area[j].X > (double)maxX)
                    {
                        maxX = (int)area[j].X;
                    }
                    if (area[j].Y < (double)minY)
                    {
                        minY = (int)area[j].Y;
                    }
                    if (area[j].Y > (double)maxY)
                    {
                        maxY = (int)area[j].Y;
                    }
                }
                // Four points whose diagonals span the same width and height are handled by their
                // bounds as a rectangle. Covering the whole image uses a different call from a
                // partial rectangle.
                if (area.Length == 4 && Math.Abs(area[0].X - area[2].X) == Math.Abs(area[1].X - area[3].X) && Math.Abs(area[0].Y - area[2].Y) == Math.Abs(area[1].Y - area[3].Y))
                {
                    if (minX == 0 && maxX == image.Width - 1 && minY == 0 && maxY == image.Height - 1)
                    {
                        image.OrderEmulator();
                    }
                    else
                    {
                        image.SaveOutline(minX, minY, maxX, maxY);
                    }
                    continue;
                }
                // Any other polygon is scan-converted into one slot per row from minY to maxY.
                // ScanEdge fills each slot with start and end columns, and the closing edge from
                // the last point back to the first is included.
                int[][] rowSpans = new int[maxY - minY + 1][];
                for (int k = 0; k < area.Length - 1; k++)
                {
                    ScanEdge((int)area[k].X, (int)area[k].Y, (int)area[k + 1].X, (int)area[k + 1].Y, rowSpans, minY);
                }
                ScanEdge((int)area[area.Length - 1].X, (int)area[area.Length - 1].Y, (int)area[0].X, (int)area[0].Y, rowSpans, minY);
                for (int l = 0; l < rowSpans.Length; l++)
                {
                    if (rowSpans[l] != null)
                    {
                        // Rows that no edge touched stay null and are skipped; each filled row
                        // passes its two columns and its absolute row.
                        image.LoadDatabase(rowSpans[l][0], rowSpans[l][1], l + minY);
                    }
                }
            }
            if (image == null)
            {
                return;
            }
            // One-bit-per-pixel images that were CCITT-encoded are re-encoded as CCITT, with
            // BlackIs1 set and Predictor cleared. Every other image is recompressed through
            // FileTree.ShowControl and marked FlateDecode, with DecodeParms cleared.
            if (image.BitsPerComponent * image.ColorSpace.ColorComponentCount == 1)
            {
                string filter = imageStream.ExtractRegistry("/Filter", "");
                if (filter.IndexOf("CCITT") != -1 || filter.IndexOf("CCF") != -1)
                {
                    CcittEncoder ccittEncoder = new CcittEncoder(image.Width, image.Height, image.ImageStream);
                    imageStream.InternalStream = ccittEncoder.Encode();
                    imageStream[PdfNames.Filter] = ((PdfCosObject)PdfNames.CCITTFaxDecode);
                    // Existing decode parameters are kept and updated; a new dictionary is
                    // attached only when none is present.
                    var decodeParms = imageStream[PdfNames.DecodeParms] as PdfCosDictionary;
                    if (decodeParms == null)
                    {
                        decodeParms = new PdfCosDictionary();
                        imageStream[PdfNames.DecodeParms] = decodeParms;
                    }
                    decodeParms[PdfNames.BlackIs1] = PdfCosBoolean.True;
                    decodeParms[PdfNames.Predictor] = (PdfCosObject)null;
                }
                else
                {
                    imageStream.InternalStream = FileTree.ShowControl(image.ImageStream);
                    imageStream[PdfNames.Filter] = ((PdfCosObject)PdfNames.FlateDecode);
                    imageStream[PdfNames.DecodeParms] = (PdfCosObject)null;
                }
            }
            else
            {
                imageStream.InternalStream = FileTree.ShowControl(image.ImageStream);
                imageStream[PdfNames.Filter] = ((PdfCosObject)PdfNames.FlateDecode);
                imageStream[PdfNames.DecodeParms] = (PdfCosObject)null;
            }
        }

        /// <summary>
        /// Rasterises one polygon edge into rowSpans, indexed by row minus minY. The first edge to
        /// touch a row stores [x, -1], and a later edge overwrites the second slot with its x. Rows
        /// y1 through y2 - 1 are written, so the lower endpoint is left to the adjoining edge.
        /// </summary>
        private void ScanEdge(int x1, int y1, int x2, int y2, int[][] rowSpans, int minY)
        {
            // Orders the endpoints so the walk always runs down the rows, from y1 to y2.
            if (y1 > y2)
            {
                int tempY = y1;
                y1 = y2;
                y2 = tempY;
                int tempX = x1;
                x1 = x2;
                x2 = tempX;
            }
            int stepX;
            int dx;
            int dy;
            if ((dx = x2 - x1) > 0)
            {
                stepX = 1;
            }
            else
            {
                stepX = -1;
            }
            // A horizontal edge records only its start column, at row y2.
            if ((dy = y2 - y1) <= 0)
            {
                if (rowSpans[y2 - minY] == null)
                {
                    rowSpans[y2 - minY] = new int[2];
                    rowSpans[y2 - minY][0] = x1;
                    rowSpans[y2 - minY][1] = -1;
                }
                else
                {
                    rowSpans[y2 - minY][1] = x1;
                }
                return;
            }
            int absDx;
            int row;
            // Vertical edges keep x fixed, while 45-degree edges move x one column per row.
            if ((absDx = Math.Abs(dx)) == 0)
            {
                for (row = dy; row > 0; row--)
                {
                    if (rowSpans[y1 - minY + dy - row] == null)
                    {
                        rowSpans[y1 - minY + dy - row] = new int[2];
                        rowSpans[y1 - minY + dy - row][0] = x1;
                        rowSpans[y1 - minY + dy - row][1] = -1;
                    }
                    else
                    {
                        rowSpans[y1 - minY + dy - row][1] = x1;
                    }
                }
            }
            else if (absDx == dy)
            {
                for (row = dy; row > 0; row--)
                {
                    if (rowSpans[y1 - minY + dy - row] == null)
                    {
                        rowSpans[y1 - minY + dy - row] = new int[2];
                        rowSpans[y1 - minY + dy - row][0] = x1;
                        rowSpans[y1 - minY + dy - row][1] = -1;
                    }
                    else
                    {
                        rowSpans[y1 - minY + dy - row][1] = x1;
                    }
                    x1 += stepX;
                }
            }
            else if (dy > absDx)
            {
                // Steep edges use a Bresenham-style error term: x moves one column whenever the
                // accumulated horizontal distance passes zero, and negative dx starts the error at
                // 1 - dy. Example: dx 1 and dy 3 give columns x, x+1, x+1.
                int error;
                if (dx >= 0)
                {
                    error = 0;
                }
                else
                {
                    error = -dy + 1;
                }
                for (row = dy; row > 0; row--)
                {
                    if (rowSpans[y1 - minY + dy - row] == null)
                    {
                        rowSpans[y1 - minY + dy - row] = new int[2];
                        rowSpans[y1 - minY + dy - row][0] = x1;
                        rowSpans[y1 - minY + dy - row][1] = -1;
                    }
                    else
                    {
                        rowSpans[y1 - minY + dy - row][1] = x1;
                    }
                    if ((error += absDx) > 0)
                    {
                        x1 += stepX;
                        error -= dy;
                    }
                }
            }
            else
            {
                // Shallow edges move a whole number of columns per row plus a carried fraction.
                // Example: dx 7 and dy 3 give wholeStep 2 and fraction 1, recording columns 0, 3
                // and 5 from x1 = 0.
                int wholeStep = absDx / dy * stepX;
                int fraction = absDx % dy;
                int error;
                if (dx >= 0)
                {
                    error = 0;
                }
                else
                {
                    error = -dy + 1;
                }
                for (row = dy; row > 0; row--)
                {
                    if (rowSpans[y1 - minY + dy - row] == null)
                    {
                        rowSpans[y1 - minY + dy - row] = new int[2];
                        rowSpans[y1 - minY + dy - row][0] = x1;
                        rowSpans[y1 - minY + dy - row][1] = -1;
                    }
                    else
                    {
                        rowSpans[y1 - minY + dy - row][1] = x1;
                    }
                    x1 += wholeStep;
                    if ((error += fraction) > 0)
                    {
                        x1 += stepX;
                        error -= dy;
                    }
                }
            }
        }

        /// <summary>
        /// Redacts a form XObject by running a nested NodeStack over its decoded content. The
        /// stream is then replaced with the rewritten, recompressed result.
        /// </summary>
        private void RedactForm(PdfGraphicsState graphicsState, ToolbarSettings redactionDefinition, PdfCosStream formStream)
        {
            // A form /Matrix is applied to a copy of the graphics state, so the caller's CTM is
            // left unchanged.
            if (formStream[PdfNames.Matrix] is PdfCosArray matrixArray)
            {
                PdfMatrix matrix = new PdfMatrix(matrixArray.ExtractXmlFile());
                graphicsState = new PdfGraphicsState(graphicsState);
                graphicsState.CTM.Multiply(matrix);
            }
            NodeStack redactionFilter = new NodeStack(graphicsState);
            // The form stream becomes the nested context's content holder. The three region lists
            // are copied together so that index k still describes one region.
            ToolbarSettings formDefinition = new ToolbarSettings(formStream);
            formDefinition.DeployFunction.AddRange(redactionDefinition.DeployFunction);
            formDefinition.DeleteSolution.AddRange(redactionDefinition.DeleteSolution);
            formDefinition.ShowGroup.AddRange(redactionDefinition.ShowGroup);
            redactionFilter.Context = formDefinition;
            redactionFilter.JoinDrive = new PdfBlockStream();
            redactionFilter.ParseContent(formStream.DecodedStream, true, true);
            // Rewinds the output so ShowControl reads it from the start.
            redactionFilter.JoinDrive.Position = 0L;
            formStream[PdfNames.Filter] = ((PdfCosObject)PdfNames.FlateDecode);
            formStream.InternalStream = FileTree.ShowControl(redactionFilter.JoinDrive);
        }
    }

    /// <summary>
    /// Redaction context holding three parallel lists: entry k in each gives one region's
    /// rectangle, the content types it applies to and its inside/outside flag. Callers must add to
    /// all three together to keep them aligned.
    /// </summary>
    internal class ToolbarSettings : RegistryQueue
    {
        private List<PdfStandardRectangle> rectangles;

        private List<PdfContentRedactType> redactTypes;

        private List<bool> insideFlags;


        internal ToolbarSettings(PdfCosDictionary contentHolder)
            : base(contentHolder)
        {
            this.rectangles = new List<PdfStandardRectangle>();
            // The base class gets its own empty encoding collection.
            base.IncreaseFile = new PdfEncodingCollection();
            redactTypes = new List<PdfContentRedactType>();
            insideFlags = new List<bool>();
        }

        //
        // Summary:
        //     Redaction rectangles.
        internal List<PdfStandardRectangle> DeployFunction => rectangles;

        //
        // Summary:
        //     Redact types.
        internal List<PdfContentRedactType> DeleteSolution => redactTypes;

        //
        // Summary:
        //     Keep/remove object inside or outside rectangle.
        internal List<bool> ShowGroup => insideFlags;
    }

    /// <summary>
    /// Wraps a portfolio collection dictionary and keeps it in step with typed Sort, Schema and
    /// Folders objects; setting one of them writes or clears the matching entry.
    /// </summary>
    internal class BuilderAttribute
    {
        private PdfCosDictionary dictionary;

        private PdfPortfolioItem initialItem;

        private PdfPortfolioSortInformation sort;

        private PdfPortfolioAttributeDefinitions schema;

        private PdfPortfolioFolder folders;


        /// <summary>
        /// A new collection gets /Type /Collection and a fresh root folder, which the setter writes
        /// into /Folders.
        /// </summary>
        internal BuilderAttribute()
        {
            dictionary = new PdfCosDictionary();
            dictionary[PdfNames.Type] = ((PdfCosObject)PdfNames.Collection);
            DeployFunction = new PdfPortfolioFolder();
        }

        internal BuilderAttribute(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
            // Only entries that are dictionaries are wrapped; anything else leaves the field null.
            if (dictionary[PdfNames.Sort] is PdfCosDictionary sortDictionary)
            {
                sort = new PdfPortfolioSortInformation(sortDictionary);
            }
            if (dictionary[PdfNames.Schema] is PdfCosDictionary schemaDictionary)
            {
                schema = new PdfPortfolioAttributeDefinitions(schemaDictionary);
            }
            if (dictionary[PdfNames.Folders] is PdfCosDictionary foldersDictionary)
            {
                folders = new PdfPortfolioFolder(foldersDictionary);
            }
            else
            {
                // With no /Folders, a new root folder is created and, through the setter, written
                // into the loaded dictionary.
                DeployFunction = new PdfPortfolioFolder();
            }
        }

        internal PdfCosDictionary ExtractDomain => dictionary;

        //
        // Summary:
        //     Gets or sets View.
        internal PdfPortfolioDisplayMode DeployContext
        {
            get
            {
                // A missing /View and any unknown name both read as Details.
                PdfPortfolioDisplayMode result = PdfPortfolioDisplayMode.Details;
                switch (dictionary.ExtractRegistry("/View", "/D"))
                {
                    case "/D":
                        break;
                    case "/T":
                        result = PdfPortfolioDisplayMode.Tile;
                        break;
                    case "/H":
                        result = PdfPortfolioDisplayMode.Hidden;
                        break;
                }
                return result;
            }
            set
            {
                // Writes the first letter of the enum name as a name (Details gives /D, Tile /T,
                // Hidden /H), matching the getter.
                string text = "/" + value.ToString().Substring(0, 1);
                dictionary[PdfNames.View] = ((PdfCosObject)PdfNames.GetMatchingName(text));
            }
        }

        //
        // Summary:
        //     Gets or sets Initial.
        internal PdfPortfolioItem ShowControl
        {
            // The initial item lives only in this field; nothing here reads or writes it in the
            // dictionary.
            get
            {
                return initialItem;
            }
            set
            {
                initialItem = value;
            }
        }

        //
        // Summary:
        //     Gets or sets Sort.
        internal PdfPortfolioSortInformation RemoveAddin
        {
            get
            {
                return sort;
            }
            set
            {
                // Writes only when the reference changes: a null value clears /Sort, and any other
                // value stores the wrapper's dictionary.
                if (sort != value)
                {
                    sort = value;
                    if (sort != null)
                    {
                        dictionary[PdfNames.Sort] = ((PdfCosObject)sort.LoadAction);
                    }
                    else
                    {
                        dictionary[PdfNames.Sort] = (PdfCosObject)null;
                    }
                }
            }
        }

        //
        // Summary:
        //     Gets or sets Schema.
        internal PdfPortfolioAttributeDefinitions AddMethod
        {
            get
            {
                return schema;
            }
            set
            {
                // The same sync rule applies to /Schema, using the wrapper's DeleteQueue
                // dictionary.
                if (schema != value)
                {
                    schema = value;
                    if (schema != null)
                    {
                        dictionary[PdfNames.Schema] = ((PdfCosObject)schema.DeleteQueue);
                    }
                    else
                    {
                        dictionary[PdfNames.Schema] = (PdfCosObject)null;
                    }
                }
            }
        }

        //
        // Summary:
        //     Gets or sets Folders.
        internal PdfPortfolioFolder DeployFunction
        {
            get
            {
                return folders;
            }
            set
            {
                // The same sync rule applies to /Folders; both constructors rely on it to write
                // new root folders.
                if (folders != value)
                {
                    folders = value;
                    if (folders != null)
                    {
                        dictionary[PdfNames.Folders] = ((PdfCosObject)folders.ExtractDomain);
                    }
                    else
                    {
                        dictionary[PdfNames.Folders] = (PdfCosObject)null;
                    }
                }
            }
        }
    }
}
