using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Code 93 Barcode Symbol.
    /// </summary>
    public class PdfCode93Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode93Barcode"/> class.
        /// </summary>
        public PdfCode93Barcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode93Barcode"/> class.
        /// </summary>
        /// <param name="data">The data to encode.</param>
        public PdfCode93Barcode(string data)
            : this()
        {
            // Data is assigned after this() has finished, so the symbol tables are already set up
            // when the value is stored.
            Data = data;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // '*' and 'ÿ' frame the symbol and carry value 0. They are never counted in either
            // check character.
            startSymbol = '*';
            stopSymbol = 'ÿ';

            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

            // Code 93 always carries two check characters, so the checksum is switched on by
            // default.
            enableCheckSum = true;

            // Code 93 symbols sit edge to edge with no gap, unlike Code 39.
            intercharacterGapSize = 0;

            // Each width array lists alternating bar and space widths in modules, starting with a
            // bar. The six widths of a data symbol add up to 9 modules; for '0', 1+3+1+1+1+2 = 9.
            // The second argument is the value used in the checksum.
            parentGenerator['0'] = new RegistryService('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            parentGenerator['1'] = new RegistryService('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            parentGenerator['2'] = new RegistryService('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            parentGenerator['3'] = new RegistryService('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            parentGenerator['4'] = new RegistryService('4', 4, new byte[] { 1, 2, 1, 1, 1, 2 });
            parentGenerator['5'] = new RegistryService('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            parentGenerator['6'] = new RegistryService('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            parentGenerator['7'] = new RegistryService('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
			parentGenerator['8'] = new RegistryService('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
			parentGenerator['9'] = new RegistryService('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
			parentGenerator['A'] = new RegistryService('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });			
			parentGenerator['B'] = new RegistryService('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
			parentGenerator['C'] = new RegistryService('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
			parentGenerator['D'] = new RegistryService('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
			parentGenerator['E'] = new RegistryService('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
			parentGenerator['F'] = new RegistryService('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
			parentGenerator['G'] = new RegistryService('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });			
			parentGenerator['H'] = new RegistryService('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
			parentGenerator['I'] = new RegistryService('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
			parentGenerator['J'] = new RegistryService('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
			parentGenerator['K'] = new RegistryService('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
			parentGenerator['L'] = new RegistryService('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
			parentGenerator['M'] = new RegistryService('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });			
        	parentGenerator['N'] = new RegistryService('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
			parentGenerator['O'] = new RegistryService('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
			parentGenerator['P'] = new RegistryService('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
			parentGenerator['Q'] = new RegistryService('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
			parentGenerator['R'] = new RegistryService('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
			parentGenerator['S'] = new RegistryService('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
			parentGenerator['T'] = new RegistryService('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });			
		    parentGenerator['U'] = new RegistryService('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
			parentGenerator['V'] = new RegistryService('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
			parentGenerator['W'] = new RegistryService('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
			parentGenerator['X'] = new RegistryService('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
			parentGenerator['Y'] = new RegistryService('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
			parentGenerator['Z'] = new RegistryService('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });
		    parentGenerator['-'] = new RegistryService('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
			parentGenerator['.'] = new RegistryService('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
			parentGenerator[' '] = new RegistryService(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
			parentGenerator['$'] = new RegistryService('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
			parentGenerator['/'] = new RegistryService('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
			parentGenerator['+'] = new RegistryService('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
			parentGenerator['%'] = new RegistryService('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });
			
			parentGenerator['*'] = new RegistryService('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
			// The stop pattern has a seventh element, the closing bar, so it is 10 modules wide.
			parentGenerator['ÿ'] = new RegistryService('ÿ', 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });

			// Values 43 to 46 complete the range 0 to 46, so every result of a mod-47 check maps
			// to some symbol.
			parentGenerator['û'] = new RegistryService('û', 43, new byte[] { 1, 2, 1, 2, 2, 1 });
			parentGenerator['ü'] = new RegistryService('ü', 44, new byte[] { 3, 1, 2, 1, 1, 1 });
			parentGenerator['ý'] = new RegistryService('ý', 45, new byte[] { 3, 1, 1, 1, 2, 1 });
			parentGenerator['þ'] = new RegistryService('þ', 46, new byte[] { 1, 2, 2, 2, 1, 1 });
        }

        /// <summary>
        /// Gets the check sum symbols.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                char[] checkSum = new char[2];
                int iChechVal = 0;
                // The checksum is taken over the same encoded string that is drawn, not over the
                // raw data.
                string strData = GetDataToEncode(data);
                int len = strData.Length;

                for (int index = 0; index < len; index++)
                {
                    // Weights count 1, 2, ... from the rightmost character and wrap after 20, so
                    // the 21st character from the right weighs 1 again.
                    int multi = (len - index) % 20;
                    if (multi == 0)
                        multi = 20;

                    // A missing key makes the dictionary indexer throw, so every character of
                    // strData needs a table entry.
                    RegistryService rs = parentGenerator[strData[index]];
                    if (rs != null)
                        iChechVal += rs.SplitMenu * multi;
                }

                // For example, with "AB" (A=10, B=11): 10*2 + 11*1 = 31, and 31 % 47 = 31, which
                // is 'V'.
                iChechVal = iChechVal % 47;
                
                // A result of 0 means no symbol was found for the value, and that slot stays '\0'.
                char symbol = GetSymbolByValue(iChechVal);
                if (symbol != 0)
                {
                    checkSum[0] = symbol;
                    // The first check character is added to the string before the second sum,
                    // because the second check covers it.
                    strData += symbol;
                }

                iChechVal = 0;
                len = strData.Length;

                for (int index = 0; index < len; index++)
                {
                    // The second check works the same way but with weights that wrap after 15.
                    // Continuing the example, "ABV" gives 10*3 + 11*2 + 31*1 = 83, and 83 % 47 =
                    // 36, which is '-'.
                    int multi = (len - index) % 15;
                    if (multi == 0)
                        multi = 15;

                    RegistryService rs = parentGenerator[strData[index]];
                    if (rs != null)
                        iChechVal += rs.SplitMenu * multi;
                }

                iChechVal = iChechVal % 47;

                symbol = GetSymbolByValue(iChechVal);
                if (symbol != 0)
                    checkSum[1] = symbol;

                return checkSum;
            }

            // With the checksum turned off, the method returns null rather than an empty array.
            return null;
        }
    }
}
