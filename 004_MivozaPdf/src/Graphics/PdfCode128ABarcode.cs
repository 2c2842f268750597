/*
 * Defines the set-A variant of a Code 128 barcode on top of PdfCode128Barcode. The overridden
 * Initialize first lets the base class prepare its state, then fills the inherited fields: the
 * start character, the string of characters accepted as input, and a table that gives each
 * character a symbol value and a run of bar and space widths. GetDataToEncode hands the caller's
 * text back unchanged, so what gets encoded depends on these tables and the base class's own
 * processing. Both constructors clear the inherited isMixedBarcode flag. The three constants name
 * the Latin-1 characters that input text uses for a one-character shift and for switching to code
 * sets C and B.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the @Mivoza.Pdf.Graphics.PdfCode128ABarcode.
    /// </summary>
    public class PdfCode128ABarcode : PdfCode128Barcode
    {
        /// <summary>
        /// Optional character that can be used to shift a single character from code set A to code set B.
        /// </summary>
        internal const char shiftSymbol = 'ô';

        /// <summary>
        /// Character used to switch to code set C.
        /// </summary>
        internal const char codeCSymbol = 'ü';

        /// <summary>
        /// Character used to switch to code set B.
        /// </summary>
        internal const char codeBSymbol = 'û';

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128ABarcode"/> class.
        /// </summary>
        public PdfCode128ABarcode()
        {
            // Cleared here and in the data constructor, so both ways of creating the barcode leave
            // the inherited flag in the same state.
            this.isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128ABarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfCode128ABarcode(string data) : base(data)
        {
            // The data goes to the base constructor first, and this assignment runs after it;
            // whatever the base constructor does with isMixedBarcode, the flag ends up false.
            this.isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes the generator.
        /// </summary>
        protected override void Initialize()
        {
            // Call parent
            base.Initialize();

            // 'ù' becomes the start character, and its descriptor below carries value 103, the
            // highest value in this table. It is not part of allowedSymbols.
            this.startSymbol = 'ù';

            // The string begins with "\0", so each later + joins a string and a char; if two char
            // literals were added first, C# would add them as numbers. It holds 0x00–0x1F, then
            // space through '_' (upper-case letters only, no lower case), then 'ð' to 'ô', which
            // is 101 characters. "\x001B" is the ESC character 0x1B, because \x reads up to four
            // hex digits. 'ü' and 'û' get descriptors below but are not in this string.
            this.allowedSymbols = "\0" + (char) 0x01 + (char) 0x02 + (char) 0x03 + (char) 0x04 + (char) 0x05
                                  + (char) 0x06 + "\a\b\t\n\v\f\r" + (char) 0x0E + (char) 0x0F + (char) 0x10
                                  + (char) 0x11 + (char) 0x12 + (char) 0x13 + (char) 0x14 + (char) 0x15
                                  + (char) 0x16 + (char) 0x17 + (char) 0x18 + (char) 0x19 + (char) 0x1A
                                  + "\x001B" + (char) 0x1C + (char) 0x1D + (char) 0x1E
                                  + (char) 0x1F + " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_" +
                                  'ð' + 'ñ' + 'ò' + 'ó' + 'ô';

            // Each descriptor holds the character, its symbol value and its bar and space widths.
            // Control characters 0x00–0x1F take values 64–95, which is their character code plus
            // 64; for example, '\r' (13) maps to 77 and 0x1F (31) maps to 95. The widths of '\0'
            // add up to 1+1+1+4+2+2 = 11 modules.
            this.symbolDescriptors['\0'] = new BarcodeSymbolDescriptor('\0', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            this.symbolDescriptors[(char) 0x01] = new BarcodeSymbolDescriptor((char) 0x01, 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            this.symbolDescriptors[(char) 0x02] = new BarcodeSymbolDescriptor((char) 0x02, 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            this.symbolDescriptors[(char) 0x03] = new BarcodeSymbolDescriptor((char) 0x03, 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            this.symbolDescriptors[(char) 0x04] = new BarcodeSymbolDescriptor((char) 0x04, 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            this.symbolDescriptors[(char) 0x05] = new BarcodeSymbolDescriptor((char) 0x05, 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            this.symbolDescriptors[(char) 0x06] = new BarcodeSymbolDescriptor((char) 0x06, 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            this.symbolDescriptors['\a'] = new BarcodeSymbolDescriptor('\a', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            this.symbolDescriptors['\b'] = new BarcodeSymbolDescriptor('\b', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            this.symbolDescriptors['\t'] = new BarcodeSymbolDescriptor('\t', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            this.symbolDescriptors['\n'] = new BarcodeSymbolDescriptor('\n', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            this.symbolDescriptors['\v'] = new BarcodeSymbolDescriptor('\v', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            this.symbolDescriptors['\f'] = new BarcodeSymbolDescriptor('\f', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            // '\r' is the only control character here whose width run starts with 4: 4,1,3,1,1,1,
            // which also adds up to 11 modules.
            this.symbolDescriptors['\r'] = new BarcodeSymbolDescriptor('\r', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            this.symbolDescriptors[(char) 0x0E] = new BarcodeSymbolDescriptor((char) 0x0E, 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            this.symbolDescriptors[(char) 0x0F] = new BarcodeSymbolDescriptor((char) 0x0F, 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            this.symbolDescriptors[(char) 0x10] = new BarcodeSymbolDescriptor((char) 0x10, 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            this.symbolDescriptors[(char) 0x11] = new BarcodeSymbolDescriptor((char) 0x11, 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            this.symbolDescriptors[(char) 0x12] = new BarcodeSymbolDescriptor((char) 0x12, 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            this.symbolDescriptors[(char) 0x13] = new BarcodeSymbolDescriptor((char) 0x13, 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            this.symbolDescriptors[(char) 0x14] = new BarcodeSymbolDescriptor((char) 0x14, 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            this.symbolDescriptors[(char) 0x15] = new BarcodeSymbolDescriptor((char) 0x15, 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            this.symbolDescriptors[(char) 0x16] = new BarcodeSymbolDescriptor((char) 0x16, 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            this.symbolDescriptors[(char) 0x17] = new BarcodeSymbolDescriptor((char) 0x17, 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            this.symbolDescriptors[(char) 0x18] = new BarcodeSymbolDescriptor((char) 0x18, 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            this.symbolDescriptors[(char) 0x19] = new BarcodeSymbolDescriptor((char) 0x19, 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            this.symbolDescriptors[(char) 0x1A] = new BarcodeSymbolDescriptor((char) 0x1A, 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            // 0x1B is written with a cast here, while allowedSymbols spells it "\x001B". Both
            // forms give the same character, so the string entry and this key match.
            this.symbolDescriptors[(char) 0x1B] = new BarcodeSymbolDescriptor((char) 0x1B, 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            this.symbolDescriptors[(char) 0x1C] = new BarcodeSymbolDescriptor((char) 0x1C, 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            this.symbolDescriptors[(char) 0x1D] = new BarcodeSymbolDescriptor((char) 0x1D, 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            this.symbolDescriptors[(char) 0x1E] = new BarcodeSymbolDescriptor((char) 0x1E, 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            this.symbolDescriptors[(char) 0x1F] = new BarcodeSymbolDescriptor((char) 0x1F, 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // Printable characters from space to '_' take values 0–63, which is their character
            // code minus 32. For example, 'A' (65) maps to 33 and '_' (95) maps to 63. The space's
            // widths 2+1+2+2+2+2 add up to 11 modules, the same total as the control-character
            // entries.
            this.symbolDescriptors[' '] = new BarcodeSymbolDescriptor(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            this.symbolDescriptors['!'] = new BarcodeSymbolDescriptor('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            this.symbolDescriptors['"'] = new BarcodeSymbolDescriptor('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            this.symbolDescriptors['#'] = new BarcodeSymbolDescriptor('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            this.symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            this.symbolDescriptors['%'] = new BarcodeSymbolDescriptor('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            this.symbolDescriptors['&'] = new BarcodeSymbolDescriptor('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            this.symbolDescriptors['\''] = new BarcodeSymbolDescriptor('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            this.symbolDescriptors['('] = new BarcodeSymbolDescriptor('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            this.symbolDescriptors[')'] = new BarcodeSymbolDescriptor(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            this.symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            this.symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            this.symbolDescriptors[','] = new BarcodeSymbolDescriptor(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            this.symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            this.symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            this.symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            // Digits are written one symbol per character in this set, with values 16–25 for
            // '0'–'9'. The table itself has no paired-digit entries.
            this.symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            this.symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            this.symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            this.symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            this.symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            this.symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            this.symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            this.symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            this.symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            this.symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            this.symbolDescriptors[':'] = new BarcodeSymbolDescriptor(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            this.symbolDescriptors[';'] = new BarcodeSymbolDescriptor(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            this.symbolDescriptors['<'] = new BarcodeSymbolDescriptor('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            this.symbolDescriptors['='] = new BarcodeSymbolDescriptor('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            this.symbolDescriptors['>'] = new BarcodeSymbolDescriptor('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            this.symbolDescriptors['?'] = new BarcodeSymbolDescriptor('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            this.symbolDescriptors['@'] = new BarcodeSymbolDescriptor('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            // Upper-case letters 'A'–'Z' take the continuous values 33–58. allowedSymbols contains
            // no lower-case letters, and none appear in this table.
            this.symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            this.symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            this.symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            this.symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            this.symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            this.symbolDescriptors['F'] = new BarcodeSymbolDescriptor('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            this.symbolDescriptors['G'] = new BarcodeSymbolDescriptor('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            this.symbolDescriptors['H'] = new BarcodeSymbolDescriptor('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            this.symbolDescriptors['I'] = new BarcodeSymbolDescriptor('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            this.symbolDescriptors['J'] = new BarcodeSymbolDescriptor('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            this.symbolDescriptors['K'] = new BarcodeSymbolDescriptor('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            this.symbolDescriptors['L'] = new BarcodeSymbolDescriptor('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            this.symbolDescriptors['M'] = new BarcodeSymbolDescriptor('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            this.symbolDescriptors['N'] = new BarcodeSymbolDescriptor('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            this.symbolDescriptors['O'] = new BarcodeSymbolDescriptor('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            this.symbolDescriptors['P'] = new BarcodeSymbolDescriptor('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            this.symbolDescriptors['Q'] = new BarcodeSymbolDescriptor('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            this.symbolDescriptors['R'] = new BarcodeSymbolDescriptor('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            this.symbolDescriptors['S'] = new BarcodeSymbolDescriptor('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            this.symbolDescriptors['T'] = new BarcodeSymbolDescriptor('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            this.symbolDescriptors['U'] = new BarcodeSymbolDescriptor('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            this.symbolDescriptors['V'] = new BarcodeSymbolDescriptor('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            this.symbolDescriptors['W'] = new BarcodeSymbolDescriptor('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            this.symbolDescriptors['X'] = new BarcodeSymbolDescriptor('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            this.symbolDescriptors['Y'] = new BarcodeSymbolDescriptor('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            this.symbolDescriptors['Z'] = new BarcodeSymbolDescriptor('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            this.symbolDescriptors['['] = new BarcodeSymbolDescriptor('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            this.symbolDescriptors['\\'] = new BarcodeSymbolDescriptor('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            this.symbolDescriptors[']'] = new BarcodeSymbolDescriptor(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            this.symbolDescriptors['^'] = new BarcodeSymbolDescriptor('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            // '_' (value 63) closes the printable block; the control-character block above
            // continues the numbering at 64 with '\0'.
            this.symbolDescriptors['_'] = new BarcodeSymbolDescriptor('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            // The five characters 'ð'–'ô' at the end of allowedSymbols take values 96–102, but not
            // in character order. 'ð' gets 102, 'ñ' 97, 'ò' 96 and 'ó' 101. Code that needs the
            // value must read it from the descriptor instead of working it out from the character
            // code.
            this.symbolDescriptors['ð'] = new BarcodeSymbolDescriptor('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            this.symbolDescriptors['ñ'] = new BarcodeSymbolDescriptor('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            this.symbolDescriptors['ò'] = new BarcodeSymbolDescriptor('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            this.symbolDescriptors['ó'] = new BarcodeSymbolDescriptor('ó', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // 'ô' is the class's shiftSymbol constant, value 98. It is the only one of the three
            // named constants that also appears in allowedSymbols.
            this.symbolDescriptors['ô'] = new BarcodeSymbolDescriptor('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            // 'ü' is codeCSymbol (value 99) and 'û' on the next line is codeBSymbol (value 100).
            // Both have descriptors so they can be drawn, but neither is listed in allowedSymbols.
            this.symbolDescriptors['ü'] = new BarcodeSymbolDescriptor('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            this.symbolDescriptors['û'] = new BarcodeSymbolDescriptor('û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            // The descriptor for the start character set in startSymbol above: value 103, widths
            // 2,1,1,4,1,2, which add up to 11 modules.
            this.symbolDescriptors['ù'] = new BarcodeSymbolDescriptor('ù', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
            // 'ÿ' differs from all other entries: its value is -1 instead of falling in 0–103, and
            // it has seven widths, not six. The widths 2+3+3+1+1+1+2 add up to 13 modules. It
            // appears neither in allowedSymbols nor in any field of this class.
            this.symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Gets the data to encode.
        /// </summary>
        /// <param name="originalData">The original data.</param>
        /// <returns>Data that will be encoded as barcode.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // The input is returned as is, with no filtering, case change or check against
            // allowedSymbols, and a null stays null. Any such handling happens outside this
            // override.
            return originalData;
        }
    }
}
