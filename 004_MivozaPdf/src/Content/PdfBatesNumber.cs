/*
 * Stamps a string on each page of a fixed document, reads such a string back from a page's
 * content, and strips it again. Writing wraps the drawn text in an /Artifact marked-content
 * sequence whose property dictionary has /Type /Pagination and /Subtype /BatesN, then records a
 * PieceInfo data dictionary marked with /Private /BatesN. Reading and removal both run a
 * VectorStack over the page's content streams. Removal then clears the marked PieceInfo entries on
 * the page and, recursively, on its form XObjects.
 */
using System;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Exposes only static members; the internal constructor means code outside the assembly cannot
    /// create instances.
    /// </summary>
    public class PdfBatesNumber
    {
        internal PdfBatesNumber()
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for any null argument. Then, for each page index, it draws
        /// the provider's string with the given appearance and attaches the PieceInfo record.
        /// </summary>
        public static void WriteBatesNumber(PdfFixedDocument document, PdfBatesNumberProvider batesNumberProvider, PdfBatesNumberAppearance batesNumberAppearance)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            if (batesNumberProvider == null)
                throw new ArgumentNullException("batesNumberProvider");

            if (batesNumberAppearance == null)
                throw new ArgumentNullException("batesNumberAppearance");

            // One property dictionary is shared by all pages; only its /Contents entry changes
            // from page to page.
            PdfCosDictionary batesNumberDictionary = new PdfCosDictionary();
            batesNumberDictionary[PdfNames.Type] = PdfNames.Pagination;
            batesNumberDictionary[PdfNames.Subtype] = PdfNames.BatesN;

            // Taken once, before the loop, so every page's /DocSettings holds the same string.
            string batesNumberSettings = batesNumberProvider.SearchBuilder();

            for (int i = 0; i < document.Pages.Count; i++)
            {
                string batesString = batesNumberProvider.SplitMenu(i);

                PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions(batesNumberAppearance.Font, null, batesNumberAppearance.Brush);

                PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
                layoutOptions.X = batesNumberAppearance.Location.X;
                layoutOptions.Y = batesNumberAppearance.Location.Y;
                layoutOptions.HorizontalAlign = batesNumberAppearance.HorizontalAlign;
                layoutOptions.VerticalAlign = batesNumberAppearance.VerticalAlign;

                // Set before BeginMarkedContent so the marked-content call sees this page's
                // string, the same text that is drawn.
                batesNumberDictionary[PdfNames.Contents] = new PdfCosString(batesString);
                document.Pages[i].Graphics.BeginMarkedContent("/Artifact", batesNumberDictionary);
                document.Pages[i].Graphics.DrawString(batesString, appearanceOptions, layoutOptions);
                document.Pages[i].Graphics.EndMarkedContent();

                // An existing PieceInfo dictionary is kept and extended; if the entry is absent or
                // is not a dictionary, a new one replaces it.
                PdfCosDictionary pieceInfo = document.Pages[i].CosDictionary[PdfNames.PieceInfo] as PdfCosDictionary;

                if (pieceInfo == null)
                {
                    pieceInfo = new PdfCosDictionary();
                    document.Pages[i].CosDictionary[PdfNames.PieceInfo] = pieceInfo;
                }

                PdfCosDictionary mivozaBatesNumberDataDictionary = new PdfCosDictionary();
                // The key is fixed, so writing twice on one page replaces the earlier data
                // dictionary instead of adding a second one.
                pieceInfo["/MIVOZA.PDF:BatesNumber"] = mivozaBatesNumberDataDictionary;
                mivozaBatesNumberDataDictionary["/LastModified"] = new PdfCosString(EditorTable.SplitMenu(DateTime.Now));
                // /Private /BatesN is the value HandleSeparation matches to find and clear this
                // entry.
                mivozaBatesNumberDataDictionary["/Private"] = new PdfCosName("/BatesN");
                mivozaBatesNumberDataDictionary["/DocSettings"] = new PdfCosString(batesNumberSettings);
            }
        }

        /// <summary>
        /// Returns the last string the parser collected in RebuildTreeNode across all of the page's
        /// content streams, or an empty string when nothing was collected.
        /// </summary>
        public static string ReadBatesNumber(PdfPage page)
        {
            string result = "";

            // Only a Contents array is parsed; a page whose Contents is a single stream, or is
            // absent, yields the empty string.
            PdfCosArray contents = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                VectorStack contentAnalyzer = new VectorStack();
                contentAnalyzer.Context = page.ContentStreamContainer;

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStreamContent = contents[i] as PdfCosStream;

                    if (cosStreamContent != null)
                    {
                        // The internal stream position is restored after parsing, so later readers
                        // of this stream start where they did before.
                        long startPosition = cosStreamContent.InternalStream.Position;
                        contentAnalyzer.ParseContent(cosStreamContent.DecodedStream, false, false);
                        cosStreamContent.InternalStream.Position = startPosition;
                    }
                }

                contentAnalyzer.HandleEndParsing();

                if (contentAnalyzer.RebuildTreeNode.Count > 0)
                    result = contentAnalyzer.RebuildTreeNode[contentAnalyzer.RebuildTreeNode.Count - 1];
            }

            return result;
        }

        /// <summary>
        /// Rewrites the content streams first, then clears the /BatesN PieceInfo entries of the
        /// page and of its form XObjects.
        /// </summary>
        public static void RemoveBatesNumber(PdfPage page)
        {
            ExtractPage(page);
            HandleSeparation(page.CosDictionary);
        }

        /// <summary>
        /// Walks the Contents array with a VectorStack whose output goes to NavigateResource.
        /// Streams with OpenPartition false are buffered. On reaching a stream with OpenPartition
        /// true, the buffered run, if there is one, is parsed and replaced by a single new stream;
        /// otherwise that stream itself is parsed and rewritten in place.
        /// </summary>
        private static void ExtractPage(PdfPage page)
        {
            PdfCosArray contents = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                VectorStack contentAnalyzer = new VectorStack();
                contentAnalyzer.Context = page.ContentStreamContainer;
                contentAnalyzer.NavigateMenu = true;
                PdfBlockStream blockStream = new PdfBlockStream();

                // splitIndex2 is the array index of the first buffered stream (-1 while the buffer
                // is empty), and contentCount is how many streams were buffered.
                int splitIndex2 = -1;
                int contentCount = 0;
                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStreamContent = contents[i] as PdfCosStream;

                    if (cosStreamContent != null)
                    {
                        if (!cosStreamContent.OpenPartition)
                        {
                            if (splitIndex2 == -1)
                                splitIndex2 = i;

                            // Decoded bytes are appended, so consecutive streams are joined into
                            // one buffer.
                            cosStreamContent.DecodedStream.WriteTo(blockStream);
                            contentCount++;
                        }
                        else
                        {
                            if (blockStream.Position > 0)
                            {
                                blockStream.Position = 0;
                                contentAnalyzer.NavigateResource = new PdfBlockStream();
                                contentAnalyzer.ParseContent(blockStream, true, true);
                                contentAnalyzer.NavigateResource.Position = 0;

                                cosStreamContent = new PdfCosStream();
                                // The new stream is marked FlateDecode and given the
                                // FileTree.ShowControl result of the parser output.
                                cosStreamContent[PdfNames.Filter] = PdfNames.FlateDecode;
                                cosStreamContent.InternalStream = FileTree.ShowControl(contentAnalyzer.NavigateResource);

                                // Example: buffered streams at indices 1 and 2 give splitIndex2 =
                                // 1 and contentCount = 2, so index 1 is removed twice and the new
                                // stream is then inserted at 1.
                                for (; contentCount > 0; contentCount--)
                                    contents.RemoveAt(splitIndex2);

                                contents.Insert(splitIndex2, cosStreamContent);
                                splitIndex2 = -1;
                                blockStream.SetLength(0);
                            }
                            else
                            {
                                contentAnalyzer.NavigateResource = new PdfBlockStream();
                                contentAnalyzer.ParseContent(cosStreamContent.DecodedStream, true, true);
                                contentAnalyzer.NavigateResource.Position = 0;

                                // A stream that already had a Filter gets the FileTree.ShowControl
                                // result; an unfiltered one gets the parser output directly.
                                if (cosStreamContent[PdfNames.Filter] != null)
                                    cosStreamContent.InternalStream = FileTree.ShowControl(contentAnalyzer.NavigateResource);
                                else
                                    cosStreamContent.InternalStream = contentAnalyzer.NavigateResource;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears PieceInfo entries whose /Private is /BatesN in the given dictionary, then repeats
        /// this on each form XObject found in its Resources.
        /// </summary>
        private static void HandleSeparation(PdfCosDictionary pageDictionary)
        {
            PdfCosDictionary pieceInfo = pageDictionary[PdfNames.PieceInfo] as PdfCosDictionary;

            if (pieceInfo != null)
            {
                foreach (string key in pieceInfo.Keys)
                {
                    PdfCosDictionary dictionary = pieceInfo[key] as PdfCosDictionary;

                    if (dictionary != null)
                    {
                        if (dictionary.ExtractRegistry("/Private", "") == "/BatesN")
                            pieceInfo[key] = null;
                    }
                }
            }

            {
                PdfCosDictionary resources = pageDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resources != null)
                {
                    PdfCosDictionary xobject = resources[PdfNames.XObject] as PdfCosDictionary;

                    if (xobject != null)
                    {
                        foreach (string key in xobject.Keys)
                        {
                            PdfCosDictionary dictionary = xobject[key] as PdfCosDictionary;

                            if (dictionary != null)
                            {
                                // Only /Form XObjects are visited; the recursive call reads their
                                // own PieceInfo and Resources, which reaches nested forms too.
                                if (dictionary.ExtractRegistry("/Subtype", "") == "/Form")
                                    HandleSeparation(dictionary);
                            }
                        }
                    }
                }
            }
        }
    }
}
