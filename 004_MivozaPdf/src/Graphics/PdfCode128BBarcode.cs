/*
 * Defines the Code 128 set B symbol table and locks the barcode to that one set. Initialize runs
 * the shared Code 128 setup from PdfCode128Barcode first, then replaces the start symbol and the
 * allowed characters. It fills symbolDescriptors with one entry per key, and each entry holds a
 * check value and a pattern array. Because GetDataToEncode passes the data through unchanged and
 * isMixedBarcode is false, the inherited GetCheckSumSymbols sums the raw characters' check values
 * and maps the result back through GetSymbolByValue. The mixed PdfCode128Barcode also builds an
 * instance of this class and copies start, stop, shift, switch and per-character entries out of
 * its table.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Keys here are the characters themselves, so a repeated character reuses one table entry. The
    /// mixed base class instead gives each repeat its own key through GetUniqueSymbol.
    /// </summary>
    public class PdfCode128BBarcode : PdfCode128Barcode
    {
        /// <summary>
        /// Equals the '\x00f4' key registered in Initialize with check value 98. The mixed encoder
        /// appends this same character just before a single character taken from the other set.
        /// </summary>
        internal const char pathAvailable = '\x00f4';
        /// <summary>
        /// Equals the '\x00fc' key with check value 99, which the mixed encoder appends when a run
        /// of four or more digits moves it into set C.
        /// </summary>
        internal const char address = '\x00fc';
        /// <summary>
        /// Equals the '\x00fa' key with check value 101, which the mixed encoder appends when it
        /// moves from set B or set C into set A.
        /// </summary>
        internal const char messageMap = '\x00fa';

        /// <summary>
        /// The base constructor runs first and sets isMixedBarcode to true, so it is reset here
        /// afterwards. This matters because GetCheckSumSymbols looks the check symbol up by value
        /// only when the flag is false.
        /// </summary>
        public PdfCode128BBarcode()
        {
            isMixedBarcode = false;
        }

        /// <summary>
        /// base(data) chains to the parameterless base constructor and assigns Data before this
        /// body runs. The flag is therefore still true during that assignment and only becomes
        /// false here.
        /// </summary>
        public PdfCode128BBarcode(string data)
            : base(data)
        {
            isMixedBarcode = false;
        }

        // Method to initialize current barcode.
        protected override void Initialize()
        {
            // Runs the shared setup first, which sets the stop symbol to 'ÿ', a zero gap and check
            // sum on. The allowedSymbols assignment below must come after it, because the base
            // list also includes the control characters \x0000 to \x001F.
            base.Initialize();

            // The table entry for this key near the end gives it check value 104, which
            // GetCheckSumSymbols reads as its starting total.
            startSymbol = '\x00fd'; // 104
            // The subset of Unicode to encode character set B only.
            allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007F" +
                             "\x00f0\x00f1\x00f2\x00f3\x00f4";

            // Populate Code 128 B barcode pattern.
            symbolDescriptors[' '] = new BarcodeSymbolDescriptor(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            // Check values run from 0 for the space up to 95 for '\x007F', rising by one per
            // character in code-point order. A printable character's value is therefore its code
            // minus 32; for example 'A' is 65 - 32 = 33.
            symbolDescriptors['!'] = new BarcodeSymbolDescriptor('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            symbolDescriptors['\"'] = new BarcodeSymbolDescriptor('\"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            symbolDescriptors['#'] = new BarcodeSymbolDescriptor('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            symbolDescriptors['%'] = new BarcodeSymbolDescriptor('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            symbolDescriptors['&'] = new BarcodeSymbolDescriptor('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            symbolDescriptors['\''] = new BarcodeSymbolDescriptor('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            symbolDescriptors['('] = new BarcodeSymbolDescriptor('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            symbolDescriptors[')'] = new BarcodeSymbolDescriptor(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            symbolDescriptors[','] = new BarcodeSymbolDescriptor(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            // Digits '0' to '9' take values 16 to 25 and are encoded one per symbol here. The
            // mixed encoder moves to set C for runs of four or more digits.
            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            symbolDescriptors[':'] = new BarcodeSymbolDescriptor(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            symbolDescriptors[';'] = new BarcodeSymbolDescriptor(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            symbolDescriptors['<'] = new BarcodeSymbolDescriptor('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            symbolDescriptors['='] = new BarcodeSymbolDescriptor('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            symbolDescriptors['>'] = new BarcodeSymbolDescriptor('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            symbolDescriptors['?'] = new BarcodeSymbolDescriptor('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            symbolDescriptors['@'] = new BarcodeSymbolDescriptor('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            symbolDescriptors['F'] = new BarcodeSymbolDescriptor('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            symbolDescriptors['G'] = new BarcodeSymbolDescriptor('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            symbolDescriptors['H'] = new BarcodeSymbolDescriptor('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            symbolDescriptors['I'] = new BarcodeSymbolDescriptor('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            symbolDescriptors['J'] = new BarcodeSymbolDescriptor('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            symbolDescriptors['K'] = new BarcodeSymbolDescriptor('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            symbolDescriptors['L'] = new BarcodeSymbolDescriptor('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            symbolDescriptors['M'] = new BarcodeSymbolDescriptor('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            symbolDescriptors['N'] = new BarcodeSymbolDescriptor('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            symbolDescriptors['O'] = new BarcodeSymbolDescriptor('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            symbolDescriptors['P'] = new BarcodeSymbolDescriptor('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            symbolDescriptors['Q'] = new BarcodeSymbolDescriptor('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            symbolDescriptors['R'] = new BarcodeSymbolDescriptor('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            symbolDescriptors['S'] = new BarcodeSymbolDescriptor('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            symbolDescriptors['T'] = new BarcodeSymbolDescriptor('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            symbolDescriptors['U'] = new BarcodeSymbolDescriptor('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            symbolDescriptors['V'] = new BarcodeSymbolDescriptor('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            symbolDescriptors['W'] = new BarcodeSymbolDescriptor('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            symbolDescriptors['X'] = new BarcodeSymbolDescriptor('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            symbolDescriptors['Y'] = new BarcodeSymbolDescriptor('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            symbolDescriptors['Z'] = new BarcodeSymbolDescriptor('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            symbolDescriptors['['] = new BarcodeSymbolDescriptor('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            symbolDescriptors['\\'] = new BarcodeSymbolDescriptor('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            symbolDescriptors[']'] = new BarcodeSymbolDescriptor(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            symbolDescriptors['^'] = new BarcodeSymbolDescriptor('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            symbolDescriptors['_'] = new BarcodeSymbolDescriptor('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            symbolDescriptors['`'] = new BarcodeSymbolDescriptor('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            // Lower-case letters take values 65 to 90. The mixed encoder starts in set B whenever
            // its first two characters are not both digits and are both in this class's
            // allowedSymbols, which cover letters of either case and digits.
            symbolDescriptors['a'] = new BarcodeSymbolDescriptor('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            symbolDescriptors['b'] = new BarcodeSymbolDescriptor('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            symbolDescriptors['c'] = new BarcodeSymbolDescriptor('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            symbolDescriptors['d'] = new BarcodeSymbolDescriptor('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            symbolDescriptors['e'] = new BarcodeSymbolDescriptor('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            symbolDescriptors['f'] = new BarcodeSymbolDescriptor('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            symbolDescriptors['g'] = new BarcodeSymbolDescriptor('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            symbolDescriptors['h'] = new BarcodeSymbolDescriptor('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            symbolDescriptors['i'] = new BarcodeSymbolDescriptor('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            symbolDescriptors['j'] = new BarcodeSymbolDescriptor('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            symbolDescriptors['k'] = new BarcodeSymbolDescriptor('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            symbolDescriptors['l'] = new BarcodeSymbolDescriptor('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            symbolDescriptors['m'] = new BarcodeSymbolDescriptor('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            symbolDescriptors['n'] = new BarcodeSymbolDescriptor('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            symbolDescriptors['o'] = new BarcodeSymbolDescriptor('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            symbolDescriptors['p'] = new BarcodeSymbolDescriptor('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            symbolDescriptors['q'] = new BarcodeSymbolDescriptor('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            symbolDescriptors['r'] = new BarcodeSymbolDescriptor('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            symbolDescriptors['s'] = new BarcodeSymbolDescriptor('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            symbolDescriptors['t'] = new BarcodeSymbolDescriptor('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            symbolDescriptors['u'] = new BarcodeSymbolDescriptor('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            symbolDescriptors['v'] = new BarcodeSymbolDescriptor('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            symbolDescriptors['w'] = new BarcodeSymbolDescriptor('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            symbolDescriptors['x'] = new BarcodeSymbolDescriptor('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            symbolDescriptors['y'] = new BarcodeSymbolDescriptor('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            symbolDescriptors['z'] = new BarcodeSymbolDescriptor('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            symbolDescriptors['{'] = new BarcodeSymbolDescriptor('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            symbolDescriptors['|'] = new BarcodeSymbolDescriptor('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            symbolDescriptors['}'] = new BarcodeSymbolDescriptor('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            symbolDescriptors['~'] = new BarcodeSymbolDescriptor('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            // '\x007F' ends the contiguous run at value 95. Values 96 to 102 belong to the entries
            // below, whose keys lie outside the ASCII range.
            symbolDescriptors['\x007F'] = new BarcodeSymbolDescriptor('\x007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // The keys \x00f0 to \x00f4 are in allowedSymbols, so data containing them passes
            // through as symbols with values 102, 97, 96, 100 and 98. Their check values do not
            // follow key order.
            symbolDescriptors['\x00f0'] = new BarcodeSymbolDescriptor('\x00f0', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            symbolDescriptors['\x00f1'] = new BarcodeSymbolDescriptor('\x00f1', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            symbolDescriptors['\x00f2'] = new BarcodeSymbolDescriptor('\x00f2', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            symbolDescriptors['\x00f3'] = new BarcodeSymbolDescriptor('\x00f3', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            symbolDescriptors['\x00f4'] = new BarcodeSymbolDescriptor('\x00f4', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            // '\x00fc' and '\x00fa' are not in allowedSymbols; they appear only when the mixed
            // encoder inserts them, matching the address and messageMap constants.
            symbolDescriptors['\x00fc'] = new BarcodeSymbolDescriptor('\x00fc', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            symbolDescriptors['\x00fa'] = new BarcodeSymbolDescriptor('\x00fa', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // Special characters.
            symbolDescriptors['\x00fd'] = new BarcodeSymbolDescriptor('\x00fd', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
            // This key is the stop symbol 'ÿ' set by base.Initialize. Its pattern has seven
            // entries instead of six, and its check value is -1; GetCheckSumSymbols adds only the
            // start symbol and the data characters to its total.
            symbolDescriptors['\x00ff'] = new BarcodeSymbolDescriptor('\x00ff', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });

        }
        // Data is encoded as it is.
        protected override string GetDataToEncode(string originalData)
        {
            // Because keys equal the characters, the inherited GetCheckSumSymbols works on the raw
            // data. For "AB" it computes 104 + 33 × 1 + 34 × 2 = 205, and 205 % 103 = 102.
            // GetSymbolByValue(102) can then only match '\x00f0', the one entry with that value.
            return originalData;
        }
    }
}
