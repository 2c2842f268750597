/*
 * Extracts content from one PDF page by reading the streams in its Contents array and passing
 * their decoded bytes to content parsers, then mapping the coordinates those parsers report
 * through MenuInvoker with the page. Visual objects and text fragments come from one parse over
 * all streams concatenated into a single buffer. Images, the optional-content group and
 * SearchBuilder instead feed the streams to a parser one at a time. The text methods build on one
 * another: ExtractFragments produces positioned fragments; ExtractText and ExtractTextLines decide
 * line breaks and spaces from fragment corners and font size; SearchText builds a page string the
 * same way and maps matches back to glyphs; ExtractWords is a regex search over that string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Provides the API for the extracting the page content.
    /// </summary>
    public class PdfContentExtractor
    {
        /// <summary>
        /// Page whose ContentStreamContainer dictionary supplies the Contents, Resources, boxes and
        /// rotation that every method reads.
        /// </summary>
        private PdfPage page;
        /// <summary>
        /// Created once per extractor and handed as SaveStore to the visual-object and
        /// text-fragment parse contexts, so those parses share one collection, which the Encodings
        /// property exposes.
        /// </summary>
        private PdfEncodingCollection encodings;
        /// <summary>
        /// Multiplier on a fragment's TransformedFontSize for the new-line test. At size 10 the
        /// vertical corner difference must exceed 3.0. Used by ExtractText, ExtractTextLines and
        /// SearchText.
        /// </summary>
        private double lineBreaksAddition = 0.3;
        /// <summary>
        /// Multiplier on TransformedFontSize for inserting a space between fragments on one line.
        /// At size 10 the horizontal gap must exceed 1.28. The same value is passed to
        /// PdfTextLine.BuildLineText.
        /// </summary>
        private double addSpacesBoundry = 0.128;

        /// <summary>
        /// Parses every stream of the Contents array with a plain PdfContentParser, one stream at a
        /// time. It returns nothing and does not keep the parser, and it does not save or restore
        /// the raw stream positions as the other methods do.
        /// </summary>
        internal void SearchBuilder()
        {
            // Only an array-valued Contents entry is handled. If the entry is missing or holds any
            // other object, the method does nothing.
            PdfCosArray sa = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (sa != null)
            {
                PdfContentParser cp = new PdfContentParser();

                int i = 0;
                while (i < sa.Length)
                {
                    PdfCosStream str = sa[i] as PdfCosStream;
                    // Array elements that are not streams are skipped.
                    if (str != null)
                    {
                        cp.ParseContent(str.DecodedStream, false, false);
                    }
                    ++i;
                }
                // HandleEndParsing is called once, after all streams, not once per stream.
                cp.HandleEndParsing();
            }
        }

        /// <summary>
        /// Stores the page and creates an empty encoding collection. No content is read until an
        /// Extract or Search method runs.
        /// </summary>
        public PdfContentExtractor(PdfPage page)
        {
            this.page = page;
            encodings = new PdfEncodingCollection();
        }

        /// <summary>
        /// Gets the encodings.
        /// </summary>
        public PdfEncodingCollection Encodings
        {
            get
            {
                return encodings;
            }
        }

        /// <summary>
        /// Extracts the color spaces.
        /// </summary>
        public PdfColorSpaceCollection ExtractColorSpaces()
        {
            // One entry per key of the Resources ColorSpace dictionary, in key enumeration order.
            // A missing Resources or ColorSpace dictionary gives an empty collection.
            List<PdfColorSpace> colorSpaces = new List<PdfColorSpace>();
            PdfCosDictionary resources = page.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources != null)
            {
                PdfCosDictionary cs = resources[PdfNames.ColorSpace] as PdfCosDictionary;
                if (cs != null)
                {
                    foreach (string n in cs.Keys)
                    {
                        PdfColorSpace s = PdfColorSpace.CreateFromCosColorSpace(cs[n]);
                        colorSpaces.Add(s);
                    }
                }
            }
            return new PdfColorSpaceCollection(colorSpaces);
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">The image data is included in search.</param>
        /// <returns>Returns visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData)
        {
            // Delegates with keepGraphicContainers set to false.
            return ExtractVisualObjects(includeImageData, false);
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">The image data is included in search.</param>
        /// <param name="keepGraphicContainers">if set to <c>true</c> the graphic containers are returned in <see cref="T:Mivoza.Pdf.Content.PdfFormXObjectVisualObject"/> objects.</param>
        /// <returns>Returns visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers)
        {
            // A fresh context is created per call, so no context settings carry over between
            // calls.
            return ExtractVisualObjects(includeImageData, keepGraphicContainers, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the visual objects from the page.
        /// </summary>
        /// <param name="includeImageData">The image data is included in search.</param>
        /// <param name="keepGraphicContainers">if set to <c>true</c> the graphic containers are returned in <see cref="T:Mivoza.Pdf.Content.PdfFormXObjectVisualObject"/> objects.</param>
        /// <param name="context">The context.</param>
        /// <returns>Returns visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // This empty collection is what the caller gets when Contents is not an array.
            PdfVisualObjectCollection objects = new PdfVisualObjectCollection(new List<PdfVisualObject>());
            PdfCosArray sa = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (sa != null)
            {
                // MenuScope is the parser used for visual objects. Its result list is read back
                // from OpenForm after parsing.
                MenuScope ss = new MenuScope(this.page, -1);

                // The context's BatchBuildConnection gets the page dictionary, the shared
                // encodings and both flags before it is attached to the parser, so this call
                // changes the caller's context object.
                context.BatchBuildConnection.ShowReference = page.ContentStreamContainer;
                context.BatchBuildConnection.SaveStore = encodings;
                context.BatchBuildConnection.BatchBuildEmulator = includeImageData;
                context.BatchBuildConnection.ShowBitmap = keepGraphicContainers;
                ss.Context = context.BatchBuildConnection;

                // All streams go into one buffer so that a single ParseContent call covers the
                // whole page. The PDF format treats a Contents array as one concatenated stream,
                // so graphics state can span stream boundaries.
                PdfBlockStream wp = new PdfBlockStream();

                for (int i = 0; i < sa.Length; i++)
                {
                    PdfCosStream cu = sa[i] as PdfCosStream;
                    if (cu != null)
                    {
                        // The raw InternalStream position is saved before reading DecodedStream
                        // and restored afterward, leaving the cos stream positioned as it was.
                        long bc = cu.InternalStream.Position;
                        cu.DecodedStream.WriteTo(wp);
                        cu.InternalStream.Position = bc;
                        // A line feed (byte 10) after each stream keeps the last token of one
                        // stream from running into the first token of the next, for example "Q"
                        // and "q" becoming "Qq".
                        wp.WriteByte(10);
                    }
                }

                // Writing left the buffer at its end, so it is rewound before parsing.
                wp.Position = 0;
                ss.ParseContent(wp, true, true);

                // Coordinates reported by the parser are mapped in place before the list is
                // wrapped in the result collection.
                TransformVisualObjects(ss.OpenForm);

                objects = new PdfVisualObjectCollection(ss.OpenForm);
            }
            return objects;
        }

        /// <summary>
        /// Replaces each corner or point with MenuInvoker.GenerateEmulator applied with this page.
        /// It recurses into form XObjects, so every nested object is mapped as well. Objects of any
        /// other type pass through unchanged.
        /// </summary>
        private void TransformVisualObjects(IList<PdfVisualObject> visualObjects)
        {

            for (int i = 0; i < visualObjects.Count; i++)
            {
                if (visualObjects[i].Type == PdfVisualObjectType.Image)
                {

                    // The 'as' casts rely on each object's Type value matching its runtime class;
                    // a mismatch would give null here.
                    PdfImageVisualObject imo = visualObjects[i] as PdfImageVisualObject;
                    for (int j = 0; j < imo.Image.ImageCorners.Length; j++)
                    {
                        imo.Image.ImageCorners[j] = MenuInvoker.GenerateEmulator(imo.Image.ImageCorners[j], this.page);
                    }

                }
                else if (visualObjects[i].Type == PdfVisualObjectType.FormXObject)
                {

                    PdfFormXObjectVisualObject formxo = visualObjects[i] as PdfFormXObjectVisualObject;
                    for (int j = 0; j < formxo.FormXObjectCorners.Length; j++)
                    {
                        formxo.FormXObjectCorners[j] = MenuInvoker.GenerateEmulator(formxo.FormXObjectCorners[j], this.page);
                    }
                    //also need to re-calc points of the objects within Form
                    TransformVisualObjects(formxo.VisualObjects);
                }
                else if (visualObjects[i].Type == PdfVisualObjectType.Text)
                {

                    PdfTextFragment tf = (visualObjects[i] as PdfTextVisualObject).TextFragment;
                    for (int j = 0; j < tf.Glyphs.Count; j++)
                    {
                        PdfTextGlyph q = tf.Glyphs[j];
                        for (int k = 0; k < q.GlyphCorners.Length; k++)
                        {
                            q.GlyphCorners[k] = MenuInvoker.GenerateEmulator(q.GlyphCorners[k], this.page);
                        }
                    }
                    // Fragment corners are rebuilt from the mapped glyphs: corners 0 and 3 come
                    // from the first glyph and corners 1 and 2 from the last, so the box spans all
                    // glyphs. A fragment with no glyphs keeps its corners as they were.
                    if (tf.Glyphs.Count > 0)
                    {
                        tf.FragmentCorners[0] = tf.Glyphs[0].GlyphCorners[0];
                        tf.FragmentCorners[1] = tf.Glyphs[tf.Glyphs.Count - 1].GlyphCorners[1];
                        tf.FragmentCorners[2] = tf.Glyphs[tf.Glyphs.Count - 1].GlyphCorners[2];
                        tf.FragmentCorners[3] = tf.Glyphs[0].GlyphCorners[3];
                    }
                }
                else if (visualObjects[i].Type == PdfVisualObjectType.Path)
                {
                    PdfPathVisualObject pvo = visualObjects[i] as PdfPathVisualObject;
                    for (int m = 0; m < pvo.PathItems.Count; m++)
                    {
                        // Items whose Points is null are skipped here, but a Rectangle item is
                        // still read below as having at least two points.
                        if (pvo.PathItems[m].Points != null)
                        {
                            for (int n = 0; n < pvo.PathItems[m].Points.Length; n++)
                            {
                                pvo.PathItems[m].Points[n] = MenuInvoker.GenerateEmulator(pvo.PathItems[m].Points[n], this.page);
                            }
                        }
                        // Rectangle items are normalized so that point 0 holds the minimum X and Y
                        // and point 1 the maximum. For example, (100,50),(20,80) becomes
                        // (20,50),(100,80), whatever order the mapping left them in.
                        if (pvo.PathItems[m].Type == PdfPathItemType.Rectangle)
                        {

                            PdfPoint ll = new PdfPoint(Math.Min(pvo.PathItems[m].Points[0].X, pvo.PathItems[m].Points[1].X), Math.Min(pvo.PathItems[m].Points[0].Y, pvo.PathItems[m].Points[1].Y));
                            PdfPoint ur = new PdfPoint(Math.Max(pvo.PathItems[m].Points[0].X, pvo.PathItems[m].Points[1].X), Math.Max(pvo.PathItems[m].Points[0].Y, pvo.PathItems[m].Points[1].Y));

                            pvo.PathItems[m].Points[0] = ll;
                            pvo.PathItems[m].Points[1] = ur;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the images from the page.
        /// </summary>
        /// <param name="includeImageData">The image data is included in search.</param>
        /// <returns>Returns visual image objects.</returns>
        public PdfVisualImageCollection ExtractImages(bool includeImageData)
        {
            // Returned empty when Contents is not an array.
            PdfVisualImageCollection images = new PdfVisualImageCollection(new List<PdfVisualImage>());

            PdfCosArray sa = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (sa != null)
            {
                // ReferenceSite collects the images. QuoteStream receives includeImageData and
                // Context receives the page dictionary.
                ReferenceSite sp = new ReferenceSite();
                sp.QuoteStream = includeImageData;
                sp.Context = page.ContentStreamContainer;

                int i = 0;
                long l;

                // Unlike visual and text extraction, each stream is parsed separately, with no
                // separator bytes between streams.
                while (i < sa.Length)
                {
                    PdfCosStream str = sa[i] as PdfCosStream;
                    if (str != null)
                    {
                        l = str.InternalStream.Position;
                        sp.ParseContent(str.DecodedStream, false, false);
                        str.InternalStream.Position = l;
                    }
                    ++i;
                }
                // Signals the end once all streams have been fed.
                sp.HandleEndParsing();

                // Each collected image's corners are mapped with the page after parsing finishes.
                // The mapped list then becomes the result.
                for (int m = 0; m < sp.FormatView.Count; m++)
                {
                    for (int n = 0; n < sp.FormatView[m].ImageCorners.Length; n++)
                    {
                        sp.FormatView[m].ImageCorners[n] = MenuInvoker.GenerateEmulator(sp.FormatView[m].ImageCorners[n], page);
                    }
                }
                images = new PdfVisualImageCollection(sp.FormatView);
            }
            return images;
        }

        /// <summary>
        /// Extracts the optional content group.
        /// </summary>
        /// <param name="ocgName">Name of the ocg.</param>
        public PdfPageOptionalContent ExtractOptionalContentGroup(string ocgName)
        {
            // Stays null when Contents is not an array or the parse produced no bytes for the
            // group.
            PdfPageOptionalContent poc = null;

            PdfCosArray sa = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (sa != null)
            {
                // BuilderDesigner receives the group name through ToggleContext. After parsing,
                // FindDrive holds the output bytes and PrintCondition supplies the resources
                // dictionary.
                BuilderDesigner sp = new BuilderDesigner();
                sp.ToggleContext = ocgName;
                sp.Context = page.ContentStreamContainer;

                for (int i = 0; i < sa.Length; i++)
                {
                    PdfCosStream str = sa[i] as PdfCosStream;
                    if (str != null)
                    {
                        long l = str.InternalStream.Position;
                        sp.ParseContent(str.DecodedStream, false, false);
                        str.InternalStream.Position = l;
                    }
                }
                sp.HandleEndParsing();

                // An empty FindDrive gives null, not an empty optional-content object.
                if (sp.FindDrive.Length > 0)
                {
                    // Rewound so that FileTree.ShowControl reads FindDrive from its first byte.
                    sp.FindDrive.Position = 0;
                    PdfCosStream pcs = new PdfCosStream();
                    pcs.InternalStream = FileTree.ShowControl(sp.FindDrive);
                    // The Filter entry declares FlateDecode, which tells readers of this stream
                    // how to decode its InternalStream.
                    pcs[PdfNames.Filter] = PdfNames.FlateDecode;

                    // The new dictionary takes the page's MediaBox, CropBox and Rotate values, so
                    // its geometry follows the source page. Its content and resources come from
                    // the parse.
                    poc = new PdfPageOptionalContent(new PdfCosDictionary()
                    {
                        [PdfNames.Contents] = pcs,
                        [PdfNames.Resources] = sp.PrintCondition,
                        [PdfNames.MediaBox] = page.ContentStreamContainer[PdfNames.MediaBox],
                        [PdfNames.CropBox] = page.ContentStreamContainer[PdfNames.CropBox],
                        [PdfNames.Rotate] = page.ContentStreamContainer[PdfNames.Rotate]
                    });

                }
            }
            return poc;
        }

        /// <summary>
        /// Extracts the text fragments.
        /// </summary>
        public PdfTextFragmentCollection ExtractTextFragments()
        {
            // Uses a fresh context, so each call starts with default options.
            return ExtractTextFragments(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the text fragments.
        /// </summary>
        /// <param name="context">The context.</param>
        public PdfTextFragmentCollection ExtractTextFragments(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Uses ResourceQueue as the parser type, while ExtractText and ExtractTextLines use
            // SelectionSite.
            return ExtractFragments<ResourceQueue>(context);
        }

        /// <summary>
        /// Generic over the parser so that callers choose it. TParser is used through 'as' casts to
        /// PdfContentParser and SelectionSite, so it must be both; otherwise a cast yields null and
        /// the member access throws NullReferenceException.
        /// </summary>
        private PdfTextFragmentCollection ExtractFragments<TParser>(PdfContentExtractionContext context) where TParser : new()
        {
            PdfTextFragmentCollection fragments = new PdfTextFragmentCollection(new List<PdfTextFragment>());
            PdfCosArray sa = this.page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (sa != null)
            {
                // When VisualExtractionBounds is set, it is converted with
                // MenuInvoker.BatchBuildConnection and the page into StandardExtractionBounds
                // before parsing, so the parser sees both forms.
                if (context.ReduceTreeNode.DetachDockingPane != null)
                {
                    if (context.ReduceTreeNode.DetachDockingPane.VisualExtractionBounds != null)
                    {
                        context.ReduceTreeNode.DetachDockingPane.StandardExtractionBounds = MenuInvoker.BatchBuildConnection(context.ReduceTreeNode.DetachDockingPane.VisualExtractionBounds, this.page);
                    }
                }
                TParser cp = new TParser();

                // Writes the page dictionary and the shared encodings into the caller's context
                // before it is attached to the parser.
                context.ReduceTreeNode.ShowReference = this.page.ContentStreamContainer;
                context.ReduceTreeNode.SaveStore = encodings;

                (cp as PdfContentParser).Context = context.ReduceTreeNode;

                // Streams are concatenated with line-feed separators, as in ExtractVisualObjects,
                // so a single parse covers the page.
                PdfBlockStream wp = new PdfBlockStream();

                int i;
                long l;
                for (i = 0; i < sa.Length; i++)
                {
                    PdfCosStream str = sa[i] as PdfCosStream;
                    if (str != null)
                    {
                        l = str.InternalStream.Position;
                        str.DecodedStream.WriteTo(wp);
                        str.InternalStream.Position = l;
                        wp.WriteByte(10);
                    }
                }

                wp.Position = 0;
                (cp as PdfContentParser).ParseContent(wp, true, true);
                // When bounds are set, fragments left with no glyphs are removed. The loop runs
                // backward so that RemoveAt does not shift indexes not yet visited.
                if (context.ReduceTreeNode.DetachDockingPane != null)
                {
                    if (context.ReduceTreeNode.DetachDockingPane.VisualExtractionBounds != null)
                    {
                        for (int k = (cp as SelectionSite).AttachAssembly.Count - 1; k >= 0; k--)
                        {
                            if ((cp as SelectionSite).AttachAssembly[k].Glyphs.Count == 0)
                            {
                                (cp as SelectionSite).AttachAssembly.RemoveAt(k);
                            }
                        }
                    }
                }


                fragments = new PdfTextFragmentCollection((cp as SelectionSite).AttachAssembly);

                // CropBox falls back to MediaBox when absent. Its corner values and the page
                // Rotation are passed to MenuInvoker.GenerateEmulator for every glyph corner.
                PdfStandardRectangle cb = this.page.CropBox;
                if (cb == null)
                {
                    cb = this.page.MediaBox;
                }
                int r = this.page.Rotation;

                double ll_x = cb.LLX;
                double ll_y = cb.LLY;
                double ur_x = cb.URX;
                double ur_y = cb.URY;

                for (int j = 0; j < fragments.Count; j++)
                {
                    PdfTextFragment tf = fragments[j];
                    for (i = 0; i < tf.Glyphs.Count; i++)
                    {
                        PdfTextGlyph q = tf.Glyphs[i];
                        for (int k = 0; k < q.GlyphCorners.Length; k++)
                        {
                            MenuInvoker.GenerateEmulator(q.GlyphCorners[k], ll_x, ll_y, ur_x, ur_y, r);
                        }
                    }
                    // SplitProject runs on each fragment after all of its glyph corners have been
                    // processed.
                    tf.SplitProject();
                }
            }
            // Returned empty when Contents is not an array.
            return fragments;
        }

        /// <summary>
        /// Extracts the text.
        /// </summary>
        public string ExtractText()
        {
            return ExtractText(new PdfContentExtractionContext());
        }


        /// <summary>
        /// Extracts the text.
        /// </summary>
        /// <param name="context">The context.</param>
        public string ExtractText(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            StringBuilder result = new StringBuilder();

            PdfTextFragmentCollection fragments = ExtractFragments<SelectionSite>(context);

            int i = 0;
            while (i < fragments.Count)
            {
                // The first fragment never gets a separator in front of it.
                if (i > 0)
                {
                    bool newLine = false;
                    // A break needs both the corner-0 and corner-3 vertical differences to exceed
                    // size × 0.3. For example, at size 10, Y values 700 and 686 differ by 14,
                    // which is more than 3, so "\r\n" is written.
                    if (Math.Abs(fragments[i - 1].FragmentCorners[0].Y - fragments[i].FragmentCorners[0].Y) > fragments[i].TransformedFontSize * lineBreaksAddition)
                    {
                        if (Math.Abs(fragments[i - 1].FragmentCorners[3].Y - fragments[i].FragmentCorners[3].Y) > fragments[i].TransformedFontSize * lineBreaksAddition) // different PdfTextFragments stay one on the other
                        {
                            result.Append("\r\n");
                            newLine = true;
                        }
                    }

                    // Without a new line, a space is added when the distance from the previous
                    // fragment's corner-2 X to this fragment's corner-0 X exceeds size × 0.128.
                    // For example, 100.0 to 102.0 at size 10 gives 2.0, more than 1.28, so a space
                    // is added unless the fragment already starts with one. Math.Abs means an
                    // overlap of the same size also counts.
                    if (!newLine && Math.Abs(fragments[i].FragmentCorners[0].X - fragments[i - 1].FragmentCorners[2].X) > fragments[i].TransformedFontSize * addSpacesBoundry) // different PdfTextFragments stay on the same line
                    {
                        if (fragments[i].Text.Length == 0 || fragments[i].Text[0] != ' ')
                        {
                            result.Append(" ");
                        }
                    }
                }
                result.Append(fragments[i].Text);
                i++;
            }

            return result.ToString();
        }

        /// <summary>
        /// Extracts the text lines.
        /// </summary>
        public PdfTextLineCollection ExtractTextLines()
        {
            return ExtractTextLines(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the text lines.
        /// </summary>
        /// <param name="context">The context.</param>
        public PdfTextLineCollection ExtractTextLines(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            List<PdfTextLine> lines = new List<PdfTextLine>();
            List<PdfTextFragment> linePdfTextFragments = new List<PdfTextFragment>();

            PdfTextFragmentCollection fragments = ExtractFragments<SelectionSite>(context);

            int i = 0;
            while (i < fragments.Count)
            {
                if (i > 0)
                {
                    // Uses the same two-corner test as ExtractText. When it passes, the current
                    // group is closed before this fragment is added, so the fragment opens the
                    // next line.
                    if (Math.Abs(fragments[i - 1].FragmentCorners[0].Y - fragments[i].FragmentCorners[0].Y) > fragments[i].TransformedFontSize * lineBreaksAddition)
                    {
                        if (Math.Abs(fragments[i - 1].FragmentCorners[3].Y - fragments[i].FragmentCorners[3].Y) > fragments[i].TransformedFontSize * lineBreaksAddition) // different PdfTextFragments stay one on the other
                        {
                            PdfTextLine line = new PdfTextLine();
                            line.TextFragments = new PdfTextFragmentCollection(linePdfTextFragments);
                            line.BuildLineText(addSpacesBoundry);

                            lines.Add(line);

                            // A new list is started rather than clearing the one just handed to
                            // the finished line.
                            linePdfTextFragments = new List<PdfTextFragment>();
                        }
                    }
                }

                linePdfTextFragments.Add(fragments[i]);
                i++;
            }

            // Flushes the last group. With no fragments at all, the collection is empty.
            if (linePdfTextFragments.Count > 0)
            {
                PdfTextLine line = new PdfTextLine();
                line.TextFragments = new PdfTextFragmentCollection(linePdfTextFragments);
                line.BuildLineText(addSpacesBoundry);

                lines.Add(line);
            }


            return new PdfTextLineCollection(lines);

        }

        /// <summary>
        /// Extracts the words.
        /// </summary>
        public PdfTextWordCollection ExtractWords()
        {
            return ExtractWords(new PdfContentExtractionContext());
        }


        /// <summary>
        /// Extracts the words.
        /// </summary>
        /// <param name="context">The context.</param>
        public PdfTextWordCollection ExtractWords(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Options are set to null while the search runs and restored afterward; they are then
            // applied below as a bounds filter on the found words.
            PdfTextExtractionOptions tbackup = context.TextExtractionOptions;
            context.TextExtractionOptions = null;
            // Matches runs of non-whitespace bounded by word boundaries. In "foo, bar" the matches
            // are "foo" and "bar": the greedy run backs off the comma because a boundary must
            // follow a word character. This regex path ignores case and whole-word options.
            PdfTextSearchResultCollection words = SearchText("(\\b[^\\s]+\\b)", PdfTextSearchOptions.RegExSearch, context);
            context.TextExtractionOptions = tbackup;

            List<PdfTextWord> visWords = new List<PdfTextWord>();

            for (int i = 0; i < words.Count; i++)
            {
                // Each match's text and its split fragments become one word.
                PdfTextWord pdfTextWord = new PdfTextWord(words[i].Text);
                pdfTextWord.TextFragments = words[i].TextFragments;
                visWords.Add(pdfTextWord);
            }

            if (context.TextExtractionOptions != null)
            {
                if (context.TextExtractionOptions.VisualExtractionBounds != null)
                {
                    PdfVisualRectangle bounds = context.TextExtractionOptions.VisualExtractionBounds;
                    int pointInRect = 0;
                    // Iterates backward so that RemoveAt does not skip words.
                    for (int i = visWords.Count - 1; i >= 0; i--)
                    {
                        pointInRect = 0;
                        for (int j = 0; j < visWords[i].WordCorners.Length; j++)
                        {
                            if (bounds.IsPointInRectangle(visWords[i].WordCorners[j]))
                            {
                                pointInRect++;
                                // With IncludePartialMatches, a single corner inside the bounds
                                // keeps the word, so counting stops there.
                                if (context.TextExtractionOptions.IncludePartialMatches)
                                {
                                    break;
                                }
                            }
                        }

                        if (pointInRect > 0 && context.TextExtractionOptions.IncludePartialMatches)
                        {
                            continue;
                        }

                        // Otherwise all four corners must lie inside: a word with three corners
                        // inside is removed.
                        if (pointInRect != 4)
                        {
                            visWords.RemoveAt(i);
                            continue;
                        }

                    }
                }
            }

            return new PdfTextWordCollection(visWords);
        }

        /// <summary>
        /// Extracts the content stream operators.
        /// </summary>
        /// <returns>Returns content stream operator collection.</returns>
        public PdfContentStreamOperatorCollection ExtractContentStreamOperators()
        {
            // PdfPageTransformer applies the page through EmulatorDictionary, and the operators
            // are read from its SaveOutline afterward.
            EmulatorDictionary ot = new EmulatorDictionary();

            PdfPageTransformer pt = new PdfPageTransformer(page);
            pt.ApplyTransform(ot);

            return ot.SaveOutline;
        }

        /// <summary>
        /// Searches the text.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfTextSearchResultCollection SearchText(string text)
        {
            // Defaults to a case-insensitive plain-text search.
            return SearchText(text, PdfTextSearchOptions.CaseInsensitiveSearch);
        }

        /// <summary>
        /// Searches the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="searchOptions">The search options.</param>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions)
        {
            // Creates a fresh context for this call.
            return SearchText(text, searchOptions, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Searches the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="searchOptions">The search options.</param>
        /// <param name="context">The context.</param>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            List<PdfTextSearchResult> results = new List<PdfTextSearchResult>();

            // The local named page shadows the field. It holds the virtual page text that matches
            // are searched in.
            StringBuilder page = new StringBuilder();
            PdfTextFragmentCollection fragments = ExtractTextFragments(context);

            // Holds the start offset of each fragment's text within the page string. The extra
            // last slot receives a sentinel that ends the lookup loop below.
            int[] cumulatedOffsetArray = new int[fragments.Count + 1];

            int i = 0;
            for (i = 0; i < fragments.Count; i++) // first create a list of characters from all fragments
            {
                if (i > 0)
                {
                    bool newLine = false;
                    if (Math.Abs(fragments[i - 1].FragmentCorners[0].Y - fragments[i].FragmentCorners[0].Y) > fragments[i].TransformedFontSize * lineBreaksAddition)
                    {
                        if (Math.Abs(fragments[i - 1].FragmentCorners[3].Y - fragments[i].FragmentCorners[3].Y) > fragments[i].TransformedFontSize * lineBreaksAddition) // different PdfTextFragments stay one on the other
                        {
                            // A line break becomes one space unless IgnoreNewLineSpace is set, so
                            // a phrase split across lines can still match.
                            if ((searchOptions & PdfTextSearchOptions.IgnoreNewLineSpace) == 0)
                            {
                                page.Append(" ");
                            }
                            newLine = true;
                        }
                    }

                    if (!newLine && Math.Abs(fragments[i].FragmentCorners[0].X - fragments[i - 1].FragmentCorners[2].X) > fragments[i].TransformedFontSize * addSpacesBoundry) // different PdfTextFragments stay on the same line
                    {
                        if (fragments[i].Text.Length == 0 || fragments[i].Text[0] != ' ')
                        {
                            page.Append(" ");
                        }
                    }
                }
                // The offset is recorded after any separator, so it points at the fragment's first
                // character.
                cumulatedOffsetArray[i] = page.Length;
                page.Append(fragments[i].Text);
            }

            //we require this value for handling results that start/end at the end of the paragraph, so guarantee barrier
            cumulatedOffsetArray[i] = 999999999;

            string tokenPdfTextSearchResult = page.ToString();

            List<string> texts = new List<string>();
            List<int> indexes = new List<int>();

            // Fills parallel lists of match texts and start indexes in the page string.
            FindMatches(tokenPdfTextSearchResult, text, searchOptions, texts, indexes);

            int index = 0;
            string temp_token = "";
            for (int n = 0; n < texts.Count; n++)
            {
                index = indexes[n];
                text = texts[n];
                temp_token = text.ToLower(); //caseinsensitive search matches length is unreliable, can't use variable from loop above use helper

                i = 0;
                // Example: fragments "Hello" and "World" joined by a space give offsets [0, 6,
                // sentinel]. A match at index 7 passes slots 0 and 1 and stops at slot 2, so the
                // fragment is 1 and the offset is 1.
                while (index >= cumulatedOffsetArray[i]) { i++; } //our word startindex belongs to the cumulation fragments[i-1] \in [cumulatedOffsetArray[i-1],cumulatedOffsetArray[i])

                int fragmentIndex = i - 1;
                int offsetInFragment = index - cumulatedOffsetArray[fragmentIndex];

                int fragmentStart = 0;
                // A glyph can carry several characters, so when glyph count and text length
                // differ, the loop walks glyphs, summing their text, until the sum reaches the
                // offset. For example, glyphs "ff", "i", "x" with offset 2 give glyph 1. Otherwise
                // the offset is used directly as the glyph index.
                if (fragments[fragmentIndex].Glyphs.Count != fragments[fragmentIndex].Text.Length && offsetInFragment > 0)
                {
                    StringBuilder frag = new StringBuilder();
                    PdfTextGlyphCollection gl = fragments[fragmentIndex].Glyphs;

                    for (fragmentStart = 0; fragmentStart < gl.Count; fragmentStart++)
                    {
                        if (offsetInFragment <= frag.Length)
                        {
                            break;
                        }
                        frag.Append(gl[fragmentStart].Text);
                    }
                }
                else
                {
                    fragmentStart = offsetInFragment;
                }

                //store startindex of our PdfTextSearchResult in the fragment
                int startFragment = fragmentStart;


                //find out which fragments are contained by ocurrence, we need to account for special chars like spacing, multi byte chars etc.
                List<PdfTextFragment> tff = new List<PdfTextFragment>();

                // uidx is how far into the match text the glyphs have accounted for so far.
                int glyphIndex = 0;
                int uidx = 0;
                string tok = null;

                while (uidx < text.Length)
                {
                    // Each glyph's text is located in the lowercased match from uidx onward. A
                    // separator space inserted between fragments has no glyph, so IndexOf simply
                    // steps over it.
                    tok = fragments[fragmentIndex].Glyphs[fragmentStart].Text.ToLower();
                    //the resulting offset is pdf character based not "character" unicode based, which means a single Character can consist of multiple displayed glyphs, so we provide multiple test strings 
                    glyphIndex = temp_token.IndexOf(tok, uidx, StringComparison.OrdinalIgnoreCase);
                    // For example, a glyph "ffi" not found in the match is tried as "ff", then as
                    // "f".
                    while (glyphIndex == -1 && tok.Length > 1) //remove one character from the token every time for trial for any special cases
                    {
                        tok = tok.Substring(0, tok.Length - 1);

                        glyphIndex = temp_token.IndexOf(tok, uidx, StringComparison.OrdinalIgnoreCase);
                    }
                    uidx = glyphIndex + tok.Length;


                    // Once a fragment's glyphs are used up, the piece from startFragment to its
                    // end is split off and matching continues at glyph 0 of the next fragment.
                    fragmentStart++;
                    if (fragmentStart >= fragments[fragmentIndex].Glyphs.Count)
                    {
                        PdfTextFragment p = fragments[fragmentIndex].SplitPackage(startFragment, (fragmentStart) - startFragment);
                        tff.Add(p);

                        fragmentIndex++;
                        startFragment = 0;
                        fragmentStart = 0;
                    }
                }

                // Adds the partly covered piece of the last fragment the match reaches.
                if (startFragment != fragmentStart)
                {
                    PdfTextFragment p = fragments[fragmentIndex].SplitPackage(startFragment, fragmentStart - startFragment);
                    tff.Add(p);
                }

                // For a plain case-insensitive search, this text is the lowercased search string,
                // not the page's original casing.
                PdfTextSearchResult result = new PdfTextSearchResult(text);
                result.TextFragments = new PdfTextFragmentCollection(tff);

                results.Add(result);
            }
            return new PdfTextSearchResultCollection(results);
        }

        /// <summary>
        /// Appends each match's text and start index to the two lists, in page order.
        /// </summary>
        private void FindMatches(string pageText, string searchText, PdfTextSearchOptions searchOptions, List<string> texts, List<int> indexes)
        {
            // The regex runs on the unchanged page text. Case and whole-word options are not
            // applied, and an empty pattern is not rejected here.
            if ((searchOptions & PdfTextSearchOptions.RegExSearch) == PdfTextSearchOptions.RegExSearch)
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(searchText);
                System.Text.RegularExpressions.MatchCollection matches = regex.Matches(pageText);

                for (int i = 0; i < matches.Count; i++)
                {
                    texts.Add(matches[i].Value);
                    indexes.Add(matches[i].Index);
                }
                return;
            }

            // A plain search for an empty or null string yields no matches.
            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }

            // Unless CaseSensitiveSearch is set, both strings are lowercased, and it is that
            // lowercased search string that gets reported as the match text.
            if ((searchOptions & (PdfTextSearchOptions.CaseSensitiveSearch)) == 0)
            {
                pageText = pageText.ToLower();
                searchText = searchText.ToLower();
            }

            int pos = pageText.IndexOf(searchText); //does th search string fit into the virtual page string?

            bool add = true;

            while (pos != -1)
            {
                add = true;
                // The characters just before and just after the match must not be letters or
                // digits; the page's start and end count as boundaries. For example, "cat" is
                // rejected in "concat." and accepted in "a cat.".
                if ((searchOptions & PdfTextSearchOptions.WholeWordSearch) == PdfTextSearchOptions.WholeWordSearch)
                {
                    if (pos > 0)
                    {
                        add = add && !char.IsLetterOrDigit(pageText[pos - 1]);
                    }
                    if (pos + searchText.Length < pageText.Length)
                    {
                        add = add && !char.IsLetterOrDigit(pageText[pos + searchText.Length]);
                    }
                }
                if (add)
                {
                    texts.Add(searchText);
                    indexes.Add(pos);
                }
                // The next search resumes after the end of this match, so overlapping matches are
                // not reported: "aa" in "aaaa" is found at 0 and 2 only.
                pos = pageText.IndexOf(searchText, pos + searchText.Length);
            }
        }
    }
}
