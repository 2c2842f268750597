/*
 * Drives the loading of an OpenType font into one shared OtfFont. The overridable
 * IsOtfTableAvailable and PrepareOtfTableRead report which tables exist and position otfStream at
 * each of them. SplitMenu then walks the requested tags in order and hands each present table to
 * its type-specific reader. It stores the result in the font together with a copy of the table's
 * raw bytes. Afterwards it builds a cmap from PostScript glyph names when the font has none
 * usable. LoadFont and SearchBuilder run the overridable BatchBuildConnection step, attach the
 * settings and, unless told to skip it, have the font generate its widths.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfParser 
    {
        /// <summary>
        /// SplitMenu visits these in array order, so the order matters. Head must come before Hhea,
        /// Hmtx, Kern, Loca, Os2 and Post; Maxp before Loca and Post; and Hhea before Hmtx. Those
        /// readers use tables loaded in earlier iterations.
        /// </summary>
        protected OtfTableTag[] tableTags;
        /// <summary>
        /// Shared read position: PrepareOtfTableRead must leave it at a table's start, the readers
        /// advance it, and SplitMenu rewinds it to copy the raw bytes.
        /// </summary>
        protected Stream otfStream;
        /// <summary>
        /// Created empty here and filled in place by SplitMenu. SearchBuilder returns this same
        /// instance, so every call on one parser yields the same object.
        /// </summary>
        protected OtfFont otfFont;
        
        /// <summary>
        /// params lets callers pass tags as separate arguments or as an array such as handler; the
        /// array reference is kept as given.
        /// </summary>
        protected OtfParser(params OtfTableTag[] tableTags) 
        {
            this.tableTags = tableTags;
            this.otfFont = new OtfFont();
        }

        /// <summary>
        /// Fourteen tags in an order that meets SplitMenu's dependencies. Head precedes Hhea, Os2,
        /// Loca and Post; Maxp precedes Loca and Post; and Hhea precedes Hmtx. Glyph substitution,
        /// kerning, color and the other tables SplitMenu can handle are not in this list.
        /// </summary>
        internal static OtfTableTag[] handler = new OtfTableTag[] {OtfTableTag.Cmap, OtfTableTag.Head, OtfTableTag.Hhea, OtfTableTag.Maxp, OtfTableTag.Os2, OtfTableTag.Loca, OtfTableTag.Post, OtfTableTag.Hmtx, OtfTableTag.Name, OtfTableTag.Glyf, OtfTableTag.Cff, OtfTableTag.Cvt, OtfTableTag.Fpgm, OtfTableTag.Prep};

        /// <summary>
        /// Hook that SearchBuilder runs first with the caller's settings; the base version does
        /// nothing.
        /// </summary>
        internal virtual void BatchBuildConnection(CommandSettings settings)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfFont LoadFont()
        {
            // Uses default settings and always generates widths.
            return SearchBuilder(new CommandSettings(), false);
        }

        internal OtfFont SearchBuilder(CommandSettings settings, bool skipRegistration)
        {
            // Runs before Options is assigned, so the hook sees the settings only through its
            // parameter. GenerateWidths runs after Options is set.
            BatchBuildConnection(settings);
            otfFont.Options = settings;
            if (!skipRegistration)
            {
                otfFont.GenerateWidths();
            }
            return otfFont;
        }

        /// <summary>
        /// SplitMenu relies on this to move otfStream to the table's first byte and return its
        /// declared length. The base value 0 is not reached from SplitMenu, because the base
        /// IsOtfTableAvailable returns false.
        /// </summary>
        protected virtual UInt32 PrepareOtfTableRead(OtfTableTag tableTag)
        {
            return 0;
        }

        /// <summary>
        /// Because the base answer is false, SplitMenu loads no table unless a derived class
        /// overrides this.
        /// </summary>
        protected virtual bool IsOtfTableAvailable(OtfTableTag tableTag)
        {
            return false;
        }

        internal void SplitMenu(CommandSettings settings)
        {
            // One pass over tableTags. Tags that are unavailable, or that the switch does not
            // handle, add nothing to Tables.
            for (int i = 0; i < tableTags.Length; i++)
            {
                if (IsOtfTableAvailable(tableTags[i]))
                {
                    uint tableLength = PrepareOtfTableRead(tableTags[i]);
                    // Captured after PrepareOtfTableRead, so it marks the table start that the
                    // raw-byte copy below rewinds to.
                    long tablePosition = otfStream.Position;
                    OtfTable table = null;
                    switch (tableTags[i])
                    {
                        case OtfTableTag.Avar:
                            table = OtfAvarTable.Load(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cff:
                            table = OtfCffTable.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cvt:
                            // Cvt, Fpgm and Prep use the generic OtfTable reader, and no typed
                            // reference to them is kept on the font.
                            table = OtfTable.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cbdt:
                            table = RegistryConverter.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cblc:
                            table = ToolboxFactory.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cmap:
                            table = OtfCmapTable.BatchBuildNode(otfStream, tableLength);
                            // Typed references like this one let later code, including the cmap
                            // fallback below, reach the table directly.
                            otfFont.CmapTable = table as OtfCmapTable;
                            break;

                        case OtfTableTag.Colr:
                            table = ConnectionCollection.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Cpal:
                            table = MethodSerializer.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Dsig:
                            table = DockingPaneTree.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Fpgm:
                            table = OtfTable.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Glyf:
                            table = OtfGlyfTable.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Gsub:
                            table = ProjectResolver.BatchBuildNode(otfStream, tableLength, settings);
                            otfFont.BatchBuildEmulator = table as ProjectResolver;
                            break;

                        case OtfTableTag.Head:
                            table = OtfHeadTable.BatchBuildNode(otfStream, tableLength);
                            otfFont.HeadTable = table as OtfHeadTable;
                            break;

                        case OtfTableTag.Hhea:
                            // Relies on HeadTable having been set by an earlier iteration, for its
                            // unitsPerEm.
                            table = OtfHheaTable.BatchBuildNode(otfStream, tableLength, otfFont.HeadTable.UnitsPerEm);
                            otfFont.HheaTable = table as OtfHheaTable;
                            break;

                        case OtfTableTag.Hmtx:
                            OtfHheaTable hheaTable = otfFont.GetFontTable(OtfTableTag.Hhea) as OtfHheaTable;
                            // Reads Hhea back through GetFontTable and passes its DisposeBitmap
                            // value along with unitsPerEm, so Hhea and Head must already be
                            // loaded.
                            table = OtfHmtxTable.BatchBuildNode(otfStream, tableLength, hheaTable.DisposeBitmap, otfFont.HeadTable.UnitsPerEm);
                            otfFont.HmtxTable = table as OtfHmtxTable;
                            break;

                        case OtfTableTag.Kern:
                            table = ActionSite.BatchBuildNode(otfStream, tableLength, otfFont.HeadTable.UnitsPerEm);
                            break;

                        case OtfTableTag.Loca:
                            OtfMaxpTable locaMaxpTable = otfFont.GetFontTable(OtfTableTag.Maxp) as OtfMaxpTable;
                            // Uses HeadTable.SortDomain and the glyph count from Maxp, both set in
                            // earlier iterations.
                            table = OtfLocaTable.BatchBuildNode(otfStream, tableLength, otfFont.HeadTable.SortDomain, locaMaxpTable.NumGlyphs);
                            break;

                        case OtfTableTag.Maxp:
                            table = OtfMaxpTable.BatchBuildNode(otfStream, tableLength);
                            otfFont.MaxpTable = table as OtfMaxpTable;
                            break;

                        case OtfTableTag.Name:
                            table = ToolboxResolver.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Os2:
                            // unitsPerEm feeds OtfOS2Table's cap-height estimate for versions
                            // below 2.
                            table = OtfOS2Table.BatchBuildNode(otfStream, tableLength, otfFont.HeadTable.UnitsPerEm);
                            otfFont.Os2Table = table as OtfOS2Table;
                            break;

                        case OtfTableTag.Post:
                            OtfMaxpTable postMaxpTable = otfFont.GetFontTable(OtfTableTag.Maxp) as OtfMaxpTable;
                            // Post is given the glyph count from Maxp, which must already be
                            // loaded.
                            table = OtfPostTable.BatchBuildNode(otfStream, tableLength, postMaxpTable.NumGlyphs);
                            otfFont.PostTable = table as OtfPostTable;
                            break;

                        case OtfTableTag.Prep:
                            table = OtfTable.BatchBuildNode(otfStream, tableLength);
                            break;

                        case OtfTableTag.Svg:
                            table = DirectoryEditor.BatchBuildNode(otfStream, tableLength);
                            break;
                    }
                    // Only parsed tables are stored, each holding both its typed fields and a copy
                    // of its raw bytes.
                    if (table != null)
                    {
                        // Rewinds because the reader moved the stream. The copy is clamped to what
                        // the stream still holds and to int.MaxValue. For example, tableLength 500
                        // with 300 bytes left after tablePosition gives a 300-byte array. A
                        // position at or past the stream end gives an empty array.
                        otfStream.Position = tablePosition;
                        long availableLength = Math.Max(0L, otfStream.Length - tablePosition);
                        long dataLength = Math.Min(Math.Min((long)tableLength, availableLength), int.MaxValue);
                        byte[] tableData = new byte[(int)dataLength];
                        otfStream.Read(tableData, 0, tableData.Length);
                        table.TableData = tableData;
                        // Stored under the tag being processed in this iteration.
                        otfFont.Tables[tableTags[i]] = table;
                    }
                }
            }
            // Fallback when there is no cmap, or it has no encoding records: build a single record
            // from the post table's glyph names, which needs Post to have been loaded.
            if ((otfFont.CmapTable == null) || ((otfFont.CmapTable.EncodingRecords == null) || (otfFont.CmapTable.EncodingRecords.Length == 0)))
            {
                if (otfFont.PostTable != null)
                {
                    OtfEncodingRecordTable encodingRecord = new OtfEncodingRecordTable();
                    OtfPostTable postTable = otfFont.PostTable;
                    for (int glyphIndex = 0; glyphIndex < postTable.GlyphNames.Length; glyphIndex++)
                    {
                        if (postTable.GlyphNames[glyphIndex] != null)
                        {
                            // Null names are skipped before the lookup. A lookup result of 0 is
                            // treated as no code, so such glyphs get no mapping.
                            int charCode = PdfAdobeGlyphList.LookupGlyphCode(postTable.GlyphNames[glyphIndex]);
                            if (charCode != 0)
                            {
                                encodingRecord.EncodingMap[charCode] = glyphIndex;
                            }
                        }
                    }
                    // The new cmap replaces the old one only when at least one name was mapped;
                    // otherwise the font keeps what it had, which may be null.
                    if (encodingRecord.EncodingMap.Count > 0)
                    {
                        otfFont.CmapTable = new OtfCmapTable();
                        otfFont.CmapTable.EncodingRecords = new OtfEncodingRecordTable[1];
                        otfFont.CmapTable.EncodingRecords[0] = encodingRecord;
                    }
                }
            }
        }

        internal static Stream RemoveIcon(string fontName, int fontIndex)
        {
            return null;
        }
    }
}
