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
            // Set A is encoded on its own, so this generator never mixes character sets
            // automatically.
            this.isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128ABarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfCode128ABarcode(string data) : base(data)
        {
            // The same single-set setting applies when data is given at construction time.
            this.isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes the generator.
        /// </summary>
        protected override void Initialize()
        {
            // Call parent
            base.Initialize();

            // Code 128 defines symbol value 103 as Start A, so every barcode made by this class
            // opens in character set A. This assignment must follow base.Initialize() so that the
            // base setup cannot overwrite it.
            this.startSymbol = 'ù';

            // Only characters in this string are accepted as input. The string covers control
            // codes 0x00 to 0x1F, the printable range from space to underscore, and the five
            // special characters 'ð' to 'ô'. The code-switch characters 'ü' and 'û', the start 'ù'
            // and 'ÿ' are registered below but are not listed here.
            this.allowedSymbols = "\0" + (char) 0x01 + (char) 0x02 + (char) 0x03 + (char) 0x04 + (char) 0x05
                                  + (char) 0x06 + "\a\b\t\n\v\f\r" + (char) 0x0E + (char) 0x0F + (char) 0x10
                                  + (char) 0x11 + (char) 0x12 + (char) 0x13 + (char) 0x14 + (char) 0x15
                                  + (char) 0x16 + (char) 0x17 + (char) 0x18 + (char) 0x19 + (char) 0x1A
                                  + "\x001B" + (char) 0x1C + (char) 0x1D + (char) 0x1E
                                  + (char) 0x1F + " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_" +
                                  'ð' + 'ñ' + 'ò' + 'ó' + 'ô';

            // Each entry pairs a character with its Code 128 symbol value and its bar and space
            // widths in modules. The widths alternate bar, space, bar, space, bar, space, and each
            // six-width pattern adds up to 11 modules; for example 1+1+1+4+2+2 = 11. Control codes
            // 0x00 to 0x1F take values 64 to 95, which is the character code plus 64.
            this.parentGenerator['\0'] = new RegistryService('\0', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            this.parentGenerator[(char) 0x01] = new RegistryService((char) 0x01, 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            this.parentGenerator[(char) 0x02] = new RegistryService((char) 0x02, 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            this.parentGenerator[(char) 0x03] = new RegistryService((char) 0x03, 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            this.parentGenerator[(char) 0x04] = new RegistryService((char) 0x04, 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            this.parentGenerator[(char) 0x05] = new RegistryService((char) 0x05, 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            this.parentGenerator[(char) 0x06] = new RegistryService((char) 0x06, 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            this.parentGenerator['\a'] = new RegistryService('\a', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            this.parentGenerator['\b'] = new RegistryService('\b', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            this.parentGenerator['\t'] = new RegistryService('\t', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            this.parentGenerator['\n'] = new RegistryService('\n', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            this.parentGenerator['\v'] = new RegistryService('\v', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            this.parentGenerator['\f'] = new RegistryService('\f', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            this.parentGenerator['\r'] = new RegistryService('\r', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            this.parentGenerator[(char) 0x0E] = new RegistryService((char) 0x0E, 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            this.parentGenerator[(char) 0x0F] = new RegistryService((char) 0x0F, 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            this.parentGenerator[(char) 0x10] = new RegistryService((char) 0x10, 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            this.parentGenerator[(char) 0x11] = new RegistryService((char) 0x11, 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            this.parentGenerator[(char) 0x12] = new RegistryService((char) 0x12, 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            this.parentGenerator[(char) 0x13] = new RegistryService((char) 0x13, 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            this.parentGenerator[(char) 0x14] = new RegistryService((char) 0x14, 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            this.parentGenerator[(char) 0x15] = new RegistryService((char) 0x15, 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            this.parentGenerator[(char) 0x16] = new RegistryService((char) 0x16, 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            this.parentGenerator[(char) 0x17] = new RegistryService((char) 0x17, 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            this.parentGenerator[(char) 0x18] = new RegistryService((char) 0x18, 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            this.parentGenerator[(char) 0x19] = new RegistryService((char) 0x19, 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            this.parentGenerator[(char) 0x1A] = new RegistryService((char) 0x1A, 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            this.parentGenerator[(char) 0x1B] = new RegistryService((char) 0x1B, 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            this.parentGenerator[(char) 0x1C] = new RegistryService((char) 0x1C, 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            this.parentGenerator[(char) 0x1D] = new RegistryService((char) 0x1D, 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            this.parentGenerator[(char) 0x1E] = new RegistryService((char) 0x1E, 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            this.parentGenerator[(char) 0x1F] = new RegistryService((char) 0x1F, 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // Printable characters take values 0 to 63, which is the character code minus 32. For
            // example, '0' (0x30 = 48) becomes 16 and 'A' (65) becomes 33. The value doubles as
            // the weight in the check-symbol sum, so a wrong value corrupts the checksum as well
            // as the bars.
            this.parentGenerator[' '] = new RegistryService(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            this.parentGenerator['!'] = new RegistryService('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            this.parentGenerator['"'] = new RegistryService('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            this.parentGenerator['#'] = new RegistryService('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            this.parentGenerator['$'] = new RegistryService('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            this.parentGenerator['%'] = new RegistryService('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            this.parentGenerator['&'] = new RegistryService('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            this.parentGenerator['\''] = new RegistryService('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            this.parentGenerator['('] = new RegistryService('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            this.parentGenerator[')'] = new RegistryService(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            this.parentGenerator['*'] = new RegistryService('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            this.parentGenerator['+'] = new RegistryService('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            this.parentGenerator[','] = new RegistryService(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            this.parentGenerator['-'] = new RegistryService('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            this.parentGenerator['.'] = new RegistryService('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            this.parentGenerator['/'] = new RegistryService('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            this.parentGenerator['0'] = new RegistryService('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            this.parentGenerator['1'] = new RegistryService('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            this.parentGenerator['2'] = new RegistryService('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            this.parentGenerator['3'] = new RegistryService('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            this.parentGenerator['4'] = new RegistryService('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            this.parentGenerator['5'] = new RegistryService('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            this.parentGenerator['6'] = new RegistryService('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            this.parentGenerator['7'] = new RegistryService('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            this.parentGenerator['8'] = new RegistryService('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            this.parentGenerator['9'] = new RegistryService('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            this.parentGenerator[':'] = new RegistryService(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            this.parentGenerator[';'] = new RegistryService(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            this.parentGenerator['<'] = new RegistryService('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            this.parentGenerator['='] = new RegistryService('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            this.parentGenerator['>'] = new RegistryService('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            this.parentGenerator['?'] = new RegistryService('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            this.parentGenerator['@'] = new RegistryService('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            this.parentGenerator['A'] = new RegistryService('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            this.parentGenerator['B'] = new RegistryService('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            this.parentGenerator['C'] = new RegistryService('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            this.parentGenerator['D'] = new RegistryService('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            this.parentGenerator['E'] = new RegistryService('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            this.parentGenerator['F'] = new RegistryService('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            this.parentGenerator['G'] = new RegistryService('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            this.parentGenerator['H'] = new RegistryService('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            this.parentGenerator['I'] = new RegistryService('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            this.parentGenerator['J'] = new RegistryService('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            this.parentGenerator['K'] = new RegistryService('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            this.parentGenerator['L'] = new RegistryService('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            this.parentGenerator['M'] = new RegistryService('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            this.parentGenerator['N'] = new RegistryService('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            this.parentGenerator['O'] = new RegistryService('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            this.parentGenerator['P'] = new RegistryService('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            this.parentGenerator['Q'] = new RegistryService('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            this.parentGenerator['R'] = new RegistryService('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            this.parentGenerator['S'] = new RegistryService('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            this.parentGenerator['T'] = new RegistryService('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            this.parentGenerator['U'] = new RegistryService('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            this.parentGenerator['V'] = new RegistryService('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            this.parentGenerator['W'] = new RegistryService('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            this.parentGenerator['X'] = new RegistryService('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            this.parentGenerator['Y'] = new RegistryService('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            this.parentGenerator['Z'] = new RegistryService('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            this.parentGenerator['['] = new RegistryService('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            this.parentGenerator['\\'] = new RegistryService('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            this.parentGenerator[']'] = new RegistryService(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            this.parentGenerator['^'] = new RegistryService('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            this.parentGenerator['_'] = new RegistryService('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            // The next four entries are the function symbols with their set A values. FNC1 is 102,
            // FNC2 is 97, FNC3 is 96 and FNC4 is 101. Their characters are listed in the
            // accepted-input string, so callers can embed them directly in the data.
            this.parentGenerator['ð'] = new RegistryService('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            this.parentGenerator['ñ'] = new RegistryService('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            this.parentGenerator['ò'] = new RegistryService('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            this.parentGenerator['ó'] = new RegistryService('ó', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // Value 98 is the Shift symbol, matching shiftSymbol. It lets the next single
            // character be read from set B without changing the active set.
            this.parentGenerator['ô'] = new RegistryService('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            // Value 99 switches to set C and value 100 switches to set B, matching codeCSymbol and
            // codeBSymbol. These two entries give the symbols bar patterns, but they are not in
            // the accepted-input string.
            this.parentGenerator['ü'] = new RegistryService('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            this.parentGenerator['û'] = new RegistryService('û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            this.parentGenerator['ù'] = new RegistryService('ù', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
            // This entry has value -1 and seven widths that add up to 13 modules (2+3+3+1+1+1+2).
            // This matches the Code 128 stop pattern, including its final bar. The -1 keeps it out
            // of the symbol-value range 0 to 103.
            this.parentGenerator['ÿ'] = new RegistryService('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Gets the data to encode.
        /// </summary>
        /// <param name="originalData">The original data.</param>
        /// <returns>Data that will be encoded as barcode.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // Input passes through unchanged. Any character outside the accepted set is not
            // filtered or converted here.
            return originalData;
        }
    }
}
