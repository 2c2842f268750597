/*
 * Walks a content stream operator by operator and copies into a new stream only the part that lies
 * inside a marked-content section whose optional content properties dictionary has a given /Name,
 * while gathering resource entries into a resource dictionary. HandleOperator keeps the graphics
 * state stack and the text-object flag current for every operator. It writes operators to
 * sessionList only while the marked-content depth counter is positive. On entering the matching
 * BDC it first replays the saved graphics states as state operators plus q, and the matching EMC
 * emits the balancing Q operators. FormatMemory must be set before parsing, and DisconnectDomain
 * and OrderCondition give the results afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// A content parser that re-emits the selected marked-content section instead of rendering it;
    /// the base class supplies the graphics state stack, the resource context and the shared
    /// Handle* state updates.
    /// </summary>
    internal class DiskEditor : PdfContentParser
    {
        /// <summary>
        /// Layer name to match; it is compared with the /Name entry of the dictionary found through
        /// the /OC properties operand of BDC, so it must be set before parsing starts.
        /// </summary>
        private string nameHandle;

        /// <summary>
        /// Output stream that collects the copied operators, the replayed state and the inline
        /// image bytes.
        /// </summary>
        private PdfBlockStream sessionList;
        /// <summary>
        /// Resource dictionary for the output, whose entries point at the per-category dictionaries
        /// below; those dictionaries are filled in place as operators name resources.
        /// </summary>
        private PdfCosDictionary generatorID;
        private PdfCosDictionary lineList;
        private PdfCosDictionary activeLine;
        private PdfCosDictionary nextTimer;
        private PdfCosDictionary containerPosition;
        private PdfCosDictionary valuesHeader;
        private PdfCosDictionary handlerHeader;
        private PdfCosDictionary rootPropStore;

        /// <summary>
        /// Writer over sessionList, used when COS objects such as operands and inline image
        /// dictionaries are serialised into the output; it keeps the stream it was given in the
        /// constructor.
        /// </summary>
        private BookmarkCollection outputEnabled;

        /// <summary>
        /// Marked-content nesting depth inside the matched section: zero outside it, one right
        /// after the matching BDC, and higher for each nested BMC or BDC.
        /// </summary>
        private int keywordsHandle;
        /// <summary>
        /// True between BT and ET, so that a section entered or left in the middle of a text object
        /// can open or close one in the output.
        /// </summary>
        private bool containerID;

        /// <summary>
        /// Starts from a fresh graphics state.
        /// </summary>
        internal DiskEditor() : this(new PdfGraphicsState())
        {
        }

        /// <summary>
        /// Sets up an empty output stream, a depth of zero and a resource dictionary with empty
        /// XObject, Font, ColorSpace, ExtGState, Shading, Pattern and Properties sub-dictionaries.
        /// </summary>
        internal DiskEditor(PdfGraphicsState currentAddress) : base(currentAddress)
        {
            sessionList = new PdfBlockStream();
            // Serialised objects go to the same stream as the raw operator text, so the two stay
            // in order.
            outputEnabled = new BookmarkCollection(0, sessionList, new DeviceSet(), false);

            keywordsHandle = 0;
            containerID = false;

            lineList = new PdfCosDictionary();
            activeLine = new PdfCosDictionary();
            nextTimer = new PdfCosDictionary();
            containerPosition = new PdfCosDictionary();
            valuesHeader = new PdfCosDictionary();
            handlerHeader = new PdfCosDictionary();
            rootPropStore = new PdfCosDictionary();

            // The category dictionaries are linked by reference, so later additions to lineList,
            // activeLine and the others show up in generatorID without any further step.
            generatorID = new PdfCosDictionary();
            generatorID[PdfNames.XObject] = lineList;
            generatorID[PdfNames.Font] = activeLine;
            generatorID[PdfNames.ColorSpace] = nextTimer;
            generatorID[PdfNames.ExtGState] = containerPosition;
            generatorID[PdfNames.Shading] = valuesHeader;
            generatorID[PdfNames.Pattern] = handlerHeader;
            generatorID[PdfNames.Properties] = rootPropStore;
        }

        /// <summary>
        /// Optional content layer name to extract, including whatever form the /Name entry uses.
        /// </summary>
        internal string FormatMemory
        {
            get { return nameHandle; }
            set { nameHandle = value; }
        }

        /// <summary>
        /// Copied content stream; replacing it does not redirect outputEnabled, which still writes
        /// to the stream created in the constructor.
        /// </summary>
        internal PdfBlockStream DisconnectDomain
        {
            get { return sessionList; }
            set { sessionList = value; }
        }

        /// <summary>
        /// Collected resource dictionary; a replacement dictionary is not linked to the category
        /// dictionaries that HandleOperator fills.
        /// </summary>
        internal PdfCosDictionary OrderCondition
        {
            get { return generatorID; }
            set { generatorID = value; }
        }

        /// <summary>
        /// Applies one operator to the graphics state and, while inside the matched section, writes
        /// it back out; numeric operands arrive with their count in doubleOperands[0] and the
        /// values from index 1.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // State in effect before this operator; the branches below change it in place.
            PdfGraphicsState a = graphicsState.Peek();

            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes a copy, so later changes leave the saved state as it was for the replay
                // on entry.
                graphicsState.Push(new PdfGraphicsState(a));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                PdfGraphicsState am = graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Form and image XObjects are recorded only when drawn inside the section, since
                // only then is the Do written.
                if (keywordsHandle > 0)
                {
                    PdfCosName b = objectOperands[0] as PdfCosName;
                    PdfCosStream c = FindXObjectInResources((context as PdfCosDictionary), b);
                    if (c != null)
                    {
                        lineList[b] = c;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                containerID = true;
                // The text matrix starts as a copy of the current CTM, and that matrix is what
                // gets replayed as Tm if the section begins inside this text object.
                a.Tm = new PdfMatrix(a.CTM);
            }
            else if (op == PdfContentStreamOperatorType.EndText)
            {
                containerID = false;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(a);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // Fonts are recorded even outside the section, because the replay on entry can
                // emit a Tf that names the current font.
                PdfCosName b = objectOperands[0] as PdfCosName;
                PdfCosDictionary c = FindFontInResources((context as PdfCosDictionary), b);
                if (c != null)
                {
                    activeLine[b] = c;
                }
                // Index 1 holds the size because index 0 is the operand count: for "/F1 12 Tf"
                // doubleOperands is {1, 12}, so FontSize becomes 12 and FontDictionaryID becomes
                // "/F1".
                a.FontSize = doubleOperands[1];
                a.FontDictionaryID = b.Value;
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName b = objectOperands[0] as PdfCosName;
                PdfCosDictionary c = FindExtGStateInResources((context as PdfCosDictionary), b);
                if (c != null)
                {
                    containerPosition[b] = c;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // The named space is kept as an ID so the state replay can write it again; device
                // spaces need no resource entry, and only other names are looked up and recorded.
                HandleSetStrokeColorSpace(a, (context as PdfCosDictionary), objectOperands[0] as PdfCosName);

                PdfCosName csDictionaryName = objectOperands[0] as PdfCosName;
                a.StrokeColorSpaceID = csDictionaryName.Value;

                if ((csDictionaryName.Value != "/DeviceRGB") && (csDictionaryName.Value != "/DeviceCMYK") && (csDictionaryName.Value != "/DeviceGray"))
                {
                    PdfCosObject b = FindColorSpaceInResources((context as PdfCosDictionary), csDictionaryName);
                    if (b != null)
                    {
                        nextTimer[csDictionaryName] = b;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(a, (context as PdfCosDictionary), objectOperands[0] as PdfCosName);

                PdfCosName csDictionaryName = objectOperands[0] as PdfCosName;
                a.FillColorSpaceID = csDictionaryName.Value;

                if ((csDictionaryName.Value != "/DeviceRGB") && (csDictionaryName.Value != "/DeviceCMYK") && (csDictionaryName.Value != "/DeviceGray"))
                {
                    PdfCosObject b = FindColorSpaceInResources((context as PdfCosDictionary), csDictionaryName);
                    if (b != null)
                    {
                        nextTimer[csDictionaryName] = b;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // Shadings, like XObjects, are recorded only when painted inside the section.
                if (keywordsHandle > 0)
                {
                    PdfCosName b = objectOperands[0] as PdfCosName;
                    PdfCosDictionary c = FindShadingInResources((context as PdfCosDictionary), b);
                    if (c != null)
                    {
                        valuesHeader[b] = c;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // Reads the inline image dictionary from the input; the dictionary is parsed for
                // every BI so the image data is always consumed, but only copied while inside the
                // section.
                PdfCosDictionary a2 = this.wrapperCount.ShowControl(this.workBuffer, 0L, 0);

                if (keywordsHandle > 0)
                {
                    // The BI keyword, the dictionary and ID are rebuilt in the output, because the
                    // generic write at the end skips BeginImage.
                    RegistryDictionary.HideStream(sessionList, "\nBI\n");
                    a2.CleanToolbox(this.outputEnabled, 0L);
                    RegistryDictionary.HideStream(sessionList, "\nID");
                }

                // Consumes the single delimiter byte after ID; a CR followed by LF is taken as one
                // delimiter so the LF is not read as image data.
                int t = this.wrapperCount.HideStream.ReadByte();
                if (keywordsHandle > 0)
                {
                    sessionList.WriteByte((byte)t);
                }
                if (t == '\x000D')
                {
                    if (this.wrapperCount.HideStream.Peek() == '\x000A')
                    {
                        t = this.wrapperCount.HideStream.ReadByte();
                        if (keywordsHandle > 0)
                        {
                            sessionList.WriteByte((byte)t);
                        }
                    }
                }

                // Expected data size in bytes; it stays zero when it cannot be worked out from
                // these parameters, and the end is then found by scanning for EI.
                long length = 0;

                int width = a2.AttachControl(PdfNames.W, 0);
                int height = a2.AttachControl(PdfNames.H, 0);
                int bits = a2.AttachControl("/BPC", 0);
                string colorSpace = a2.ExtractRegistry("/CS", "/Mask");
                // Sizes are known only for 8-bit RGB, CMYK or Gray and 1-bit Gray or Mask, with
                // Mask used when /CS is absent; for example 8-bit RGB at 100 by 50 gives 15000
                // bytes.
                if (width != 0 && height != 0 && bits != 0)
                {
                    if (bits == 8)
                    {
                        if (colorSpace == "/RGB")
                        {
                            length = (long)width * height * 3;
                        }
                        else if (colorSpace == "/CMYK")
                        {
                            length = (long)width * height * 4;
                        }
                        else if (colorSpace == "/Gray")
                        {
                            length = (long)width * height;
                        }
                    }
                    if (bits == 1)
                    {
                        if (colorSpace == "/Gray" || colorSpace == "/Mask")
                        {
                            // One-bit rows are padded to whole bytes: width 10 and height 3 gives
                            // (10 + 7) / 8 = 2 bytes per row, so 6 bytes.
                            length = (((long)width + 7) / 8) * height;
                        }
                    }
                }

                int count;
                if (length > 0)
                {
                    // Copies the known length in chunks of at most 4096 bytes and stops early if
                    // the input ends first.
                    byte[] buffer = new byte[(int)Math.Min(length, 4096L)];
                    long remaining = length;
                    while (remaining > 0)
                    {
                        count = this.wrapperCount.HideStream.Read(buffer, 0, (int)Math.Min(remaining, (long)buffer.Length));
                        if (count <= 0)
                        {
                            break;
                        }

                        if (keywordsHandle > 0)
                        {
                            sessionList.Write(buffer, 0, count);
                        }
                        remaining -= count;
                    }
                }
                else
                {
                    // Without a known length, scanning starts at the first data byte, which is
                    // read and copied here.
                    t = this.wrapperCount.HideStream.ReadByte();
                    if (keywordsHandle > 0)
                    {
                        sessionList.WriteByte((byte)t);
                    }
                }

                // count now holds the byte before t, and starts at zero.
                count = 0;
                while (t != -1)
                {
                    if (t == 'E')
                    {
                        t = this.wrapperCount.HideStream.ReadByte();
                        if (keywordsHandle > 0)
                        {
                            sessionList.WriteByte((byte)t);
                        }
                        if (t == 'I')
                        {
                            if (IconSettings.DeleteQueue(this.wrapperCount.HideStream.Peek()))
                            {
                                // EI ends the image only when the byte after it passes
                                // IconSettings.DeleteQueue and the byte before the E either passes
                                // the same check or is '>' or '~'.
                                if (IconSettings.DeleteQueue(count) || count == '>' || count == '~')
                                {
                                    if (keywordsHandle > 0)
                                    {
                                        sessionList.WriteByte((byte)'\n');
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    count = t;
                    t = this.wrapperCount.HideStream.ReadByte();
                    if (keywordsHandle > 0)
                    {
                        sessionList.WriteByte((byte)t);
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                HandleSetStrokeColor(a, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    PdfCosName b = objectOperands[0] as PdfCosName;
                    PdfCosDictionary c = FindPatternInResources((context as PdfCosDictionary), b);
                    if (c != null)
                    {
                        handlerHeader[b] = c;
                    }
                    a.StrokePatternColorID = b.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(a, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    PdfCosName b = objectOperands[0] as PdfCosName;
                    PdfCosDictionary c = FindPatternInResources((context as PdfCosDictionary), b);
                    if (c != null)
                    {
                        handlerHeader[b] = c;
                    }
                    a.FillPatternColorID = b.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(a, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                // Any BDC inside the section deepens the nesting, whether or not it names the
                // layer.
                bool writePressedKeys = keywordsHandle > 0;

                PdfCosDictionary oc = null;
                PdfCosName a3 = objectOperands[0] as PdfCosName;
                PdfCosName a2 = objectOperands[1] as PdfCosName;
                if (a2 != null)
                {
                    oc = FindPropertyInResources((context as PdfCosDictionary), a2);
                }

                // The second operand is looked up as a properties resource, and only an /OC tag
                // whose dictionary's /Name equals nameHandle starts copying.
                if ((a3.Value == "/OC") && (oc != null))
                {
                    if (oc.ExtractRegistry("/Name", string.Empty) == this.nameHandle)
                    {
                        writePressedKeys = true;

                        // On first entry only, the state that applies at this point is written
                        // ahead of the section, so the fragment renders as it did in place.
                        if (keywordsHandle == 0)
                        {
                            RegistryDictionary.HideStream(sessionList, "\n");

                            // Popping everything and inserting each at the front leaves list1
                            // ordered from the bottom of the stack to the current top.
                            int count = graphicsState.Count;
                            List<PdfGraphicsState> list1 = new List<PdfGraphicsState>();
                            while (graphicsState.Count > 0)
                            {
                                list1.Insert(0, graphicsState.Pop());
                            }

                            // Each saved level except the current one is written as its state
                            // followed by q, recreating the nesting that the EMC branch later
                            // closes with Q.
                            for (int i = 0; i < (count - 1); i++)
                            {
                                UnregisterAssistant(sessionList, list1[i]);
                                RegistryDictionary.HideStream(sessionList, "q\n");
                            }

                            // Pushing from the bottom up puts the stack back exactly as it was.
                            for (int i = 0; i < list1.Count; i++)
                            {
                                graphicsState.Push(list1[i]);
                            }

                            // The current state is written last and without q, since it is the one
                            // active inside the section.
                            UnregisterAssistant(sessionList, a);

                            // If the section starts inside a text object, BT is reopened together
                            // with the font, rendering mode and text matrix so the text operators
                            // that follow stay valid.
                            if (containerID)
                            {
                                RegistryDictionary.HideStream(sessionList, "BT\n");

                                if (!string.IsNullOrEmpty(a.FontDictionaryID))
                                {
                                    RegistryDictionary.HideStream(sessionList, a.FontDictionaryID + " ");
                                    RegistryDictionary.DeployContext((Stream)sessionList, new double[] { a.FontSize });
                                    RegistryDictionary.HideStream(sessionList, "Tf\n");
                                }

                                RegistryDictionary.ShowControl(sessionList, new long[] { (int)a.TextRenderingMode });
                                RegistryDictionary.HideStream(sessionList, "Tr\n");
                                RegistryDictionary.DeployContext((Stream)sessionList, new double[] { a.Tm.M11, a.Tm.M12, a.Tm.M21, a.Tm.M22, a.Tm.TX, a.Tm.TY });
                                RegistryDictionary.HideStream(sessionList, "Tm\n");
                            }
                        }
                    }
                }

                // The depth becomes 1 on the matching BDC, so the generic write below copies this
                // BDC itself.
                if (writePressedKeys == true)
                {
                    keywordsHandle++;
                }

                // Property lists are recorded only once inside the section.
                if ((keywordsHandle > 0) && (oc != null))
                {
                    rootPropStore[a2] = oc;
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                // Untagged nested sections add depth only inside the matched one, so that their
                // EMC does not close it early.
                if (keywordsHandle > 0)
                {
                    keywordsHandle++;
                }
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // Depth 1 means this EMC closes the matched section: an open text object is ended,
                // EMC is written, and one Q is added for each q written on entry.
                if (keywordsHandle == 1)
                {
                    if (containerID)
                    {
                        RegistryDictionary.HideStream(sessionList, "ET\n");
                    }
                    RegistryDictionary.HideStream(sessionList, "\nEMC\n");
                    // graphicsState.Count - 1 matches the number of q written on entry as long as
                    // the q and Q between them balanced.
                    for (int i = 0; i < (graphicsState.Count - 1); i++)
                    {
                        RegistryDictionary.HideStream(sessionList, "Q\n");
                    }
                }
                // The depth is lowered before the generic write, so the closing EMC is not written
                // a second time and nested EMCs still are.
                if (keywordsHandle > 0)
                {
                    keywordsHandle--;
                }
            }

            // Every operator other than BI is re-serialised here while inside the section, with
            // operands first and the operator name last.
            if ((keywordsHandle > 0) && (op != PdfContentStreamOperatorType.BeginImage))
            {
                string c;

                // For SCN and scn the colour components come before the pattern name, as PDF
                // requires; other operators write name operands first and then the numbers.
                if ((op == PdfContentStreamOperatorType.SetStrokeColorN) || (op == PdfContentStreamOperatorType.SetFillColorN))
                {
                    if (doubleOperands[0] > 0)
                    {
                        RegistryDictionary.DeployContext((Stream)sessionList, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(this.outputEnabled, 0L);
                        sessionList.WriteByte((byte)32);
                    }
                }
                else
                {
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(this.outputEnabled, 0L);
                        sessionList.WriteByte((byte)32);
                    }
                    if (doubleOperands[0] > 0)
                    {
                        RegistryDictionary.DeployContext((Stream)sessionList, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                }

                // The operator is turned back into its keyword text and ended with a newline.
                c = PdfContentStreamOperator.ChangePath(op);
                RegistryDictionary.HideStream(sessionList, c + "\n");
            }
        }

        /// <summary>
        /// Writes one saved graphics state as content operators: CTM, line cap, line join, line
        /// width, miter limit, stroke and fill colour spaces and colours, and dash, followed by an
        /// empty BT...ET block that sets the font, rendering mode and text matrix.
        /// </summary>
        private void UnregisterAssistant(Stream currentAddress, PdfGraphicsState nextLine)
        {
            MemoryInvoker.SaveOutline(currentAddress, nextLine.CTM.M11, nextLine.CTM.M12, nextLine.CTM.M21, nextLine.CTM.M22, nextLine.CTM.TX, nextLine.CTM.TY);
            MemoryInvoker.ChangeToolbar(currentAddress, (int)nextLine.LineCap);
            MemoryInvoker.NavigateAction(currentAddress, (int)nextLine.LineJoin);
            MemoryInvoker.ReplaceConfig(currentAddress, nextLine.LineWidth);
            MemoryInvoker.IncreaseFile(currentAddress, nextLine.MiterLimit);

            MemoryInvoker.ListForm(currentAddress, nextLine.StrokeColorSpaceID);
            // A Pattern space is detected either by its ID or by the resolved space's type, and it
            // takes the variant of the call that also receives the pattern name.
            if ((nextLine.StrokeColorSpaceID == "/Pattern") || ((nextLine.StrokeColorSpace != null) && (nextLine.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)))
            {
                MemoryInvoker.UpdateProject(currentAddress, nextLine.StrokeColorSpace, nextLine.StrokePatternColorID, nextLine.StrokeColor, 0, nextLine.StrokeColor.Length);
            }
            else
            {
                MemoryInvoker.CopyAssembly(currentAddress, nextLine.StrokeColorSpace, nextLine.StrokeColor, 0, nextLine.StrokeColor.Length);
            }

            MemoryInvoker.RebuildProcess(currentAddress, nextLine.FillColorSpaceID);
            if ((nextLine.FillColorSpaceID == "/Pattern") || ((nextLine.FillColorSpace != null) && (nextLine.FillColorSpace.Type == PdfColorSpaceType.Pattern)))
            {
                MemoryInvoker.UncheckDevice(currentAddress, nextLine.FillColorSpace, nextLine.FillPatternColorID, nextLine.FillColor, 0, nextLine.FillColor.Length);
            }
            else
            {
                MemoryInvoker.DeleteFunction(currentAddress, nextLine.FillColorSpace, nextLine.FillColor, 0, nextLine.FillColor.Length);
            }

            MemoryInvoker.OrderEmulator(currentAddress, nextLine.DashPattern, nextLine.DashPhase);

            // Tf, Tr and Tm are valid only inside a text object, so they are written within their
            // own BT and ET.
            RegistryDictionary.HideStream(currentAddress, "BT\n");

            if (!string.IsNullOrEmpty(nextLine.FontDictionaryID))
            {
                RegistryDictionary.HideStream(currentAddress, nextLine.FontDictionaryID + " ");
                RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine.FontSize });
                RegistryDictionary.HideStream(currentAddress, "Tf\n");
            }

            RegistryDictionary.ShowControl(currentAddress, new long[] { (int)nextLine.TextRenderingMode });
            RegistryDictionary.HideStream(currentAddress, "Tr\n");
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine.Tm.M11, nextLine.Tm.M12, nextLine.Tm.M21, nextLine.Tm.M22, nextLine.Tm.TX, nextLine.Tm.TY });
            RegistryDictionary.HideStream(currentAddress, "Tm\n");
            RegistryDictionary.HideStream(currentAddress, "ET\n");
        }
    }
}
