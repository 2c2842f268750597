using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Code 128 using set B only. It keeps a fixed pattern table and encodes the data one character
    /// per symbol.
    /// </summary>
    public class PdfCode128BBarcode : PdfCode128Barcode
    {
        /// <summary>
        /// Key constants for the shift, CODE C and CODE A symbols, matching the keys used by the
        /// mixed encoder.
        /// </summary>
        internal const char pathAvailable = '\x00f4';
        internal const char address = '\x00fc';
        internal const char messageMap = '\x00fa';

        public PdfCode128BBarcode()
        {
            // Not mixed, so the check symbol is found with GetSymbolByValue on the table below
            // rather than through checkSumOffset.
            isMixedBarcode = false;
        }

        public PdfCode128BBarcode(string data)
            : base(data)
        {
            // Set after base(data) runs, so the base constructor has already assigned Data while
            // the flag was still true.
            isMixedBarcode = false;
        }

        // Method to initialize current barcode.
        protected override void Initialize()
        {
            // Runs the base setup first so that the start symbol, allowedSymbols and patterns
            // below replace the mixed ones.
            base.Initialize();

            // START B. Its value 104 is where the check sum starts.
            startSymbol = '\x00fd'; // 104
            // The subset of Unicode to encode character set B only.
            allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007F" +
                             "\x00f0\x00f1\x00f2\x00f3\x00f4";

            // Populate Code 128 B barcode pattern.
            parentGenerator[' '] = new RegistryService(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            // Each entry is a key, its Code 128 value and six bar and space widths. The values
            // must stay 0-102 and must not repeat, because the check sum is reduced modulo 103 and
            // mapped back to a symbol by value.
            parentGenerator['!'] = new RegistryService('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            parentGenerator['\"'] = new RegistryService('\"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            parentGenerator['#'] = new RegistryService('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            parentGenerator['$'] = new RegistryService('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            parentGenerator['%'] = new RegistryService('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            parentGenerator['&'] = new RegistryService('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            parentGenerator['\''] = new RegistryService('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            parentGenerator['('] = new RegistryService('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            parentGenerator[')'] = new RegistryService(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            parentGenerator['*'] = new RegistryService('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            parentGenerator['+'] = new RegistryService('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            parentGenerator[','] = new RegistryService(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            parentGenerator['-'] = new RegistryService('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            parentGenerator['.'] = new RegistryService('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            parentGenerator['/'] = new RegistryService('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            parentGenerator['0'] = new RegistryService('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            parentGenerator['1'] = new RegistryService('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            parentGenerator['2'] = new RegistryService('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            parentGenerator['3'] = new RegistryService('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            parentGenerator['4'] = new RegistryService('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            parentGenerator['5'] = new RegistryService('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            parentGenerator['6'] = new RegistryService('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            parentGenerator['7'] = new RegistryService('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            parentGenerator['8'] = new RegistryService('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            parentGenerator['9'] = new RegistryService('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            parentGenerator[':'] = new RegistryService(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            parentGenerator[';'] = new RegistryService(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            parentGenerator['<'] = new RegistryService('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            parentGenerator['='] = new RegistryService('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            parentGenerator['>'] = new RegistryService('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            parentGenerator['?'] = new RegistryService('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            parentGenerator['@'] = new RegistryService('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            parentGenerator['A'] = new RegistryService('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            parentGenerator['B'] = new RegistryService('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            parentGenerator['C'] = new RegistryService('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            parentGenerator['D'] = new RegistryService('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            parentGenerator['E'] = new RegistryService('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            parentGenerator['F'] = new RegistryService('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            parentGenerator['G'] = new RegistryService('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            parentGenerator['H'] = new RegistryService('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            parentGenerator['I'] = new RegistryService('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            parentGenerator['J'] = new RegistryService('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            parentGenerator['K'] = new RegistryService('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            parentGenerator['L'] = new RegistryService('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            parentGenerator['M'] = new RegistryService('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            parentGenerator['N'] = new RegistryService('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            parentGenerator['O'] = new RegistryService('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            parentGenerator['P'] = new RegistryService('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            parentGenerator['Q'] = new RegistryService('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            parentGenerator['R'] = new RegistryService('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            parentGenerator['S'] = new RegistryService('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            parentGenerator['T'] = new RegistryService('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            parentGenerator['U'] = new RegistryService('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            parentGenerator['V'] = new RegistryService('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            parentGenerator['W'] = new RegistryService('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            parentGenerator['X'] = new RegistryService('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            parentGenerator['Y'] = new RegistryService('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            parentGenerator['Z'] = new RegistryService('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            parentGenerator['['] = new RegistryService('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            parentGenerator['\\'] = new RegistryService('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            parentGenerator[']'] = new RegistryService(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            parentGenerator['^'] = new RegistryService('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            parentGenerator['_'] = new RegistryService('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            parentGenerator['`'] = new RegistryService('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            parentGenerator['a'] = new RegistryService('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            parentGenerator['b'] = new RegistryService('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            parentGenerator['c'] = new RegistryService('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            parentGenerator['d'] = new RegistryService('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            parentGenerator['e'] = new RegistryService('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            parentGenerator['f'] = new RegistryService('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            parentGenerator['g'] = new RegistryService('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            parentGenerator['h'] = new RegistryService('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            parentGenerator['i'] = new RegistryService('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            parentGenerator['j'] = new RegistryService('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            parentGenerator['k'] = new RegistryService('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            parentGenerator['l'] = new RegistryService('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            parentGenerator['m'] = new RegistryService('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            parentGenerator['n'] = new RegistryService('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            parentGenerator['o'] = new RegistryService('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            parentGenerator['p'] = new RegistryService('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            parentGenerator['q'] = new RegistryService('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            parentGenerator['r'] = new RegistryService('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            parentGenerator['s'] = new RegistryService('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            parentGenerator['t'] = new RegistryService('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            parentGenerator['u'] = new RegistryService('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            parentGenerator['v'] = new RegistryService('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            parentGenerator['w'] = new RegistryService('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            parentGenerator['x'] = new RegistryService('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            parentGenerator['y'] = new RegistryService('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            parentGenerator['z'] = new RegistryService('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            parentGenerator['{'] = new RegistryService('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            parentGenerator['|'] = new RegistryService('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            parentGenerator['}'] = new RegistryService('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            parentGenerator['~'] = new RegistryService('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            parentGenerator['\x007F'] = new RegistryService('\x007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // The function and control keys do not follow their character order in the value
            // column. The value column, not the key, decides the check sum and the lookup by
            // value.
            parentGenerator['\x00f0'] = new RegistryService('\x00f0', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            parentGenerator['\x00f1'] = new RegistryService('\x00f1', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            parentGenerator['\x00f2'] = new RegistryService('\x00f2', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            parentGenerator['\x00f3'] = new RegistryService('\x00f3', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            parentGenerator['\x00f4'] = new RegistryService('\x00f4', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            parentGenerator['\x00fc'] = new RegistryService('\x00fc', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            parentGenerator['\x00fa'] = new RegistryService('\x00fa', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // Special characters.
            parentGenerator['\x00fd'] = new RegistryService('\x00fd', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
            // The stop pattern has seven widths, not six, and value -1 so that no check sum result
            // maps to it.
            parentGenerator['\x00ff'] = new RegistryService('\x00ff', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });

        }
        // Data is encoded as it is.
        protected override string GetDataToEncode(string originalData)
        {
            // Set B maps each character straight to one symbol, so the data needs no rewriting.
            // The check sum then weights each character by its index plus 1.
            return originalData;
        }
    }
}
