/*
 * Parses OpenType glyph substitution subtables from a stream: class definitions, coverage tables,
 * alternate substitution, and contextual and chained contextual substitution in formats 1 to 3.
 * Each loader is a static factory. It records the stream position at the start of its subtable,
 * reads the fixed header and offset arrays in file order, then seeks to that start plus each
 * offset to load nested tables. The two context dispatchers read the format word and then step
 * back two bytes, so the chosen format loader records the true subtable start. At run time
 * Coverage.GetCoverageIndex and ClassDefinitionTable.GetGlyphClass map a glyph ID to a coverage
 * index or a class and return -1 for glyphs they do not list.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Base of the two class definition formats; the base GetGlyphClass answers -1 for every glyph,
    /// and the subclasses replace it with a lookup in their parsed data.
    /// </summary>
    internal class ClassDefinitionTable : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        protected ushort m_ClassFormat;

        public ClassDefinitionTable()
        {
        }
        internal ushort ClassFormat
        {
            get { return m_ClassFormat; }
            set { m_ClassFormat = value; }
        }

        /// <summary>
        /// Reads the format word and hands the stream to the matching format loader without seeking
        /// back, so that loader starts right after the format word. Any format other than 1 or 2
        /// returns null and reads nothing more.
        /// </summary>
        internal static ClassDefinitionTable LoadClassDefTable(Stream s)
        {
            bool ok = true;
            ClassDefinitionTable classDef = null;
            ushort format = OtfTable.ReadUInt16(s, ref ok);
            switch (format)
            {
                case 1:
                    classDef = ClassDefFormat1Table.LoadClassDef1Table(s);
                    break;
                case 2:
                    classDef = ClassDefFormat2Table.LoadClassDef2Table(s);
                    break;
                default:
                    ok = false;
                    break;
            }

            return classDef;
        }

        /// <summary>
        /// Returns a class number, or -1 when the glyph is not listed; callers can use a negative
        /// result to tell "not classed" from a real class value.
        /// </summary>
        internal virtual int GetGlyphClass(ushort glyphIndex)
        {
            return -1;
        }
    }

    /// <summary>
    /// Format 1 class definition: one class value for each glyph in a run of consecutive glyph IDs
    /// starting at m_StartGlyphID.
    /// </summary>
    internal class ClassDefFormat1Table : ClassDefinitionTable
    {
        private ushort m_StartGlyphID;
        /// <summary>
        /// Holds one class value per glyph, indexed by glyph ID minus m_StartGlyphID.
        /// </summary>
        private ushort[] m_ClassValueArray;

        internal ClassDefFormat1Table()
        {
            this.m_ClassFormat = 1;
        }

        /// <summary>
        /// The stream is expected to sit just after the format word, because LoadClassDefTable has
        /// already consumed it.
        /// </summary>
        internal static ClassDefFormat1Table LoadClassDef1Table(Stream s)
        {
            ClassDefFormat1Table t = new ClassDefFormat1Table();
            t.m_StartGlyphID = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort glyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
            // The array is allocated only while isValid is still set after the two header reads,
            // so a failed header read leaves m_ClassValueArray null.
            if (t.isValid)
            {
                t.m_ClassValueArray = new ushort[glyphCount];
                OtfTable.ReadArrayUint16(s, t.m_ClassValueArray, ref t.isValid);
            }
            return t;
        }

        internal override int GetGlyphClass(ushort glyphIndex)
        {
            // The subtraction is done in int, so a glyph below the start gives a negative index
            // rather than wrapping. Example: start 10 with three values, glyph 12 gives index 2
            // and glyph 9 gives -1, which falls through to return -1.
            int index = glyphIndex - this.m_StartGlyphID;
            if (index >= 0 && index < this.m_ClassValueArray.Length)
                return this.m_ClassValueArray[index];
            return -1;
        }
    }

    /// <summary>
    /// Format 2 class definition: a list of glyph ranges, each of which assigns one class to every
    /// glyph from its start to its end inclusive.
    /// </summary>
    internal class ClassDefFormat2Table : ClassDefinitionTable
    {
        /// <summary>
        /// Flat array of range records, three words each: start glyph, end glyph, class value.
        /// </summary>
        private ushort[] m_ClassRangeGlyphArray;

        internal ClassDefFormat2Table()
        {
            this.m_ClassFormat = 2;
        }

        internal static ClassDefFormat2Table LoadClassDef2Table(Stream s)
        {
            ClassDefFormat2Table t = new ClassDefFormat2Table();
            ushort classRangeCount = OtfTable.ReadUInt16(s, ref t.isValid);
            if (t.isValid)
            {
                // Each range record takes three words, so a count of 4 reads 12 words.
                t.m_ClassRangeGlyphArray = new ushort[classRangeCount * 3];
                OtfTable.ReadArrayUint16(s, t.m_ClassRangeGlyphArray, ref t.isValid);
            }

            return t;
        }

        internal override int GetGlyphClass(ushort glyphIndex)
        {
            // Linear scan over the records, and the first range that contains the glyph wins.
            // Example: with records (5,9,2) and (7,12,3), glyph 8 gets class 2, and glyph 13 gets
            // -1.
            for (int i = 0; i < this.m_ClassRangeGlyphArray.Length; i += 3)
            {
                if (this.m_ClassRangeGlyphArray[i] <= glyphIndex && glyphIndex <= this.m_ClassRangeGlyphArray[i + 1])
                    return this.m_ClassRangeGlyphArray[i + 2];
            }
            return -1;
        }
    }

    /// <summary>
    /// Base of the two coverage formats. GetCoverageIndex returns a glyph's position in the covered
    /// set, or -1 when the glyph is not covered; SetGlyphData receives the raw words that follow
    /// the count.
    /// </summary>
    internal class Coverage : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        protected ushort m_CoverageFormat;

        public Coverage()
        {
        }
        internal ushort CoverageFormat
        {
            get { return m_CoverageFormat; }
            set { m_CoverageFormat = value; }
        }

        internal virtual void SetGlyphData(ushort[] data)
        {
        }

        internal virtual int GetCoverageIndex(int glyphIndex)
        {
            return -1;
        }

        /// <summary>
        /// Both the format word and the count are read before the format is checked. Format 1
        /// treats count as a number of glyph IDs and format 2 as a number of three-word range
        /// records. An unknown format leaves ret null and dataLength zero, so nothing further is
        /// read and null is returned.
        /// </summary>
        internal static Coverage LoadCoverageTable(Stream s)
        {
            bool ok = true;
            Coverage ret = null;
            ushort coverageFormat = OtfTable.ReadUInt16(s, ref ok);
            ushort count = OtfTable.ReadUInt16(s, ref ok);
            int dataLength = 0;
            if (coverageFormat == 1)
            {
                dataLength = count;
                ret = new Coverage1Table();
            }
            else if (coverageFormat == 2)
            {
                dataLength = count * 3;
                ret = new Coverage2Table();
            }
            else
            {
                ok = false;
            }

            // When count is zero, no data is read and SetGlyphData is never called, so the
            // subclass keeps the state its constructor gave it.
            if (dataLength != 0)
            {
                ushort[] data = new ushort[dataLength];
                OtfTable.ReadArrayUint16(s, data, ref ok);
                ret.SetGlyphData(data);
            }

            return ret;
        }
    }

    /// <summary>
    /// Format 1 coverage: an explicit list of glyph IDs, where each ID's coverage index is its
    /// position in the list.
    /// </summary>
    internal class Coverage1Table : Coverage
    {
        /// <summary>
        /// Maps glyph ID to its position in the list; it is created empty in the constructor, so
        /// lookups work even when no data was loaded.
        /// </summary>
        private Dictionary<int, int> m_GlyphIndexMap;

        internal Coverage1Table()
        {
            this.m_CoverageFormat = 1;
            m_GlyphIndexMap = new Dictionary<int, int>();
        }

        /// <summary>
        /// If the list repeats a glyph ID, the later position overwrites the earlier one. Example:
        /// data {30, 41, 30} maps 30 to 2 and 41 to 1.
        /// </summary>
        internal override void SetGlyphData(ushort[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                m_GlyphIndexMap[data[i]] = i;
            }
        }

        internal override int GetCoverageIndex(int glyphIndex)
        {
            if (m_GlyphIndexMap.ContainsKey(glyphIndex))
                return m_GlyphIndexMap[glyphIndex];
            return -1;
        }
    }

    /// <summary>
    /// Format 2 coverage: ranges of glyph IDs, each with the coverage index of its first glyph.
    /// </summary>
    internal class Coverage2Table : Coverage
    {
        /// <summary>
        /// Flat array of range records, three words each: start glyph, end glyph, coverage index of
        /// the start glyph.
        /// </summary>
        private ushort[] m_CoverageRangeGlyphArray;

        internal Coverage2Table()
        {
            this.m_CoverageFormat = 2;
        }

        internal override void SetGlyphData(ushort[] data)
        {
            // Keeps a reference to the passed array rather than copying it.
            m_CoverageRangeGlyphArray = data;
        }

        internal override int GetCoverageIndex(int glyphIndex)
        {
            int index = -1;
            // The loop does not stop at the first hit, so if ranges overlap, the last matching
            // range sets the result.
            for (int i = 0; i < this.m_CoverageRangeGlyphArray.Length; i += 3)
            {
                if (glyphIndex >= this.m_CoverageRangeGlyphArray[i] && glyphIndex <= this.m_CoverageRangeGlyphArray[i + 1])
                {
                    // The index is the range's starting index plus the glyph's distance from the
                    // range start. Example: the record (20, 30, 5) and glyph 25 give 5 + 25 - 20 =
                    // 10.
                    index = this.m_CoverageRangeGlyphArray[i + 2] + glyphIndex - this.m_CoverageRangeGlyphArray[i];
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Alternate substitution: for each covered glyph, a set of alternative glyph IDs, chosen by
    /// the glyph's coverage index.
    /// </summary>
    internal class AlternateSubstTable : SubstLookupSubTable
    {
        private ushort m_SubstFormat;
        private ushort m_CoverageOffset;
        private Coverage m_CoverageTable;
        /// <summary>
        /// One array of alternate glyph IDs per coverage index, in the order the set offsets appear
        /// in the header.
        /// </summary>
        private ushort[][] m_AlternateSets;

        public AlternateSubstTable()
        {
        }
        internal ushort SubstFormat
        {
            get { return m_SubstFormat; }
            set { m_SubstFormat = value; }
        }
        internal ushort CoverageOffset
        {
            get { return m_CoverageOffset; }
            set { m_CoverageOffset = value; }
        }
        internal Coverage CoverageTable
        {
            get { return m_CoverageTable; }
            set { m_CoverageTable = value; }
        }
        internal ushort[][] AlternateSets
        {
            get { return m_AlternateSets; }
            set { m_AlternateSets = value; }
        }

        /// <summary>
        /// Offsets are relative to basePosition, which must be the position of the format word when
        /// the call is made. After loading, the stream is left where the last alternate set ended,
        /// so a caller that reads on must seek again.
        /// </summary>
        internal static AlternateSubstTable LoadAlternateSubstTable(Stream s)
        {
            long basePosition = s.Position;
            AlternateSubstTable t = new AlternateSubstTable();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_CoverageOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort alternateSetCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] alternateSetOffsets = new ushort[alternateSetCount];
            OtfTable.ReadArrayUint16(s, alternateSetOffsets, ref t.isValid);
            // A zero coverage offset leaves m_CoverageTable null, and SubstituteGlyphs then
            // returns null for every glyph.
            if (t.m_CoverageOffset > 0)
            {
                s.Seek(basePosition + t.m_CoverageOffset, SeekOrigin.Begin);
                t.m_CoverageTable = Coverage.LoadCoverageTable(s);
            }

            t.m_AlternateSets = new ushort[alternateSetCount][];
            for (int i = 0; i < alternateSetCount; i++)
            {
                // Each set is a glyph count followed by that many glyph IDs.
                s.Seek(basePosition + alternateSetOffsets[i], SeekOrigin.Begin);
                ushort glyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
                t.m_AlternateSets[i] = new ushort[glyphCount];
                OtfTable.ReadArrayUint16(s, t.m_AlternateSets[i], ref t.isValid);
            }
            return t;
        }

        /// <summary>
        /// Only the first glyph ID is looked at, so at least one must be passed. The result is the
        /// stored alternate array itself, not a copy, and null means the glyph is not covered or
        /// its index has no set.
        /// </summary>
        internal override ushort[] SubstituteGlyphs(params ushort[] glyphIDs)
        {
            if (m_CoverageTable != null)
            {
                int index = m_CoverageTable.GetCoverageIndex(glyphIDs[0]);
                if (index >= 0 && index < m_AlternateSets.Length)
                    return m_AlternateSets[index];
            }
            return null;
        }

        public virtual string GetLookupName()
        {
            return "Alternate lookup";
        }
    }

    /// <summary>
    /// Base and dispatcher for chained contextual substitution. Each format subclass stores
    /// backtrack, input and lookahead matching data along with substitution lookup records.
    /// </summary>
    internal class ChainContextSubstTable : SubstLookupSubTable
    {
        protected ushort m_SubstFormat;

        public ChainContextSubstTable()
        {
        }
        internal ushort SubstFormat
        {
            get { return m_SubstFormat; }
            set { m_SubstFormat = value; }
        }

        /// <summary>
        /// The format word is read only to choose a loader, and then the stream steps back two
        /// bytes so the loader records the subtable's own start as basePosition. The nested offsets
        /// are relative to that start. A failed read or a format other than 1 to 3 returns null.
        /// </summary>
        internal static ChainContextSubstTable LoadChainContextSubstTable(Stream s)
        {
            bool ok = true;
            ChainContextSubstTable t = null;
            ushort format = OtfTable.ReadUInt16(s, ref ok);
            if (ok)
            {
                s.Seek(-2, SeekOrigin.Current);
                switch (format)
                {
                    case 1:
                        t = ChainContextSubstFormat1Table.LoadChainContextSubst1Table(s);
                        break;
                    case 2:
                        t = ChainContextSubstFormat2Table.LoadChainContextSubst2Table(s);
                        break;
                    case 3:
                        t = ChainContextSubstFormat3Table.LoadChainContextSubst3Table(s);
                        break;
                }
            }
            return t;
        }

        public virtual string GetLookupName()
        {
            return "Chaining context lookup";
        }
    }

    /// <summary>
    /// Chained context format 1: rules written as glyph sequences, grouped into rule sets stored by
    /// position.
    /// </summary>
    internal class ChainContextSubstFormat1Table : ChainContextSubstTable
    {
        private Coverage m_CoverageTable;
        /// <summary>
        /// Outer index is the rule set's position in the header. An entry stays null when its
        /// offset is zero, and the inner array holds that set's rules in order.
        /// </summary>
        private ChainSubRuleTable[][] m_ChainSubRuleSets;

        internal ChainContextSubstFormat1Table()
        {
        }

        /// <summary>
        /// The header, coverage offset and every rule set offset are read before any seek, because
        /// the seeks move the stream away from the header.
        /// </summary>
        internal static ChainContextSubstFormat1Table LoadChainContextSubst1Table(Stream s)
        {
            long basePosition = s.Position;
            ChainContextSubstFormat1Table t = new ChainContextSubstFormat1Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort ruleSetCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] ruleSetOffsets = new ushort[ruleSetCount];
            OtfTable.ReadArrayUint16(s, ruleSetOffsets, ref t.isValid);
            if (coverageOffset > 0)
            {
                s.Seek(basePosition + coverageOffset, SeekOrigin.Begin);
                t.m_CoverageTable = Coverage.LoadCoverageTable(s);
            }

            t.m_ChainSubRuleSets = new ChainSubRuleTable[ruleSetCount][];
            for (int i = 0; i < ruleSetCount; i++)
            {
                if (ruleSetOffsets[i] != 0)
                {
                    s.Seek(basePosition + ruleSetOffsets[i], SeekOrigin.Begin);
                    ushort ruleCount = OtfTable.ReadUInt16(s, ref t.isValid);
                    ushort[] ruleOffsets = new ushort[ruleCount];
                    OtfTable.ReadArrayUint16(s, ruleOffsets, ref t.isValid);
                    t.m_ChainSubRuleSets[i] = new ChainSubRuleTable[ruleCount];
                    for (int j = 0; j < ruleCount; j++)
                    {
                        // Rule offsets are relative to their rule set, not to the subtable, so
                        // both offsets are added to basePosition.
                        s.Seek(basePosition + ruleSetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
                        t.m_ChainSubRuleSets[i][j] = ChainSubRuleTable.LoadChainSubRuleTable(s);
                    }
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Chaining context lookup - format 1";
        }
    }

    /// <summary>
    /// Chained context format 2: rules written as glyph classes. Separate class definitions
    /// classify the backtrack, input and lookahead glyphs.
    /// </summary>
    internal class ChainContextSubstFormat2Table : ChainContextSubstTable
    {
        private Coverage m_CoverageTable;
        private ClassDefinitionTable m_BacktrackClassDef;
        private ClassDefinitionTable m_InputClassDef;
        private ClassDefinitionTable m_LookaheadClassDef;
        /// <summary>
        /// Rule sets stored by their position in the header. A zero offset leaves a null entry, so
        /// callers must check before they index into an entry.
        /// </summary>
        private ChainSubClassRuleTable[][] m_ChainSubClassSets;

        internal ChainContextSubstFormat2Table()
        {
        }

        /// <summary>
        /// All five header words and the class set offsets are read before any seek. Each nested
        /// table with a zero offset is skipped and its field stays null.
        /// </summary>
        internal static ChainContextSubstFormat2Table LoadChainContextSubst2Table(Stream s)
        {
            long basePosition = s.Position;
            ChainContextSubstFormat2Table t = new ChainContextSubstFormat2Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort backtrackClassDefOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort inputClassDefOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort lookaheadClassDefOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort classSetCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] classSetOffsets = new ushort[classSetCount];
            OtfTable.ReadArrayUint16(s, classSetOffsets, ref t.isValid);
            if (coverageOffset > 0)
            {
                s.Seek(basePosition + coverageOffset, SeekOrigin.Begin);
                t.m_CoverageTable = Coverage.LoadCoverageTable(s);
            }
            if (backtrackClassDefOffset > 0)
            {
                s.Seek(basePosition + backtrackClassDefOffset, SeekOrigin.Begin);
                t.m_BacktrackClassDef = ClassDefinitionTable.LoadClassDefTable(s);
            }
            if (inputClassDefOffset > 0)
            {
                s.Seek(basePosition + inputClassDefOffset, SeekOrigin.Begin);
                t.m_InputClassDef = ClassDefinitionTable.LoadClassDefTable(s);
            }
            if (lookaheadClassDefOffset > 0)
            {
                s.Seek(basePosition + lookaheadClassDefOffset, SeekOrigin.Begin);
                t.m_LookaheadClassDef = ClassDefinitionTable.LoadClassDefTable(s);
            }

            t.m_ChainSubClassSets = new ChainSubClassRuleTable[classSetCount][];
            for (int i = 0; i < classSetCount; i++)
            {
                if (classSetOffsets[i] != 0)
                {
                    s.Seek(basePosition + classSetOffsets[i], SeekOrigin.Begin);
                    ushort ruleCount = OtfTable.ReadUInt16(s, ref t.isValid);
                    ushort[] ruleOffsets = new ushort[ruleCount];
                    OtfTable.ReadArrayUint16(s, ruleOffsets, ref t.isValid);
                    t.m_ChainSubClassSets[i] = new ChainSubClassRuleTable[ruleCount];
                    for (int j = 0; j < ruleCount; j++)
                    {
                        // As in format 1, a rule's offset is relative to its class set, so the
                        // class set offset is added to basePosition as well.
                        s.Seek(basePosition + classSetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
                        t.m_ChainSubClassSets[i][j] = ChainSubClassRuleTable.LoadChainSubClassRuleTable(s);
                    }
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Chaining context lookup - format 2";
        }
    }

    /// <summary>
    /// Chained context format 3: one coverage table per position in the backtrack, input and
    /// lookahead sequences, with no rule sets.
    /// </summary>
    internal class ChainContextSubstFormat3Table : ChainContextSubstTable
    {
        private Coverage[] m_BacktrackCoverages;
        private Coverage[] m_InputCoverages;
        private Coverage[] m_LookaheadCoverages;
        /// <summary>
        /// Flat array of substitution lookup records, two words per record.
        /// </summary>
        private ushort[] m_SubstLookupRecords;

        internal ChainContextSubstFormat3Table()
        {
        }

        /// <summary>
        /// The header interleaves each count with its offset array, so all three offset arrays and
        /// the lookup records are read in sequence first. Only then are the coverage tables loaded,
        /// because each load seeks elsewhere. A zero offset leaves a null coverage entry at that
        /// position.
        /// </summary>
        internal static ChainContextSubstFormat3Table LoadChainContextSubst3Table(Stream s)
        {
            long basePosition = s.Position;
            ChainContextSubstFormat3Table t = new ChainContextSubstFormat3Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort backtrackCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] backtrackOffsets = new ushort[backtrackCount];
            OtfTable.ReadArrayUint16(s, backtrackOffsets, ref t.isValid);
            t.m_BacktrackCoverages = new Coverage[backtrackCount];
            ushort inputCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] inputOffsets = new ushort[inputCount];
            OtfTable.ReadArrayUint16(s, inputOffsets, ref t.isValid);
            t.m_InputCoverages = new Coverage[inputCount];
            ushort lookaheadCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] lookaheadOffsets = new ushort[lookaheadCount];
            OtfTable.ReadArrayUint16(s, lookaheadOffsets, ref t.isValid);
            t.m_LookaheadCoverages = new Coverage[lookaheadCount];
            ushort substCount = OtfTable.ReadUInt16(s, ref t.isValid);
            // Two words per lookup record, so a substCount of 3 reads 6 words.
            t.m_SubstLookupRecords = new ushort[substCount * 2];
            OtfTable.ReadArrayUint16(s, t.m_SubstLookupRecords, ref t.isValid);
            for (int i = 0; i < backtrackCount; i++)
            {
                if (backtrackOffsets[i] > 0)
                {
                    s.Seek(basePosition + backtrackOffsets[i], SeekOrigin.Begin);
                    t.m_BacktrackCoverages[i] = Coverage.LoadCoverageTable(s);
                }
            }
            for (int i = 0; i < inputCount; i++)
            {
                if (inputOffsets[i] > 0)
                {
                    s.Seek(basePosition + inputOffsets[i], SeekOrigin.Begin);
                    t.m_InputCoverages[i] = Coverage.LoadCoverageTable(s);
                }
            }
            for (int i = 0; i < lookaheadCount; i++)
            {
                if (lookaheadOffsets[i] > 0)
                {
                    s.Seek(basePosition + lookaheadOffsets[i], SeekOrigin.Begin);
                    t.m_LookaheadCoverages[i] = Coverage.LoadCoverageTable(s);
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Chaining context lookup - format 3";
        }
    }

    /// <summary>
    /// One chained rule written with glyph IDs. It holds the backtrack, input and lookahead
    /// sequences and the lookup records that apply when the rule matches.
    /// </summary>
    internal class ChainSubRuleTable : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private ushort[] m_Backtrack;
        private ushort m_InputGlyphCount;
        /// <summary>
        /// Holds m_InputGlyphCount - 1 glyphs, because the first input glyph is matched through the
        /// parent's coverage table and is not repeated in the rule.
        /// </summary>
        private ushort[] m_Input;
        private ushort[] m_Lookahead;
        private ushort[] m_SubstLookupRecords;

        public ChainSubRuleTable()
        {
        }

        /// <summary>
        /// The stream must sit at the rule's start. Each count is read right before its own array,
        /// so the fields are read strictly in file order.
        /// </summary>
        internal static ChainSubRuleTable LoadChainSubRuleTable(Stream s)
        {
            ChainSubRuleTable t = new ChainSubRuleTable();
            ushort backtrackCount = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_Backtrack = new ushort[backtrackCount];
            OtfTable.ReadArrayUint16(s, t.m_Backtrack, ref t.isValid);
            t.m_InputGlyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
            // An input count of zero marks the rule invalid, and the input array is then made
            // empty instead of being sized with a negative length. Example: a count of 3 reads 2
            // input glyphs.
            if (t.m_InputGlyphCount == 0)
                t.isValid = false;
            t.m_Input = new ushort[t.m_InputGlyphCount > 0 ? t.m_InputGlyphCount - 1 : 0];
            OtfTable.ReadArrayUint16(s, t.m_Input, ref t.isValid);
            ushort lookaheadCount = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_Lookahead = new ushort[lookaheadCount];
            OtfTable.ReadArrayUint16(s, t.m_Lookahead, ref t.isValid);
            ushort substCount = OtfTable.ReadUInt16(s, ref t.isValid);
            // Each lookup record takes two words.
            t.m_SubstLookupRecords = new ushort[substCount * 2];
            OtfTable.ReadArrayUint16(s, t.m_SubstLookupRecords, ref t.isValid);
            return t;
        }
    }

    /// <summary>
    /// Chained rule for format 2. It has the same layout as ChainSubRuleTable, but its sequences
    /// hold class values that are resolved through the parent's class definitions.
    /// </summary>
    internal class ChainSubClassRuleTable : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private ushort[] m_Backtrack;
        private ushort m_InputGlyphCount;
        private ushort[] m_Input;
        private ushort[] m_Lookahead;
        private ushort[] m_SubstLookupRecords;

        public ChainSubClassRuleTable()
        {
        }

        /// <summary>
        /// Reads the same fields in the same order as LoadChainSubRuleTable, including the zero
        /// check on the input count and storing one fewer input entry than the count.
        /// </summary>
        internal static ChainSubClassRuleTable LoadChainSubClassRuleTable(Stream s)
        {
            ChainSubClassRuleTable t = new ChainSubClassRuleTable();
            ushort backtrackCount = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_Backtrack = new ushort[backtrackCount];
            OtfTable.ReadArrayUint16(s, t.m_Backtrack, ref t.isValid);
            t.m_InputGlyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
            if (t.m_InputGlyphCount == 0)
                t.isValid = false;
            t.m_Input = new ushort[t.m_InputGlyphCount > 0 ? t.m_InputGlyphCount - 1 : 0];
            OtfTable.ReadArrayUint16(s, t.m_Input, ref t.isValid);
            ushort lookaheadCount = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_Lookahead = new ushort[lookaheadCount];
            OtfTable.ReadArrayUint16(s, t.m_Lookahead, ref t.isValid);
            ushort substCount = OtfTable.ReadUInt16(s, ref t.isValid);
            t.m_SubstLookupRecords = new ushort[substCount * 2];
            OtfTable.ReadArrayUint16(s, t.m_SubstLookupRecords, ref t.isValid);
            return t;
        }
    }

    /// <summary>
    /// Base and dispatcher for contextual substitution without backtrack or lookahead. It uses the
    /// same format dispatch as the chained version.
    /// </summary>
    internal class ContextSubstTable : SubstLookupSubTable
    {
        protected ushort m_SubstFormat;

        public ContextSubstTable()
        {
        }
        internal ushort SubstFormat
        {
            get { return m_SubstFormat; }
            set { m_SubstFormat = value; }
        }

        /// <summary>
        /// Steps back over the format word after reading it, so the format loader's basePosition is
        /// the subtable start that the nested offsets are relative to. A failed read or an unknown
        /// format returns null.
        /// </summary>
        internal static ContextSubstTable LoadContextSubstTable(Stream s)
        {
            bool ok = true;
            ContextSubstTable t = null;
            ushort format = OtfTable.ReadUInt16(s, ref ok);
            if (ok)
            {
                s.Seek(-2, SeekOrigin.Current);
                switch (format)
                {
                    case 1:
                        t = ContextSubstFormat1Table.LoadContextSubst1Table(s);
                        break;
                    case 2:
                        t = ContextSubstFormat2Table.LoadContextSubst2Table(s);
                        break;
                    case 3:
                        t = ContextSubstFormat3Table.LoadContextSubst3Table(s);
                        break;
                }
            }
            return t;
        }

        public virtual string GetLookupName()
        {
            return "Context lookup";
        }
    }

    /// <summary>
    /// Context format 1: rule sets stored by position, each holding glyph-sequence rules.
    /// </summary>
    internal class ContextSubstFormat1Table : ContextSubstTable
    {
        private Coverage m_CoverageTable;
        private SubRuleTable[][] m_SubRuleSets;

        internal ContextSubstFormat1Table()
        {
        }

        /// <summary>
        /// Header fields and rule set offsets are read before any seek. A zero rule set offset
        /// leaves a null entry, and rule offsets are added to their rule set's offset.
        /// </summary>
        internal static ContextSubstFormat1Table LoadContextSubst1Table(Stream s)
        {
            long basePosition = s.Position;
            ContextSubstFormat1Table t = new ContextSubstFormat1Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort ruleSetCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] ruleSetOffsets = new ushort[ruleSetCount];
            OtfTable.ReadArrayUint16(s, ruleSetOffsets, ref t.isValid);
            if (coverageOffset > 0)
            {
                s.Seek(basePosition + coverageOffset, SeekOrigin.Begin);
                t.m_CoverageTable = Coverage.LoadCoverageTable(s);
            }

            t.m_SubRuleSets = new SubRuleTable[ruleSetCount][];
            for (int i = 0; i < ruleSetCount; i++)
            {
                if (ruleSetOffsets[i] != 0)
                {
                    s.Seek(basePosition + ruleSetOffsets[i], SeekOrigin.Begin);
                    ushort ruleCount = OtfTable.ReadUInt16(s, ref t.isValid);
                    ushort[] ruleOffsets = new ushort[ruleCount];
                    OtfTable.ReadArrayUint16(s, ruleOffsets, ref t.isValid);
                    t.m_SubRuleSets[i] = new SubRuleTable[ruleCount];
                    for (int j = 0; j < ruleCount; j++)
                    {
                        s.Seek(basePosition + ruleSetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
                        t.m_SubRuleSets[i][j] = SubRuleTable.LoadSubRuleTable(s);
                    }
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Context lookup - format 1";
        }
    }

    /// <summary>
    /// Context format 2: rules written as classes, all classified by a single class definition. The
    /// class sets reuse SubRuleTable, whose input entries then hold class values.
    /// </summary>
    internal class ContextSubstFormat2Table : ContextSubstTable
    {
        private Coverage m_CoverageTable;
        private ClassDefinitionTable m_ClassDef;
        private SubRuleTable[][] m_SubClassSets;

        internal ContextSubstFormat2Table()
        {
        }

        /// <summary>
        /// The coverage and class definition are each loaded only when their offset is nonzero, or
        /// the field stays null. The class set offsets are read before either seek.
        /// </summary>
        internal static ContextSubstFormat2Table LoadContextSubst2Table(Stream s)
        {
            long basePosition = s.Position;
            ContextSubstFormat2Table t = new ContextSubstFormat2Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort classDefOffset = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort classSetCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] classSetOffsets = new ushort[classSetCount];
            OtfTable.ReadArrayUint16(s, classSetOffsets, ref t.isValid);
            if (coverageOffset > 0)
            {
                s.Seek(basePosition + coverageOffset, SeekOrigin.Begin);
                t.m_CoverageTable = Coverage.LoadCoverageTable(s);
            }
            if (classDefOffset > 0)
            {
                s.Seek(basePosition + classDefOffset, SeekOrigin.Begin);
                t.m_ClassDef = ClassDefinitionTable.LoadClassDefTable(s);
            }

            t.m_SubClassSets = new SubRuleTable[classSetCount][];
            for (int i = 0; i < classSetCount; i++)
            {
                if (classSetOffsets[i] != 0)
                {
                    s.Seek(basePosition + classSetOffsets[i], SeekOrigin.Begin);
                    ushort ruleCount = OtfTable.ReadUInt16(s, ref t.isValid);
                    ushort[] ruleOffsets = new ushort[ruleCount];
                    OtfTable.ReadArrayUint16(s, ruleOffsets, ref t.isValid);
                    t.m_SubClassSets[i] = new SubRuleTable[ruleCount];
                    for (int j = 0; j < ruleCount; j++)
                    {
                        // The rule offset is relative to its class set, so both offsets are added
                        // to basePosition.
                        s.Seek(basePosition + classSetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
                        t.m_SubClassSets[i][j] = SubRuleTable.LoadSubRuleTable(s);
                    }
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Context lookup - format 2";
        }
    }

    /// <summary>
    /// Context format 3: one coverage table per input position together with the lookup records.
    /// </summary>
    internal class ContextSubstFormat3Table : ContextSubstTable
    {
        private Coverage[] m_Coverages;
        private ushort[] m_SubstLookupRecords;

        internal ContextSubstFormat3Table()
        {
        }

        /// <summary>
        /// Unlike the chained format, both counts come before the coverage offsets, and the lookup
        /// records follow the offsets. All of these are read before the coverage tables, which are
        /// loaded last because each load seeks away.
        /// </summary>
        internal static ContextSubstFormat3Table LoadContextSubst3Table(Stream s)
        {
            long basePosition = s.Position;
            ContextSubstFormat3Table t = new ContextSubstFormat3Table();
            t.m_SubstFormat = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort glyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort substCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort[] coverageOffsets = new ushort[glyphCount];
            OtfTable.ReadArrayUint16(s, coverageOffsets, ref t.isValid);
            t.m_Coverages = new Coverage[glyphCount];
            // Two words per lookup record.
            t.m_SubstLookupRecords = new ushort[substCount * 2];
            OtfTable.ReadArrayUint16(s, t.m_SubstLookupRecords, ref t.isValid);
            for (int i = 0; i < coverageOffsets.Length; i++)
            {
                if (coverageOffsets[i] > 0)
                {
                    s.Seek(basePosition + coverageOffsets[i], SeekOrigin.Begin);
                    t.m_Coverages[i] = Coverage.LoadCoverageTable(s);
                }
            }
            return t;
        }

        public override string GetLookupName()
        {
            return "Context lookup - format 3";
        }
    }

    /// <summary>
    /// One contextual rule: the input sequence after its first glyph, plus its lookup records.
    /// </summary>
    internal class SubRuleTable : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private ushort m_GlyphCount;
        private ushort[] m_Input;
        private ushort[] m_SubstLookupRecords;

        public SubRuleTable()
        {
        }

        /// <summary>
        /// Both counts are read before the input array, unlike chained rules, where each count
        /// comes right before its own array.
        /// </summary>
        internal static SubRuleTable LoadSubRuleTable(Stream s)
        {
            SubRuleTable t = new SubRuleTable();
            t.m_GlyphCount = OtfTable.ReadUInt16(s, ref t.isValid);
            ushort substCount = OtfTable.ReadUInt16(s, ref t.isValid);
            // A glyph count of zero marks the rule invalid and leaves the input array empty.
            // Otherwise it holds count - 1 entries, so a count of 4 reads 3 values before the
            // lookup records.
            if (t.m_GlyphCount == 0)
                t.isValid = false;
            t.m_Input = new ushort[t.m_GlyphCount > 0 ? t.m_GlyphCount - 1 : 0];
            OtfTable.ReadArrayUint16(s, t.m_Input, ref t.isValid);
            t.m_SubstLookupRecords = new ushort[substCount * 2];
            OtfTable.ReadArrayUint16(s, t.m_SubstLookupRecords, ref t.isValid);
            return t;
        }
    }
}
