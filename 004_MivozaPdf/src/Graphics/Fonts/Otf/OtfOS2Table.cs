/*
 * Reads an OpenType OS/2 metrics table from a stream into private fields and exposes each field
 * through a get/set pair. Most of these pairs are internal; five are public: the typographic
 * ascender, descender and line gap, and the Windows ascent and descent. BatchBuildNode is the only
 * method here that reads the stream. It starts at the stream's current position and pulls every
 * field in layout order through the shared OtfTable readers. The version number it reads first
 * decides whether the later, optional fields are read. The stream is left just past the last field
 * read, and OtfParser.SplitMenu rewinds it afterwards to copy the raw bytes.
 */
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfOS2Table : OtfTable
    {
        /// <summary>
        /// Read first; its value decides which of the trailing fields BatchBuildNode reads, through
        /// the version checks at the end of that method.
        /// </summary>
        private ushort version;
        private short xAvgCharWidth;
        private ushort usWeightClass;
        private ushort usWidthClass;
        private ushort fsType;
        private short ySubscriptXSize;
        private short ySubscriptYSize;
        private short ySubscriptXOffset;
        private short ySubscriptYOffset;
        private short ySuperscriptXSize;
        private short ySuperscriptYSize;
        private short ySuperscriptXOffset;
        private short ySuperscriptYOffset;
        private short yStrikeoutSize;
        private short yStrikeoutPosition;
        private short sFamilyClass;
        /// <summary>
        /// Ten bytes, allocated and filled by BatchBuildNode. The UpdateClient property hands out
        /// this same array, so changes made through it alter the table.
        /// </summary>
        private byte[] panose;
        private uint ulUnicodeRange1;
        private uint ulUnicodeRange2;
        private uint ulUnicodeRange3;
        private uint ulUnicodeRange4;
        /// <summary>
        /// Read as one 32-bit unsigned value rather than as four separate bytes.
        /// </summary>
        private uint achVendId;
        private ushort fsSelection;
        private ushort usFirstCharIndex;
        private ushort usLastCharIndex;
        private short sTypoAscender;
        private short sTypoDescender;
        private short sTypoLineGap;
        private ushort usWinAscent;
        private ushort usWinDescent;
        /// <summary>
        /// Read as uint but kept as int, so in the default unchecked context a range with its top
        /// bit set reads back negative. Both stay 0 for version 0 tables.
        /// </summary>
        private int ulCodePageRange1;
        private int ulCodePageRange2;
        /// <summary>
        /// Only read from the stream for version 2 and above; otherwise sxHeight stays 0 and
        /// sCapHeight is given an estimate.
        /// </summary>
        private short sxHeight;
        private short sCapHeight;

        /// <summary>
        /// Internal, so instances are created inside the assembly, as BatchBuildNode does. It sets
        /// the inherited tag to Os2 so the instance is marked as an OS/2 table.
        /// </summary>
        internal OtfOS2Table() 
        {
            tag = OtfTableTag.Os2;
        }

        /// <summary>
        /// Each internal property below reads and writes exactly one field, with no checks. They
        /// follow the field order: this one maps to version, CloneDevice to xAvgCharWidth, FreeNode
        /// to ulUnicodeRange1 and UpdateXmlFile to sCapHeight. Changing version through this setter
        /// later does not add or drop the optional fields already read.
        /// </summary>
        internal ushort OrderTreeNode
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        internal short CloneDevice
        {
            get
            {
                return xAvgCharWidth;
            }
            set
            {
                xAvgCharWidth = value;
            }
        }

        internal ushort ShowDockingPane
        {
            get
            {
                return usWeightClass;
            }
            set
            {
                usWeightClass = value;
            }
        }

        internal ushort FindSolution
        {
            get
            {
                return usWidthClass;
            }
            set
            {
                usWidthClass = value;
            }
        }

        internal ushort ConnectClient
        {
            get
            {
                return fsType;
            }
            set
            {
                fsType = value;
            }
        }

        internal short InsertMenu
        {
            get
            {
                return ySubscriptXSize;
            }
            set
            {
                ySubscriptXSize = value;
            }
        }

        internal short FormatTextFile
        {
            get
            {
                return ySubscriptYSize;
            }
            set
            {
                ySubscriptYSize = value;
            }
        }

        internal short FormatAssistant
        {
            get
            {
                return ySubscriptXOffset;
            }
            set
            {
                ySubscriptXOffset = value;
            }
        }

        internal short DetachAssistant
        {
            get
            {
                return ySubscriptYOffset;
            }
            set
            {
                ySubscriptYOffset = value;
            }
        }

        internal short SearchOutline
        {
            get
            {
                return ySuperscriptXSize;
            }
            set
            {
                ySuperscriptXSize = value;
            }
        }

        internal short UncheckEmulator
        {
            get
            {
                return ySuperscriptYSize;
            }
            set
            {
                ySuperscriptYSize = value;
            }
        }

        internal short Search
        {
            get
            {
                return ySuperscriptXOffset;
            }
            set
            {
                ySuperscriptXOffset = value;
            }
        }

        internal short InsertDockingPane
        {
            get
            {
                return ySuperscriptYOffset;
            }
            set
            {
                ySuperscriptYOffset = value;
            }
        }

        internal short FindProcess
        {
            get
            {
                return yStrikeoutSize;
            }
            set
            {
                yStrikeoutSize = value;
            }
        }

        internal short CleanImage
        {
            get
            {
                return yStrikeoutPosition;
            }
            set
            {
                yStrikeoutPosition = value;
            }
        }

        internal short CleanBuilder
        {
            get
            {
                return sFamilyClass;
            }
            set
            {
                sFamilyClass = value;
            }
        }

        /// <summary>
        /// Returns the panose array itself, not a copy. The setter stores whatever array it is
        /// given, whatever its length.
        /// </summary>
        internal byte[] UpdateClient
        {
            get
            {
                return panose;
            }
            set
            {
                panose = value;
            }
        }

        internal uint FreeNode
        {
            get
            {
                return ulUnicodeRange1;
            }
            set
            {
                ulUnicodeRange1 = value;
            }
        }

        internal uint ExitRegistry
        {
            get
            {
                return ulUnicodeRange2;
            }
            set
            {
                ulUnicodeRange2 = value;
            }
        }

        internal uint ProcessGroup
        {
            get
            {
                return ulUnicodeRange3;
            }
            set
            {
                ulUnicodeRange3 = value;
            }
        }

        internal uint CleanPciture
        {
            get
            {
                return ulUnicodeRange4;
            }
            set
            {
                ulUnicodeRange4 = value;
            }
        }

        internal uint HideSolution
        {
            get
            {
                return achVendId;
            }
            set
            {
                achVendId = value;
            }
        }

        internal ushort DetachSymbol
        {
            get
            {
                return fsSelection;
            }
            set
            {
                fsSelection = value;
            }
        }

        internal ushort RebuildPartition
        {
            get
            {
                return usFirstCharIndex;
            }
            set
            {
                usFirstCharIndex = value;
            }
        }

        internal ushort RegisterProject
        {
            get
            {
                return usLastCharIndex;
            }
            set
            {
                usLastCharIndex = value;
            }
        }

        /// <summary>
        /// These five public properties are the only OS/2 values visible outside the assembly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public short STypoAscender
        {
            get
            {
                return sTypoAscender;
            }
            set
            {
                sTypoAscender = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public short STypoDescender
        {
            get
            {
                return sTypoDescender;
            }
            set
            {
                sTypoDescender = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public short STypoLineGap
        {
            get
            {
                return sTypoLineGap;
            }
            set
            {
                sTypoLineGap = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ushort UsWinAscent
        {
            get
            {
                return usWinAscent;
            }
            set
            {
                usWinAscent = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ushort UsWinDescent
        {
            get
            {
                return usWinDescent;
            }
            set
            {
                usWinDescent = value;
            }
        }

        /// <summary>
        /// CheckToolbar and IncreaseTreeNode return 0 for version 0 tables, because BatchBuildNode
        /// zeroes them before its version check.
        /// </summary>
        internal int CheckToolbar
        {
            get
            {
                return ulCodePageRange1;
            }
            set
            {
                ulCodePageRange1 = value;
            }
        }

        internal int IncreaseTreeNode
        {
            get
            {
                return ulCodePageRange2;
            }
            set
            {
                ulCodePageRange2 = value;
            }
        }

        internal short DetachBookmark
        {
            get
            {
                return sxHeight;
            }
            set
            {
                sxHeight = value;
            }
        }

        /// <summary>
        /// For versions 0 and 1 this returns the 0.7 × unitsPerEm estimate, not a value stored in
        /// the font.
        /// </summary>
        internal short UpdateXmlFile
        {
            get
            {
                return sCapHeight;
            }
            set
            {
                sCapHeight = value;
            }
        }

        /// <summary>
        /// The caller must already have moved the stream to the table's first byte. unitsPerEm is
        /// used only to estimate the cap height for old versions. Each reader call gets isValid by
        /// reference, so one flag is threaded through the whole sequence. No call is skipped when
        /// an earlier one has trouble.
        /// </summary>
        internal static OtfOS2Table BatchBuildNode(Stream stream, uint tableLength, int unitsPerEm)
        {
            // Used only for the bounds check below; the method never seeks back to this position.
            long startPosition = stream.Position;
            OtfOS2Table table = new OtfOS2Table();
            // The table counts as valid when its declared length lies inside the stream: a start
            // of 1000 and a length of 96 need a stream of at least 1096 bytes. With tableLength 0
            // the check is skipped, and the flag keeps whatever value a new table starts with.
            if (tableLength > 0)
            {
                table.IsValid = startPosition + tableLength <= stream.Length;
            }
            // Version comes first because the checks near the end depend on it. The calls follow
            // the OS/2 layout, and by the widths of the field types they cover 78 bytes up to
            // usWinDescent.
            table.version = OtfTable.Attach(stream, ref table.isValid);
            table.xAvgCharWidth = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.usWeightClass = OtfTable.Attach(stream, ref table.isValid);
            table.usWidthClass = OtfTable.Attach(stream, ref table.isValid);
            table.fsType = OtfTable.Attach(stream, ref table.isValid);
            table.ySubscriptXSize = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySubscriptYSize = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySubscriptXOffset = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySubscriptYOffset = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySuperscriptXSize = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySuperscriptYSize = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySuperscriptXOffset = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.ySuperscriptYOffset = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.yStrikeoutSize = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.yStrikeoutPosition = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.sFamilyClass = OtfTable.ChangeSelection(stream, ref table.isValid);
            // The panose block is a fixed 10 bytes, read into a fresh array.
            table.panose = new byte[10];
            OtfTable.InsertMemory(stream, table.panose, ref table.isValid);
            table.ulUnicodeRange1 = OtfTable.JoinDomain(stream, ref table.isValid);
            table.ulUnicodeRange2 = OtfTable.JoinDomain(stream, ref table.isValid);
            table.ulUnicodeRange3 = OtfTable.JoinDomain(stream, ref table.isValid);
            table.ulUnicodeRange4 = OtfTable.JoinDomain(stream, ref table.isValid);
            table.achVendId = OtfTable.JoinDomain(stream, ref table.isValid);
            table.fsSelection = OtfTable.Attach(stream, ref table.isValid);
            table.usFirstCharIndex = OtfTable.Attach(stream, ref table.isValid);
            table.usLastCharIndex = OtfTable.Attach(stream, ref table.isValid);
            table.sTypoAscender = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.sTypoDescender = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.sTypoLineGap = OtfTable.ChangeSelection(stream, ref table.isValid);
            table.usWinAscent = OtfTable.Attach(stream, ref table.isValid);
            table.usWinDescent = OtfTable.Attach(stream, ref table.isValid);
            // Version 0 tables end before the code-page ranges, so these keep 0 unless the check
            // below reads them.
            table.ulCodePageRange1 = 0;
            table.ulCodePageRange2 = 0;
            // Version 1 and later add the two code-page ranges, 8 more bytes by the field widths.
            if (table.version > 0)
            {
                table.ulCodePageRange1 = (int)OtfTable.JoinDomain(stream, ref table.isValid);
                table.ulCodePageRange2 = (int)OtfTable.JoinDomain(stream, ref table.isValid);
            }
            // Version 2 and later add x-height and cap height, 4 more bytes. Any fields past these
            // two are left unread.
            if (table.version > 1)
            {
                table.sxHeight = OtfTable.ChangeSelection(stream, ref table.isValid);
                table.sCapHeight = OtfTable.ChangeSelection(stream, ref table.isValid);
            }
            else
            {
                // Without a stored cap height it is estimated as 70% of the em. unitsPerEm 1000
                // gives 700, and 2048 gives 1433 (0.7 × 2048 = 1433.6, truncated by the cast). The
                // result fits a short only for unitsPerEm up to 46811.
                table.sCapHeight = (short)(0.7 * unitsPerEm);
            }
            // The stream is left after the last field read, not at the declared table end; the
            // caller restores the position it needs.
            return table;
        }
    }
}
