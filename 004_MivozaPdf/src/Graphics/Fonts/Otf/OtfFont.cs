/*
 * Holds the parsed tables of a TrueType/OpenType font and turns them into what a PDF needs to
 * embed it: glyph lookup, widths, kerning, glyph outlines, font and descriptor dictionaries, a
 * ToUnicode CMap and a subset font program. The shared state is characterToCodeMap, keyed by glyph
 * ID. SetValidCharacters and MarkGlyphs fill it, and GenerateToUnicodeCMap, GeneratePDFCIDToGIDMap
 * and SortComponent read it, so text must be registered before those run. GetGlyphID resolves a
 * character through a fixed order of cmap records and, when enabled, through the GSUB resolver.
 * GetDescendantFontMetric builds either a simple TrueType or a Type0/CIDFontType2 dictionary; the
 * simple form takes its Widths from GenerateWidths, which has to be called first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Services;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfFont
    {
        /// <summary>
        /// The table fields are filled through the internal setters. HmtxTable, HeadTable and
        /// Os2Table are dereferenced without checks by the width and metric code, so they must be
        /// set before that code runs; CmapTable and PostTable are checked for null where they are
        /// used.
        /// </summary>
        OtfMaxpTable otfMaxpTable;
        OtfHmtxTable otfHmtxTable;
        OtfCmapTable otfCmapTable;
        OtfHeadTable otfHeadTable;
        OtfHheaTable otfHheaTable;
        OtfOS2Table otfOS2Table;
        OtfPostTable otfPostTable;
        internal OtfFont()
        {
            // Raw tables keyed by tag; GetFontTable is the lookup, and it yields null for any tag
            // the font lacks.
            tables = new Dictionary<OtfTableTag, OtfTable>();
            // Scratch buffer handed to every PdfNumberReader read in this class, so all outline
            // readers share this one instance.
            sharedBuffer = new byte[32];

            // Starts true and is passed to CmapBuilder in GeneratePDFCIDToGIDMap, then read back
            // from it, so the builder's state carries over from one call to the next.
            autoResetGenPass = true;

            characterToCodeMap = new Dictionary<int, char>();
            // Glyph 0 is always in the map, so it is always kept by SortComponent and always gets
            // a ToUnicode entry, mapped to code 0.
            characterToCodeMap[0] = (char)0;
        }

        /// <summary>
        /// Only GetDescendantFontMetric sets this; until that runs it stays false.
        /// </summary>
        bool isSubset;

        internal bool IsSubset
        {
            get
            {
                return isSubset;
            }
        }

        #region members

        byte[] sharedBuffer;

        /// <summary>
        /// GetGlyphID reads options.SplitMenu whenever a lookup succeeds, so Options must be
        /// assigned before any character that the font maps is looked up.
        /// </summary>
        CommandSettings options;

        internal CommandSettings Options
        {
            get { return options; }
            set { options = value; }
        }

        Dictionary<OtfTableTag, OtfTable> tables;

        internal Dictionary<OtfTableTag, OtfTable> Tables
        {
            get { return tables; }
            set { tables = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfMaxpTable MaxpTable
        {
            get { return otfMaxpTable; }
            internal set { otfMaxpTable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHmtxTable HmtxTable
        {
            get { return otfHmtxTable; }
            internal set { otfHmtxTable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfCmapTable CmapTable
        {
            get { return otfCmapTable; }
            internal set { otfCmapTable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHeadTable HeadTable
        {
            get { return otfHeadTable; }
            internal set { otfHeadTable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfHheaTable HheaTable
        {
            get { return otfHheaTable; }
            internal set { otfHheaTable = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfOS2Table Os2Table
        {
            get { return otfOS2Table; }
            internal set { otfOS2Table = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfPostTable PostTable
        {
            get { return otfPostTable; }
            internal set { otfPostTable = value; }
        }

        /// <summary>
        /// Only consulted from GetGlyphID, and only when options.SplitMenu is set.
        /// </summary>
        ProjectResolver gsubTable;

        /// <summary>
        /// The GSUB (glyph substitution) table, when the font has one.
        /// </summary>
        internal ProjectResolver BatchBuildEmulator
        {
            get { return gsubTable; }
            set { gsubTable = value; }
        }

        bool isSupported = true;

        /// <summary>
        /// Whether the font is supported for subsetting; the owning PdfTrueTypeFont clears it, and the
        /// saved font then keeps no subset tag in its name.
        /// </summary>
        internal bool BatchBuildTemplate
        {
            get { return isSupported; }
            set { isSupported = value; }
        }

        ProjectResolver resolver;

        internal ProjectResolver Resolver
        {
            get { return resolver; }
            set { resolver = value; }
        }

        internal string FontName
        {
            get
            {
                // The name table's PrintStore is used here, while GetDescendantFontMetric takes
                // ShowTextFile for the name written into the PDF dictionaries.
                ToolboxResolver nameTable = GetFontTable(OtfTableTag.Name) as ToolboxResolver;
                if (nameTable != null)
                    return nameTable.PrintStore;
                return "Unknown";
            }
        }

        bool autoResetGenPass;
        internal bool AutoResetGenPass
        {
            get { return autoResetGenPass; }
            set { autoResetGenPass = value; }
        }

        /// <summary>
        /// Keys are glyph IDs and values are the character codes written as the Unicode side of the
        /// ToUnicode CMap; glyphs added by MarkGlyphs carry '*'. The key set also decides which
        /// glyphs SortComponent keeps.
        /// </summary>
        Dictionary<int, char> characterToCodeMap;

        #endregion

        #region methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OtfTable GetFontTable(OtfTableTag tableTag)
        {
            // TryGetValue leaves result null when the tag is absent, so callers get null instead
            // of an exception.
            OtfTable result = null;
            tables.TryGetValue(tableTag, out result);
            return result;
        }

        internal short GetKerning(int leftGlyphID, int rightGlyphID)
        {
            // Both glyph IDs are packed into one key, left in the high 16 bits: left 3 and right 7
            // give 0x00030007.
            uint hash = (uint)((leftGlyphID << 16) + rightGlyphID);
            ActionSite kernTable = GetFontTable(OtfTableTag.Kern) as ActionSite;
            short kern = 0;
            // Subtables are searched in ListView order and the first one holding the pair wins; no
            // pair found in any subtable means 0.
            for (int i = 0; i < kernTable.ListView.Length; i++)
            {
                if (kernTable.ListView[i].RegisterResource.TryGetValue(hash, out kern))
                {
                    return kern;
                }
            }
            return 0;
        }

        internal int GetAdvanceWidth(int glyphID)
        {
            // -1 is the value GetGlyphID returns for an unmapped character, so such characters get
            // a fixed width of 750.
            if (glyphID == -1)
            {
                return 750;
            }
            else
            {
                // IDs past the end of the array reuse its last entry: with three entries, glyph 10
                // gets SelectClient[2]. An empty array falls back to 750.
                if (glyphID >= otfHmtxTable.SelectClient.Length)
                {
                    if (otfHmtxTable.SelectClient.Length > 0)
                        return otfHmtxTable.SelectClient[otfHmtxTable.SelectClient.Length - 1];
                    else
                        return 750;
                }
                else
                {
                    return otfHmtxTable.SelectClient[glyphID];
                }
            }
        }

        internal ushort GetLeftSideBearing(int glyphID)
        {
            // Same scheme as GetAdvanceWidth, but reading RegisterEditor with a fallback of 1536
            // for -1 or an empty array.
            if (glyphID == -1)
            {
                return (ushort)1536;
            }
            else
            {
                if (glyphID >= otfHmtxTable.RegisterEditor.Length)
                {
                    if (otfHmtxTable.RegisterEditor.Length > 0)
                        return otfHmtxTable.RegisterEditor[otfHmtxTable.RegisterEditor.Length - 1];
                    else
                        return (ushort)1536;
                }
                else
                {
                    return otfHmtxTable.RegisterEditor[glyphID];
                }
            }
        }

        /// <summary>
        /// The char is widened to int, so every lookup goes through GetGlyphID.
        /// </summary>
        internal int CharacterToGlyphID(char character)
        {
            return GetGlyphID(character);
        }

        internal int GetGlyphID(int character)
        {
            // -1 stays the result when CmapTable is null or no record maps the character.
            int result = -1;
            if (CmapTable == null)
                return result;
            // Records are tried in a fixed order of pairs, (3,1), (3,0), (1,0), (0,3), (3,10), and
            // then the SaveAddin search. Each later step runs only while result is still -1, so
            // the first record that maps the character wins.
            OtfEncodingRecordTable cmapSubtableRecord = CmapTable.IncreaseReference(3, 1);
            if (cmapSubtableRecord != null)
            {
                if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                {
                    result = (int)cmapSubtableRecord.EncodingMap[character];
                }
                else
                {
                    // Only codes below 256 get a second try in this record, using the first char
                    // that SplitPackage returns for the code.
                    if (character < 256)
                    {
                        char[] key = StoreSettings.SaveStore.SplitPackage(character);
                        if (cmapSubtableRecord.EncodingMap.ContainsKey(key[0]))
                        {
                            result = (int)cmapSubtableRecord.EncodingMap[key[0]];
                        }
                    }
                }
            }

            // Reached only when the first record was missing or did not map the character.
            if (result == -1)
            {
                cmapSubtableRecord = CmapTable.IncreaseReference(3, 0);
                if (cmapSubtableRecord != null)
                {
                    if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                    {
                        result = (int)cmapSubtableRecord.EncodingMap[character];
                    }
                }
            }
            if (result == -1)
            {
                cmapSubtableRecord = CmapTable.IncreaseReference(1, 0);
                if (cmapSubtableRecord != null)
                {
                    if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                    {
                        result = (int)cmapSubtableRecord.EncodingMap[character];
                    }
                }
            }
            if (result == -1)
            {
                cmapSubtableRecord = CmapTable.IncreaseReference(0, 3);
                if (cmapSubtableRecord != null)
                {
                    if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                    {
                        result = (int)cmapSubtableRecord.EncodingMap[character];
                    }
                }
            }
            if (result == -1)
            {
                cmapSubtableRecord = CmapTable.IncreaseReference(3, 10);
                if (cmapSubtableRecord != null)
                {
                    if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                    {
                        result = (int)cmapSubtableRecord.EncodingMap[character];
                    }
                }
            }
            if (result == -1)
            {
                // Last attempt: SaveAddin is given the same five pairs, flattened into one array.
                cmapSubtableRecord = CmapTable.SaveAddin(new ushort[] { 3, 1, 3, 0, 1, 0, 0, 3, 3, 10 });
                if (cmapSubtableRecord != null)
                {
                    if (cmapSubtableRecord.EncodingMap.ContainsKey(character))
                    {
                        result = (int)cmapSubtableRecord.EncodingMap[character];
                    }
                }
            }

            // Substitution through OrderAspect applies only to a glyph that was found, and only
            // when options.SplitMenu is set.
            if (result != -1)
            {
                if (options.SplitMenu)
                {
                    result = gsubTable.OrderAspect(result);
                }

            }

            return result;
        }

        internal void MarkGlyphs(int[] glyphIDs)
        {
            // Each given glyph ID is stored, or overwritten, with '*', so its ToUnicode entry maps
            // to 002A. IDs are not checked against the font.
            for (int i = 0; i < glyphIDs.Length; i++)
            {
                characterToCodeMap[glyphIDs[i]] = '*';
            }
        }

        internal void SetValidCharacters(string value)
        {
            // One-char buffer that holds the code stored for each glyph.
            char[] tmp = new char[1];
            for (int i = 0; i < value.Length; i++)
            {
                int glyphID = GetGlyphID(value[i]);
                // Characters the font cannot map give -1 and never enter the map.
                if (glyphID >= 0)
                {
                    tmp[0] = value[i];
                    // Codes 128 to 159 are replaced by the first char SplitPackage returns for
                    // them before being stored.
                    if (tmp[0] >= 128 && tmp[0] < 128 + 32)
                    {
                        tmp = StoreSettings.SaveStore.SplitPackage(tmp[0]);
                    }
                    // When several characters map to the same glyph, the last one in value
                    // overwrites the earlier ones.
                    characterToCodeMap[glyphID] = tmp[0];
                }
            }
        }

        internal PdfBlockStream GeneratePDFCIDToGIDMap(PdfBlockStream stream)
        {
            // The builder reads characterToCodeMap and this font, and it gets the current
            // autoResetGenPass.
            CmapBuilder builder = new CmapBuilder(this, characterToCodeMap);
            builder.AutoResetGenPass = autoResetGenPass;
            PdfBlockStream cidToGIDMap = builder.CreateMap();
            // CodeToGIDMap may be null, in which case nothing is written to stream.
            if (builder.CodeToGIDMap != null)
            {
                builder.CodeToGIDMap.WriteTo(stream);
            }
            // Copied back so the next call starts from the state the builder left.
            autoResetGenPass = builder.AutoResetGenPass;

            return cidToGIDMap;
        }

        /// <summary>
        /// Writes the subset font program: the glyph outlines of the glyphs in the map (with the
        /// components of composite glyphs) are kept and the others left empty, with a long loca.
        /// The CID set (one bit per glyph, high bit first) goes into cidSetStream.
        /// </summary>
        internal PdfBlockStream SortComponent(PdfBlockStream cidSetStream)
        {
            // The first phase finds every glyph to keep, following composite glyphs down to their
            // components. The second phase rebuilds glyf and loca, and the third writes a new
            // table directory and tables.
            OtfTable glyf = GetFontTable(OtfTableTag.Glyf);
            OtfLocaTable loca = GetFontTable(OtfTableTag.Loca) as OtfLocaTable;
            // loca has one more offset than there are glyphs; the last offset marks the end of the
            // last glyph.
            int numGlyphs = loca.Offsets.Length - 1;
            bool[] used = new bool[numGlyphs];
            // Work stack seeded with every glyph ID in the map, plus glyph 0 pushed explicitly.
            Stack<int> pending = new Stack<int>(characterToCodeMap.Keys);
            pending.Push(0);
            while (pending.Count > 0)
            {
                int gid = pending.Pop();
                // Out-of-range IDs and glyphs already marked are skipped. This also makes
                // duplicate components and cycles between composites end.
                if (gid < 0 || gid >= numGlyphs || used[gid])
                    continue;
                used[gid] = true;
                int start = (int)loca.Offsets[gid];
                int end = (int)loca.Offsets[gid + 1];
                // A glyph shorter than its 10-byte header, or one whose first 16-bit value is
                // non-negative (a simple glyph), has no components to follow.
                if (end - start < 10 || (short)((glyf.TableData[start] << 8) | glyf.TableData[start + 1]) >= 0)
                    continue;
                // Composite glyph: flags and glyph index of each component, then its arguments.
                int pos = start + 10;
                // Each component starts with a 16-bit flags word and a 16-bit glyph index; the
                // index is pushed so that the component is kept too.
                int flags;
                do
                {
                    flags = (glyf.TableData[pos] << 8) | glyf.TableData[pos + 1];
                    pending.Push((glyf.TableData[pos + 2] << 8) | glyf.TableData[pos + 3]);
                    // Skip the flags and index, then the arguments: 4 bytes when flag bit 1 is
                    // set, otherwise 2. For example, flags 0x0021 move pos by 8.
                    pos += 4 + (((flags & 1) != 0) ? 4 : 2);
                    // Then skip the transform: 2 bytes for 0x8, 4 for 0x40, 8 for 0x80, none
                    // otherwise. The loop goes on while 0x20 asks for another component and one
                    // more header fits before end.
                    pos += ((flags & 8) != 0) ? 2 : ((flags & 0x40) != 0) ? 4 : ((flags & 0x80) != 0) ? 8 : 0;
                } while ((flags & 0x20) != 0 && pos + 4 <= end);
            }

            // Kept glyphs are copied in order; the loca written here uses 4-byte offsets.
            MemoryStream newGlyf = new MemoryStream();
            byte[] newLoca = new byte[(numGlyphs + 1) * 4];
            byte[] cidSet = new byte[(numGlyphs + 7) / 8];
            // The loop runs to numGlyphs inclusive so that the final loca entry holds the total
            // glyf length.
            for (int gid = 0; gid <= numGlyphs; gid++)
            {
                WriteUInt32(newLoca, gid * 4, (uint)newGlyf.Length);
                // An unused glyph gets the same start and end offset, so it is empty but keeps its
                // ID.
                if (gid == numGlyphs || !used[gid])
                    continue;
                // Bit for a glyph, high bit first: glyph 10 sets 0x80 >> 2 = 0x20 in byte 1.
                cidSet[gid / 8] |= (byte)(0x80 >> (gid % 8));
                int start = (int)loca.Offsets[gid];
                newGlyf.Write(glyf.TableData, start, (int)loca.Offsets[gid + 1] - start);
                // Each glyph is padded to a multiple of 4 bytes, so every offset stays 4-aligned.
                while ((newGlyf.Length & 3) != 0)
                    newGlyf.WriteByte(0);
            }
            // The CID set goes to the caller's stream before the font itself is assembled.
            cidSetStream.Write(cidSet, 0, cidSet.Length);

            // Cloned so the edits below do not touch the parsed head table's data.
            byte[] head = (byte[])GetFontTable(OtfTableTag.Head).TableData.Clone();
            // The checksum adjustment field at offset 8 is zeroed before any checksum is taken; it
            // is filled in at the end.
            WriteUInt32(head, 8, 0);
            // Bytes 50 and 51 get the value 1, matching the 4-byte offsets written to newLoca.
            head[50] = 0;
            head[51] = 1;

            // Ordinal sorting keeps the directory in ascending tag order: cmap, cvt , fpgm, glyf,
            // head, hhea, hmtx, loca, maxp, prep.
            SortedDictionary<string, byte[]> output = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            output["glyf"] = newGlyf.ToArray();
            output["loca"] = newLoca;
            output["head"] = head;
            // Only these tables are copied, and only when present with data; any other table of
            // the source font is left out of the subset.
            OtfTableTag[] copied = { OtfTableTag.Cmap, OtfTableTag.Cvt, OtfTableTag.Fpgm, OtfTableTag.Hhea, OtfTableTag.Hmtx, OtfTableTag.Maxp, OtfTableTag.Prep };
            // Names line up with copied by index; "cvt " carries a trailing space so that every
            // tag has four bytes.
            string[] copiedNames = { "cmap", "cvt ", "fpgm", "hhea", "hmtx", "maxp", "prep" };
            for (int i = 0; i < copied.Length; i++)
            {
                OtfTable table = GetFontTable(copied[i]);
                if (table != null && table.TableData != null)
                    output[copiedNames[i]] = table.TableData;
            }

            // searchRange ends as the largest power of two not above count. With 10 tables:
            // searchRange 8, entrySelector 3, and the two fields written are 128 and 10*16 - 128 =
            // 32.
            int count = output.Count;
            int searchRange = 1, entrySelector = 0;
            while (searchRange * 2 <= count)
            {
                searchRange *= 2;
                entrySelector++;
            }
            // A 12-byte header plus 16 bytes per table: 10 tables give 172 bytes.
            byte[] directory = new byte[12 + 16 * count];
            WriteUInt32(directory, 0, 0x00010000);
            directory[4] = (byte)(count >> 8);
            directory[5] = (byte)count;
            directory[6] = (byte)((searchRange * 16) >> 8);
            directory[7] = (byte)(searchRange * 16);
            directory[9] = (byte)entrySelector;
            directory[10] = (byte)((count * 16 - searchRange * 16) >> 8);
            directory[11] = (byte)(count * 16 - searchRange * 16);
            // Table data starts right after the directory.
            uint offset = (uint)directory.Length;
            int entry = 12;
            uint fontSum = 0;
            // The same sorted order is used again when the data is written, so the offsets
            // recorded here match the bytes that follow.
            foreach (KeyValuePair<string, byte[]> table in output)
            {
                // Each tag char becomes one byte of the 4-byte tag.
                for (int c = 0; c < 4; c++)
                    directory[entry + c] = (byte)table.Key[c];
                uint sum = CheckSum(table.Value);
                fontSum += sum;
                WriteUInt32(directory, entry + 4, sum);
                WriteUInt32(directory, entry + 8, offset);
                WriteUInt32(directory, entry + 12, (uint)table.Value.Length);
                // Offsets advance by the length rounded up to 4: a 13-byte table takes 16.
                offset += (uint)((table.Value.Length + 3) & ~3);
                entry += 16;
            }
            // The directory bytes count toward the whole-font sum together with every table.
            fontSum += CheckSum(directory);
            // head is the same array stored in output, so this adjustment reaches the written
            // font; its directory checksum was taken while the field was still zero.
            WriteUInt32(head, 8, 0xB1B0AFBA - fontSum);

            // The directory is written first, then each table in sorted order.
            PdfBlockStream fontStream = new PdfBlockStream();
            fontStream.Write(directory, 0, directory.Length);
            foreach (byte[] data in output.Values)
            {
                fontStream.Write(data, 0, data.Length);
                // Zero padding to 4 bytes, mirroring the rounding of the offsets.
                for (int pad = data.Length; (pad & 3) != 0; pad++)
                    fontStream.WriteByte(0);
            }
            return fontStream;
        }

        /// <summary>
        /// Big-endian store: 0x00010000 becomes 00 01 00 00.
        /// </summary>
        static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Sums the data as big-endian 32-bit words, padding a short last word with zeros. Bytes 00
        /// 01 02 give the word 0x00010200. The sum wraps on overflow because uint arithmetic is
        /// unchecked by default.
        /// </summary>
        static uint CheckSum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 4)
            {
                uint word = 0;
                for (int b = 0; b < 4; b++)
                    word = (word << 8) | (uint)((i + b < data.Length) ? data[i + b] : 0);
                sum += word;
            }
            return sum;
        }

        internal PdfPath GetGlyphPath(int glyphID)
        {
            // Stays null when glyf or loca is missing, the ID is out of range, or the glyph holds
            // 10 bytes or fewer.
            PdfPath result = null;
            OtfGlyfTable glyfTable = GetFontTable(OtfTableTag.Glyf) as OtfGlyfTable;
            OtfLocaTable locaTable = GetFontTable(OtfTableTag.Loca) as OtfLocaTable;
            if (locaTable == null || glyfTable == null)
                return result;
            uint[] offsets = locaTable.Offsets;

            // Any exception while parsing is swallowed, and whatever path had been built so far is
            // returned.
            try
            {
                if (glyphID < 0 || offsets == null || glyphID >= offsets.Length - 1)
                    return result;
                uint start = offsets[glyphID];
                uint end = offsets[glyphID + 1];
                // A glyph this short has no outline data, so no path object is created and null is
                // returned.
                if (end - start <= 10) // Empty Glyph?
                    return result;
                result = new PdfPath();
                MemoryStream input = new MemoryStream(glyfTable.TableData);
                long seek = input.Seek(offsets[glyphID], SeekOrigin.Begin);
                // The 16-bit contour count decides which reader is used.
                short numberOfContours = PdfNumberReader.ReadShort(input, sharedBuffer);
                if (numberOfContours > 0)
                {
                    ReadGlyphOutline(input, offsets, glyphID, result, null);
                }
                else
                {
                    // A count of zero or less goes to the composite reader, which expects the
                    // stream positioned just after the count.
                    ReadCompositeGlyphOutline(input, offsets, result);
                }
            }
            catch
            {
            }

            return result;

        }

        void ReadGlyphOutline(Stream input, uint[] offsets, int glyphID, PdfPath path, PdfMatrix matrix)
        {
            // Component indexes from composites come here unchecked, so the range is tested again.
            if (glyphID < 0 || glyphID >= offsets.Length)
                return;
            long seek = input.Seek(offsets[glyphID], SeekOrigin.Begin);

            short numberOfContours = PdfNumberReader.ReadShort(input, sharedBuffer);
            // Counts above 128 are skipped, and so are zero or negative counts. A component that
            // is itself composite therefore adds nothing.
            if (numberOfContours <= 0 || numberOfContours > 128) // Empty or unsupported Glyph
                return;
            // Simple Glyph Description
            short xMin = PdfNumberReader.ReadShort(input, sharedBuffer);
            // The bounding box is read only to advance the stream; its values are not used.
            short yMin = PdfNumberReader.ReadShort(input, sharedBuffer);
            short xMax = PdfNumberReader.ReadShort(input, sharedBuffer);
            short yMax = PdfNumberReader.ReadShort(input, sharedBuffer);
            PdfPoint[] tmp = new PdfPoint[]{new PdfPoint(), new PdfPoint(),
						new PdfPoint(), new PdfPoint()};
            int i = 0;
            // Last point index of each contour; the last entry gives the total number of points.
            ushort[] endPts = new ushort[numberOfContours];
            for (i = 0; i < numberOfContours; i++)
                endPts[i] = PdfNumberReader.ReadUShort(input, sharedBuffer);
            int instructionLength = PdfNumberReader.ReadUShort(input, sharedBuffer);
            // The instruction bytes are skipped; only the outline is needed.
            seek = input.Seek(instructionLength, SeekOrigin.Current);
            // With endPts {3, 7} there are 8 points.
            int numberOfPoints = endPts[endPts.Length - 1] + 1;
            // Four extra slots hold the tmp points appended after the outline.
            PdfPoint[] points = new PdfPoint[numberOfPoints + 4];
            byte[] flags = new byte[numberOfPoints + 4];
            for (i = 0; i < numberOfPoints; i++)
            {
                // One flag byte per point, unless a repeat count follows.
                byte flag = (byte)PdfNumberReader.ReadByte(input);
                flags[i] = flag;
                points[i] = new PdfPoint();
                if ((flags[i] & 0x08) == 0x08)
                {
                    // Flag bit 0x08 means the next byte is a repeat count: a count of 3 gives the
                    // same flag to the next three points. Indexes past the point count are
                    // ignored.
                    for (byte repeatCount = (byte)PdfNumberReader.ReadByte(input); repeatCount > 0; repeatCount--)
                    {
                        i++;
                        if (i < numberOfPoints)
                        {
                            flags[i] = flag;
                            points[i] = new PdfPoint();
                        }
                    }
                }
            }
            int param = 0;
            int sum = 0;
            for (i = 0; i < numberOfPoints; i++)
            {
                param = 0;
                // X rules: with 0x02, one byte is read and negated unless 0x10 is set. Without
                // 0x02, a 16-bit delta is read unless 0x10 is set, in which case the delta is 0.
                if ((flags[i] & 0x02) != 0)
                {
                    param = PdfNumberReader.ReadByte(input);
                    if ((flags[i] & 0x10) == 0)
                    {
                        param = -param;
                    }
                }
                else if ((flags[i] & 0x10) == 0)
                {
                    param = PdfNumberReader.ReadShort(input, sharedBuffer);
                }
                // Deltas accumulate, so points hold absolute positions: deltas 10, -3, 5 give X
                // values 10, 7, 12.
                sum += param;
                points[i].X = (double)sum;
                // Clears bits 0x02 and 0x10, which the Y pass does not need. Bit 0 (on-curve) and
                // the Y bits 0x04 and 0x20 stay.
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            param = 0;
            sum = 0;
            for (i = 0; i < numberOfPoints; i++)
            {
                param = 0;
                // Y uses the same scheme with bits 0x04 and 0x20 in place of 0x02 and 0x10.
                if ((flags[i] & 0x04) != 0)
                {
                    param = PdfNumberReader.ReadByte(input);
                    if ((flags[i] & 0x20) == 0)
                    {
                        param = -param;
                    }
                }
                else if ((flags[i] & 0x20) == 0)
                {
                    param = PdfNumberReader.ReadShort(input, sharedBuffer);
                }
                sum += param;
                points[i].Y = (double)sum;
                // After both passes, flags & 3 is 0 or 1, which is what GetGlyphPath reads as
                // off-curve or on-curve.
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            // The four tmp points are appended after the outline points. When tmp[0].X is
            // non-zero, every X is shifted by it.
            System.Array.Copy(tmp, 0, points, numberOfPoints, 4);
            numberOfPoints += 4;
            if (tmp[0].X != 0.0)
            {
                double adjust = tmp[0].X;
                for (i = 0; i < numberOfPoints; i++)
                    points[i].X -= adjust;
            }
            // Only component glyphs get a matrix; it is applied to the points before the path is
            // built.
            if (matrix != null)
            {
                matrix.TransformPoints(points);
            }
            // A null or failing contour build drops this glyph's outline without stopping the
            // glyphs around it.
            try
            {
                PdfPath glyphPath = GetGlyphPath(endPts, points, flags);
                path.AddPath(glyphPath);
            }
            catch
            {
            }
        }

        void ReadCompositeGlyphOutline(Stream input, uint[] offsets, PdfPath path)
        {
            // Reads every component record, then draws each component's outline with its transform
            // into the same path.
            OtfCompositeGlyph compositeGlyph = null;
            ushort flag = 0;
            List<OtfCompositeGlyph> components = new List<OtfCompositeGlyph>();

            // Composite Glyph Description
            short xMin = PdfNumberReader.ReadShort(input, sharedBuffer);
            // The bounding box is read only to reach the component records.
            short yMin = PdfNumberReader.ReadShort(input, sharedBuffer);
            short xMax = PdfNumberReader.ReadShort(input, sharedBuffer);
            short yMax = PdfNumberReader.ReadShort(input, sharedBuffer);
            // All records are read before any outline, because ReadGlyphOutline seeks the shared
            // stream and would lose this position.
            do
            {
                compositeGlyph = new OtfCompositeGlyph();
                components.Add(compositeGlyph);
                flag = PdfNumberReader.ReadUShort(input, sharedBuffer);
                compositeGlyph.Flags = flag;
                compositeGlyph.GlyphIndex = PdfNumberReader.ReadUShort(input, sharedBuffer);
                compositeGlyph.XScale = 1.0;
                compositeGlyph.YScale = 1.0;
                // Bit 0x0001 selects 16-bit arguments; otherwise each argument is a signed byte.
                if ((flag & 0x0001) == 0x0001)	// arguments are words
                {
                    compositeGlyph.Argument1 = PdfNumberReader.ReadShort(input, sharedBuffer);
                    compositeGlyph.Argument2 = PdfNumberReader.ReadShort(input, sharedBuffer);
                }
                else
                {
                    compositeGlyph.Argument1 = (sbyte)PdfNumberReader.ReadByte(input);
                    compositeGlyph.Argument2 = (sbyte)PdfNumberReader.ReadByte(input);
                }
                // Transform forms: one scale for both axes, separate X and Y scales, or a 2x2
                // matrix. The matrix form is also used when the flag word equals 0x110F exactly.
                if ((flag & 0x0008) == 0x0008)	// WE HAVE A SCALE
                {
                    compositeGlyph.XScale = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                    compositeGlyph.YScale = compositeGlyph.XScale;
                }
                else if ((flag & 0x0040) == 0x0040)	// WE HAVE AN X AND Y SCALE
                {
                    compositeGlyph.XScale = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                    compositeGlyph.YScale = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                }
                else if ((flag & 0x0080) == 0x0080 || flag == 0x110F)	// WE HAVE A 2 by 2
                {
                    compositeGlyph.XScale = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                    compositeGlyph.Scale01 = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                    compositeGlyph.Scale10 = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                    compositeGlyph.YScale = PdfNumberReader.ReadF2Dot14(input, sharedBuffer);
                }
            } while ((flag & 0x0020) != 0);	// MORE COMPONENTS

            // These values live outside the loop, so a component that sets none of them reuses the
            // previous component's offsets and scales.
            double xScale = 1.0;
            double scale01 = 0.0;
            double scale10 = 0.0;
            double yScale = 1.0;
            double xOffset = 0.0;
            double yOffset = 0.0;

            for (int i = 0; i < components.Count; i++)
            {
                compositeGlyph = components[i];
                // Bit 0x0002 marks the arguments as an x/y offset; otherwise the offset stays as
                // it was.
                if ((compositeGlyph.Flags & 0x0002) == 0x0002)	// arguments are x/y values
                {
                    xOffset = compositeGlyph.Argument1;
                    yOffset = compositeGlyph.Argument2;
                }
                if ((compositeGlyph.Flags & 0x0008) == 0x0008 ||
                    (compositeGlyph.Flags & 0x0040) == 0x0040)
                {
                    xScale = compositeGlyph.XScale;
                    yScale = compositeGlyph.YScale;
                }
                // The 2x2 form sets both the offset and all four matrix entries.
                if ((compositeGlyph.Flags & 0x0080) == 0x0080 ||
                    compositeGlyph.Flags == 0x110F)	// WE HAVE A 2 by 2
                {
                    xOffset = compositeGlyph.Argument1;
                    yOffset = compositeGlyph.Argument2;
                    xScale = compositeGlyph.XScale;
                    scale01 = compositeGlyph.Scale01;
                    scale10 = compositeGlyph.Scale10;
                    yScale = compositeGlyph.YScale;
                }
                var matrix = new PdfMatrix(xScale, scale01, scale10, yScale, xOffset, yOffset);
                // The component's own glyph data is read from its loca offset and added to path
                // through the matrix.
                ReadGlyphOutline(input, offsets, compositeGlyph.GlyphIndex, path, matrix);
            }
        }

        PdfPath GetGlyphPath(ushort[] endPoints, PdfPoint[] points, byte[] flags)
        {
            // Builds one subpath per contour from quadratic glyph points, scaling each coordinate
            // by 1000/2048, so 2048 becomes 1000 and 1024 becomes 500. It returns null on a point
            // layout it does not accept.
            PdfPath path = new PdfPath();
            int startIndex = 0;
            for (int i = 0; i < endPoints.Length; i++)
            {
                // Cleared when the contour already ends with a curve back to its start point, so
                // no closing line is added.
                bool closeWithLine = true;
                int endIndex = endPoints[i];
                double px = points[startIndex].X;
                double py = points[startIndex].Y;
                double x = points[endIndex].X;
                double y = points[endIndex].Y;
                double mx = px;
                double my = py;
                // Point types: 1 is on-curve, 0 is an off-curve quadratic control point, 2 begins
                // a pair of cubic control points.
                byte pointType = (byte)(flags[startIndex] & 0x3);
                if (pointType == 2) // start-point cannot be off-curve
                    return null;
                // An off-curve first point needs another start. If the last point is on-curve, the
                // path starts there and the last point is dropped from the walk. Otherwise it
                // starts halfway between the first and last points.
                if (pointType == 0)
                {
                    if (((flags[endIndex] & 0x3) == 1))
                    {
                        px = x;
                        py = y;
                        endIndex--; // curve includes end-point
                    }
                    else
                    {
                        // First (0,0) and last (100,200) give a start point of (50,100).
                        px = (px + x) / 2.0;
                        py = (py + y) / 2.0;
                        x = px;
                        y = py;
                    }
                    // Backs up one so the loop's first increment visits the first point as a
                    // control point.
                    startIndex--; // for loop adjustment
                }
                path.StartSubpath(px * 1000.0 / 2048.0, py * 1000.0 / 2048.0);
                while (startIndex < endIndex)
                {
                    startIndex++;
                    pointType = (byte)(flags[startIndex] & 0x3);
                    // An on-curve point is joined with a straight line.
                    if (pointType == 1)
                    {
                        path.AddLineTo(points[startIndex].X * 1000.0 / 2048.0, points[startIndex].Y * 1000.0 / 2048.0);
                    }
                    else if (pointType == 0)
                    {
                        // A run of off-curve points: between two of them, the curve ends at their
                        // midpoint.
                        bool reachedOnCurve = false;
                        mx = points[startIndex].X;
                        my = points[startIndex].Y;
                        while (startIndex < endIndex)
                        {
                            startIndex++;
                            pointType = (byte)(flags[startIndex] & 0x3);
                            double next_x = points[startIndex].X;
                            double next_y = points[startIndex].Y;

                            if (pointType == 1)
                            {
                                path.AddQuadraticBezierTo(mx * 1000.0 / 2048.0, my * 1000.0 / 2048.0,
                                                next_x * 1000.0 / 2048.0, next_y * 1000.0 / 2048.0);
                                reachedOnCurve = true;
                                break;
                            }
                            if (pointType != 0)
                            {
                                return null;
                            }
                            // Controls at (0,0) and (100,0) give a curve ending at (50,0), and the
                            // next curve uses (100,0) as its control.
                            double tx = (mx + next_x) / 2.0;
                            double ty = (my + next_y) / 2.0;
                            path.AddQuadraticBezierTo(mx * 1000.0 / 2048.0, my * 1000.0 / 2048.0,
                                             tx * 1000.0 / 2048.0, ty * 1000.0 / 2048.0);
                            mx = next_x;
                            my = next_y;
                        }
                        if (reachedOnCurve)
                            continue;

                        // The contour ended on an off-curve point, so the curve closes back onto
                        // the start point.
                        path.AddQuadraticBezierTo(mx * 1000.0 / 2048.0, my * 1000.0 / 2048.0,
                                        px * 1000.0 / 2048.0, py * 1000.0 / 2048.0);
                        closeWithLine = false;
                        break;
                    }
                    else
                    {
                        // A type 2 point must be followed by a second type 2 point; otherwise the
                        // path is rejected.
                        if (startIndex + 1 > endIndex || (flags[startIndex + 1] & 0x3) != 2)
                            return null; // quadratic structure
                        startIndex += 2;
                        double qx = points[startIndex - 2].X;
                        double qy = points[startIndex - 2].Y;
                        double qx2 = points[startIndex - 1].X;
                        double qy2 = points[startIndex - 1].Y;
                        // With an end point left in the contour, the cubic ends there; otherwise
                        // it wraps to the start point and closes the contour.
                        if (startIndex <= endIndex)
                        {
                            double px2 = points[startIndex].X;
                            double py2 = points[startIndex].Y;
                            path.AddBezierTo(qx * 1000.0 / 2048.0, qy * 1000.0 / 2048.0,
                                qx2 * 1000.0 / 2048.0, qy2 * 1000.0 / 2048.0,
                                px2 * 1000.0 / 2048.0, py2 * 1000.0 / 2048.0);
                        }
                        else
                        {
                            path.AddBezierTo(qx * 1000.0 / 2048.0, qy * 1000.0 / 2048.0,
                                            qx2 * 1000.0 / 2048.0, qy2 * 1000.0 / 2048.0,
                                            px * 1000.0 / 2048.0, py * 1000.0 / 2048.0);
                            closeWithLine = false;
                            break;
                        }
                    }
                }
                if (closeWithLine)
                {
                    // Closes the contour with a line back to the start point.
                    path.AddLineTo(px * 1000.0 / 2048.0, py * 1000.0 / 2048.0);
                }
                // The next contour starts after this contour's last point, whatever the walk above
                // did to startIndex.
                startIndex = endPoints[i] + 1;
            }
            // CloseSubpath is called once, after all contours.
            path.CloseSubpath();
            return path;
        }

        internal PdfCosStream GenerateToUnicodeCMap()
        {
            // Each text piece is encoded into this buffer by SplitProject, and the size it returns
            // bounds the write.
            byte[] buffer = new byte[1024];

            PdfBlockStream cmapStream = new PdfBlockStream();
            // Header, one code space range from 0000 to FFFF, then the bfchar blocks.
            string cmap = "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n" +
				"/CIDSystemInfo << /Registry (Adobe)/Ordering (UCS)/Supplement 0>> def\n" +
				"/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n";
            int size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
            cmapStream.Write(buffer, 0, size);

            cmap = "1 begincodespacerange\n" +
			"<0000><FFFF>\n" +
			"endcodespacerange\n";
            size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
            cmapStream.Write(buffer, 0, size);

            // Entries go in blocks of at most 100: with 250 entries, blocks of 100, 100 and 50,
            // each opened with its own count.
            int totalCounters = characterToCodeMap.Count;
            if (totalCounters > 0)
            {
                int chunk = System.Math.Min(totalCounters, 100);
                int resetCounter = chunk;
                cmap = chunk.ToString() + " beginbfchar\n";
                size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
                cmapStream.Write(buffer, 0, size);

                foreach (KeyValuePair<int, char> entry in characterToCodeMap)
                {
                    // Glyph ID, then code, each as four hex digits: glyph 36 with 'A' becomes
                    // "<0024> <0041>".
                    cmap = string.Format("<{0:X04}> <{1:X04}>\n", entry.Key, (int)entry.Value);
                    size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
                    cmapStream.Write(buffer, 0, size);
                    resetCounter--;
                    // When a block is full it is closed, and a new block is opened only while
                    // entries remain.
                    if (resetCounter == 0)
                    {
                        size = StoreSettings.SaveStore.SplitProject("endbfchar\n", buffer);
                        cmapStream.Write(buffer, 0, size);
                        totalCounters -= chunk;
                        if (totalCounters > 0)
                        {
                            chunk = System.Math.Min(totalCounters, 100);
                            resetCounter = chunk;
                            cmap = chunk.ToString() + " beginbfchar\n";
                            size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
                            cmapStream.Write(buffer, 0, size);
                        }
                    }
                }
            }

            cmap = "endcmap\nCMapName currentdict /CMap defineresource pop\nend end\n";
            size = StoreSettings.SaveStore.SplitProject(cmap, buffer);
            cmapStream.Write(buffer, 0, size);
            // Filter is set to FlateDecode, and the stream content is what FileTree.ShowControl
            // returns for cmapStream.
            PdfCosStream toUnicode = new PdfCosStream();
            toUnicode[PdfNames.Filter] = PdfNames.FlateDecode;
            toUnicode.InternalStream = FileTree.ShowControl(cmapStream);

            return toUnicode;
        }

        internal PdfCosDictionaryContainer GetDescendantFontMetric(bool isSubset, bool isComposite)
        {
            // Seeds a Random with the tick count plus a weighted sum of GUID bytes, for the
            // six-letter subset tag.
            Guid guid = Guid.NewGuid();
            byte[] bytes = guid.ToByteArray();
            int secondary = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Byte i is weighted by 2 to the power 15-i: byte 0 counts 32768 times, byte 15
                // once.
                secondary += (bytes[i] * (1 << (15 - i)));
            }
            Random random = new Random(Environment.TickCount + secondary);
            // Each letter is 65 plus 0 to 25, so it is an uppercase A to Z.
            int ascii1 = random.Next(26) + 65;
            int ascii2 = random.Next(26) + 65;
            int ascii3 = random.Next(26) + 65;
            int ascii4 = random.Next(26) + 65;
            int ascii5 = random.Next(26) + 65;
            int ascii6 = random.Next(26) + 65;


            // Subset names become "/ABCDEF+" followed by the font name; otherwise the prefix is
            // only "/".
            string prefix = (isSubset == true) ? string.Format(CultureInfo.InvariantCulture,
                "/{0}{1}{2}{3}{4}{5}+", (char)ascii1, (char)ascii2, (char)ascii3, (char)ascii4, (char)ascii5, (char)ascii6) : "/";


            string fontName = "Unknown";
            // The name comes from the name table's ShowTextFile, or "Unknown" when there is no
            // name table.
            ToolboxResolver nameTable = GetFontTable(OtfTableTag.Name) as ToolboxResolver;
            if (nameTable != null)
                fontName = nameTable.ShowTextFile;
            // Composite fonts get the Type0 form with a CID descendant; otherwise the simple
            // TrueType form, which requires GenerateWidths to have run first.
            PdfCosDictionaryContainer fontDictionary = (isComposite == true)
                ? GetType0Font(prefix, fontName) : GetTrueTypeFont(prefix, fontName);
            // Recorded only here, so IsSubset reflects the last call.
            this.isSubset = isSubset;
            // A MenuItemResolver over this font is attached under StubQueue.firstName.
            fontDictionary[StubQueue.firstName] = new MenuItemResolver(this);
            return fontDictionary;
        }

        internal void GenerateWidths()
        {
            // Widths for codes 0 to 255, taken straight from GetAdvanceWidth.
            cidToGidMap = new double[256];
            for (int i = 0; i < 256; i++)
            {
                int glyphID = GetGlyphID((char)i);
                if (glyphID != -1)
                {
                    cidToGidMap[i] = (double)GetAdvanceWidth(glyphID);
                }
                else
                {
                    // A code the font cannot map gets the width of the space glyph, or 0 when
                    // space is unmapped too.
                    glyphID = GetGlyphID((char)' ');
                    cidToGidMap[i] = glyphID != -1 ? (double)GetAdvanceWidth(glyphID) : 0.0;
                }
            }
        }

        PdfCosDictionaryContainer GetTrueTypeFont(string prefix, string fontName)
        {
            // Metrics are scaled to units of 1000 per em, with the int product divided by
            // UnitsPerEm.
            PdfCosDictionaryContainer fontDescriptor = new PdfCosDictionaryContainer();
            fontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            fontDescriptor[PdfNames.FontName] = new PdfCosName(prefix + fontName);

            // capHeight
            fontDescriptor[PdfNames.CapHeight] = new PdfCosNumber(((int)(this.Os2Table.UsWinAscent * 1000) / this.HeadTable.UnitsPerEm));

            // With UnitsPerEm 2048 and STypoAscender 1854: 1854000 / 2048 = 905, truncated.
            int ascender = (int)(this.Os2Table.STypoAscender * 1000) / this.HeadTable.UnitsPerEm;
            // A typographic ascender that scales to 0 is replaced by the scaled UsWinAscent.
            if (ascender == 0)
            {
                ascender = ((int)(this.Os2Table.UsWinAscent * 1000) / this.HeadTable.UnitsPerEm);
            }
            fontDescriptor[PdfNames.Ascent] = new PdfCosNumber((int)ascender);

            // descent
            fontDescriptor[PdfNames.Descent] = new PdfCosNumber((int)(this.Os2Table.STypoDescender * 1000) / this.HeadTable.UnitsPerEm);

            // Leading
            fontDescriptor[PdfNames.Leading] = new PdfCosNumber((int)(this.Os2Table.STypoLineGap * 1000) / this.HeadTable.UnitsPerEm);

            // stemV
            fontDescriptor[PdfNames.StemV] = new PdfCosNumber(80);

            // POST
            // italicAngle
            if (this.PostTable != null)
            {
                // Without a post table the italic angle falls back to 0.
                fontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(this.PostTable.ItalicAngle);
            }
            else
            {
                fontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(0.0);
            }

            // HEAD
            // fontBBox
            double[] dummy = new double[]{
						(double)this.HeadTable.XMin*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.YMin*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.XMax*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.YMax*1000/this.HeadTable.UnitsPerEm
					};
            // The box is scaled with double division, so it keeps fractions: XMin -100 at 2048
            // units per em gives -48.828125.
            fontDescriptor[PdfNames.FontBBox] = new PdfCosArray(dummy);

            // flags
            fontDescriptor[PdfNames.Flags] = new PdfCosNumber(DefaultFlags);

            fontDescriptor[PdfNames.ParseFont] = PdfCosNull.Instance;

            PdfCosDictionaryContainer trueTypeFont = new PdfCosDictionaryContainer();
            trueTypeFont[PdfNames.Type] = PdfNames.Font;
            trueTypeFont[PdfNames.Subtype] = PdfNames.TrueType;
            trueTypeFont[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            trueTypeFont[PdfNames.Name] = new PdfCosName(prefix + fontName);
            // FirstChar 0 and LastChar 255 match the 256 entries GenerateWidths fills.
            trueTypeFont[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            trueTypeFont[PdfNames.FirstChar] = new PdfCosNumber(0.0);
            trueTypeFont[PdfNames.LastChar] = new PdfCosNumber(255.0);
            // Throws or holds nothing useful if GenerateWidths has not filled cidToGidMap yet.
            PdfCosArray widths = new PdfCosArray(cidToGidMap);
            trueTypeFont[PdfNames.Widths] = widths;
            trueTypeFont[PdfNames.FontDescriptor] = fontDescriptor;
            return trueTypeFont;
        }

        PdfCosDictionaryContainer GetType0Font(string prefix, string fontName)
        {
            // Descriptor built exactly as in GetTrueTypeFont.
            PdfCosDictionaryContainer fontDescriptor = new PdfCosDictionaryContainer();
            fontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            fontDescriptor[PdfNames.FontName] = new PdfCosName(prefix + fontName);

            // capHeight
            fontDescriptor[PdfNames.CapHeight] = new PdfCosNumber((int)(this.Os2Table.UsWinAscent * 1000) / this.HeadTable.UnitsPerEm);

            int ascender = (int)(this.Os2Table.STypoAscender * 1000) / this.HeadTable.UnitsPerEm;
            if (ascender == 0)
            {
                ascender = ((int)(this.Os2Table.UsWinAscent * 1000) / this.HeadTable.UnitsPerEm);
            }
            fontDescriptor[PdfNames.Ascent] = new PdfCosNumber((int)ascender);

            // descent
            fontDescriptor[PdfNames.Descent] = new PdfCosNumber((int)(this.Os2Table.STypoDescender * 1000) / this.HeadTable.UnitsPerEm);

            // Leading
            fontDescriptor[PdfNames.Leading] = new PdfCosNumber((int)(this.Os2Table.STypoLineGap * 1000) / this.HeadTable.UnitsPerEm);

            // stemV
            fontDescriptor[PdfNames.StemV] = new PdfCosNumber(80);

            // POST
            // italicAngle
            if (this.PostTable != null)
            {
                fontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(this.PostTable.ItalicAngle);
            }
            else
            {
                fontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(0.0);
            }

            // HEAD
            // fontBBox
            double[] dummy = new double[]{
						(double)this.HeadTable.XMin*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.YMin*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.XMax*1000/this.HeadTable.UnitsPerEm,
						(double)this.HeadTable.YMax*1000/this.HeadTable.UnitsPerEm
					};
            fontDescriptor[PdfNames.FontBBox] = new PdfCosArray(dummy);

            // flags
            fontDescriptor[PdfNames.Flags] = new PdfCosNumber(DefaultFlags);

            fontDescriptor[PdfNames.ParseFont] = PdfCosNull.Instance;

            // CIDSystemInfo registry Adobe, ordering Identity, supplement 0.
            PdfCosDictionary CIDSystemInfo = new PdfCosDictionary();
            CIDSystemInfo[PdfNames.Registry] = new PdfCosString("Adobe");
            CIDSystemInfo[PdfNames.Ordering] = new PdfCosString("Identity");
            CIDSystemInfo[PdfNames.Supplement] = new PdfCosNumber(0);

            PdfCosDictionaryContainer cidFont = new PdfCosDictionaryContainer();
            cidFont[PdfNames.Type] = PdfNames.Font;
            cidFont[PdfNames.Subtype] = PdfNames.CIDFontType2;
            cidFont[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            // Identity CIDToGIDMap, matching the Identity-H encoding below, so a character code is
            // used directly as a glyph ID.
            cidFont[PdfNames.CIDToGIDMap] = PdfNames.Identity;
            cidFont[PdfNames.CIDSystemInfo] = CIDSystemInfo;
            cidFont[PdfNames.FontDescriptor] = fontDescriptor;
            // W is left as an empty array, so no per-glyph widths are written here.
            cidFont[PdfNames.W] = new PdfCosArray();

            PdfCosDictionaryContainer type0Font = new PdfCosDictionaryContainer();
            type0Font[PdfNames.Type] = PdfNames.Font;
            type0Font[PdfNames.Subtype] = PdfNames.Type0;
            type0Font[PdfNames.BaseFont] = new PdfCosName(prefix + fontName);
            type0Font[PdfNames.Encoding] = PdfNames.IdentityH;
            PdfCosArray descendantFonts = new PdfCosArray();
            descendantFonts.Add(cidFont);
            // The CID font is the only entry in DescendantFonts.
            type0Font[PdfNames.DescendantFonts] = descendantFonts;

            return type0Font;
        }

        /// <summary>
        /// Descriptor Flags bits: a fixed-pitch, non-symbolic, italic font gets 1 | 32 | 64 = 97.
        /// </summary>
        internal int DefaultFlags
        {
            get
            {
                int flags = 0;
                if (this.PostTable != null)
                {
                    if (this.PostTable.IsFixedPitch != 0)
                    {
                        flags |= 1;    // Fixed pitch
                    }
                }

                // The font counts as symbolic when a record exists for the pair (3,0); without a
                // cmap it is non-symbolic.
                bool isSymbol = CmapTable != null && CmapTable.IncreaseReference(3, 0) != null;
                flags |= (isSymbol == true) ? 4 : 32;  // Symbolic or Nonsymbolic

                // Bits 0x2 and 0x1 of the head table's BatchBuildNetwork turn on 64 and 262144
                // respectively.
                if ((this.HeadTable.BatchBuildNetwork & 0x2) != 0)
                {
                    flags |= 64;    // Italic
                }

                if ((this.HeadTable.BatchBuildNetwork & 0x1) != 0)
                {
                    flags |= 262144;    // Force Bold
                }
                return flags;
            }
        }

        /// <summary>
        /// Holds the 256 widths from GenerateWidths, one per single-byte code; GetTrueTypeFont
        /// writes them as the Widths array.
        /// </summary>
        double[] cidToGidMap;

        #endregion

    }
}
