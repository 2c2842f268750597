/*
 * Defines a Code 93 barcode whose Initialize sets the start and stop symbols, 43 allowed data
 * characters, a zero gap, and descriptors pairing each character with a check value and a pattern
 * of widths. GetCheckSumSymbols computes the two check characters over the encoded data: the first
 * with weights cycling 1–20, and the second with weights 1–15 over the data plus the first check
 * character. Both sums are reduced modulo 47 and turned back into characters through
 * GetSymbolByValue. That is why the table also holds four descriptors with values 43–46 that are
 * not in allowedSymbols.
 */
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
            Data = data;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = '*';
            // The stop uses 'ÿ', which is not in allowedSymbols, so it can have its own
            // seven-element pattern apart from the '*' start.
            stopSymbol = 'ÿ';

            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

            // Check characters are on by default; when this is false, GetCheckSumSymbols returns
            // null.
            enableCheckSum = true;

            // Zero gap, because each six-width pattern already ends in its own space element, so
            // the characters are laid out back to back.
            intercharacterGapSize = 0;

            // Each six-width pattern sums to nine, for example '0' is 1+3+1+1+1+2. The second
            // argument is the check value 0–42 used by the weighted sums, and it equals the
            // character's position in allowedSymbols.
            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 2, 1, 1, 1, 2 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
			symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
			symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
			symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });			
			symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
			symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
			symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
			symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
			symbolDescriptors['F'] = new BarcodeSymbolDescriptor('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
			symbolDescriptors['G'] = new BarcodeSymbolDescriptor('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });			
			symbolDescriptors['H'] = new BarcodeSymbolDescriptor('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
			symbolDescriptors['I'] = new BarcodeSymbolDescriptor('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
			symbolDescriptors['J'] = new BarcodeSymbolDescriptor('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
			symbolDescriptors['K'] = new BarcodeSymbolDescriptor('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
			symbolDescriptors['L'] = new BarcodeSymbolDescriptor('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
			symbolDescriptors['M'] = new BarcodeSymbolDescriptor('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });			
        	symbolDescriptors['N'] = new BarcodeSymbolDescriptor('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
			symbolDescriptors['O'] = new BarcodeSymbolDescriptor('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
			symbolDescriptors['P'] = new BarcodeSymbolDescriptor('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
			symbolDescriptors['Q'] = new BarcodeSymbolDescriptor('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
			symbolDescriptors['R'] = new BarcodeSymbolDescriptor('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
			symbolDescriptors['S'] = new BarcodeSymbolDescriptor('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
			symbolDescriptors['T'] = new BarcodeSymbolDescriptor('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });			
		    symbolDescriptors['U'] = new BarcodeSymbolDescriptor('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
			symbolDescriptors['V'] = new BarcodeSymbolDescriptor('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
			symbolDescriptors['W'] = new BarcodeSymbolDescriptor('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
			symbolDescriptors['X'] = new BarcodeSymbolDescriptor('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
			symbolDescriptors['Y'] = new BarcodeSymbolDescriptor('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
			symbolDescriptors['Z'] = new BarcodeSymbolDescriptor('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });
		    symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
			symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
			symbolDescriptors[' '] = new BarcodeSymbolDescriptor(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
			symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
			symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
			symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
			symbolDescriptors['%'] = new BarcodeSymbolDescriptor('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });
			
			// The stop pattern is the start pattern plus one more single-width element, ten widths
			// in all; both carry check value 0.
			symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
			symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });

			// Values 43–46 exist so that a remainder of 43–46 from the modulo-47 sums still maps
			// to a descriptor; none of these characters is in allowedSymbols.
			symbolDescriptors['û'] = new BarcodeSymbolDescriptor('û', 43, new byte[] { 1, 2, 1, 2, 2, 1 });
			symbolDescriptors['ü'] = new BarcodeSymbolDescriptor('ü', 44, new byte[] { 3, 1, 2, 1, 1, 1 });
			symbolDescriptors['ý'] = new BarcodeSymbolDescriptor('ý', 45, new byte[] { 3, 1, 1, 1, 2, 1 });
			symbolDescriptors['þ'] = new BarcodeSymbolDescriptor('þ', 46, new byte[] { 1, 2, 2, 2, 1, 1 });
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
                // The sums run over GetDataToEncode's output rather than the raw data, so a
                // subclass override that rewrites characters is reflected in the check characters.
                string strData = GetDataToEncode(data);
                int len = strData.Length;

                for (int index = 0; index < len; index++)
                {
                    // (len - index) % 20 gives the rightmost character weight 1 and the 20th from
                    // the right weight 20, and the 21st wraps back to 1 because a remainder of 0
                    // is raised to 20.
                    int multi = (len - index) % 20;
                    if (multi == 0)
                        multi = 20;

                    BarcodeSymbolDescriptor rs = symbolDescriptors[strData[index]];
                    if (rs != null)
                        iChechVal += rs.CheckValue * multi;
                }

                // For encoded data "AB": 10·2 + 11·1 = 31, and 31 % 47 = 31, which is the check
                // value of 'V'.
                iChechVal = iChechVal % 47;
                
                char symbol = GetSymbolByValue(iChechVal);
                if (symbol != 0)
                {
                    checkSum[0] = symbol;
                    // The first check character must be appended because the second sum covers it
                    // too; for "AB", the second pass runs over "ABV".
                    strData += symbol;
                }

                iChechVal = 0;
                len = strData.Length;

                for (int index = 0; index < len; index++)
                {
                    // Same weighting as above, but cycling 1–15, so the 16th character from the
                    // right gets weight 1 again.
                    int multi = (len - index) % 15;
                    if (multi == 0)
                        multi = 15;

                    BarcodeSymbolDescriptor rs = symbolDescriptors[strData[index]];
                    if (rs != null)
                        iChechVal += rs.CheckValue * multi;
                }

                // For "ABV": 10·3 + 11·2 + 31·1 = 83, and 83 % 47 = 36, which is the value of '-',
                // so the check characters are 'V' and '-'.
                iChechVal = iChechVal % 47;

                symbol = GetSymbolByValue(iChechVal);
                if (symbol != 0)
                    checkSum[1] = symbol;

                // If a symbol lookup returns 0, that slot keeps the '\0' default of the new array.
                return checkSum;
            }

            return null;
        }
    }
}
