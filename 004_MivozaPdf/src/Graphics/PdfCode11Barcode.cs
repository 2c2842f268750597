/*
 * Configures Code 11 on the 1D barcode base. Initialize registers five-element patterns with check
 * values 0 to 10 for the digits and '-', adds '*' as both start and stop symbol, and turns the
 * checksum on. GetCheckSumSymbols computes a weighted C character over the data and, for longer
 * data, a K character over the data plus C. The base class appends these after the data when it
 * builds bars, and adds them to the printed text when ShowCheckSum is set.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Code-11 barcode.
    /// </summary>
    public class PdfCode11Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode11Barcode"/> class.
        /// </summary>
        public PdfCode11Barcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode11Barcode"/> class.
        /// </summary>
        /// <param name="data">Data to encode in barcode.</param>
        public PdfCode11Barcode(string data) : base(data)
        {
        }

        #region Protected overridden methods

        /// <summary>
        /// Initializes instance of <see cref="PdfCode11Barcode"/> class.
        /// </summary>
        protected override void Initialize()
        {
            this.allowedSymbols = "0123456789-";
            this.startSymbol = '*';
            this.stopSymbol = '*';
            // Initialize runs from the base constructor after that constructor has set
            // enableCheckSum to false, so this line turns the checksum on by default for Code 11.
            this.enableCheckSum = true;
            // Five elements make three bars and two spaces. '0' is 1+1+1+1+2 = 6 modules wide, and
            // '1' is 7.
            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 1, 1, 2 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 2, 1, 1, 1, 1 });
            // Check value 10 lets '-' stand for the remainder 10 of the modulo-11 sums below.
            symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 10, new byte[] { 1, 1, 2, 1, 1 });
            symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 0, new byte[] { 1, 1, 2, 2, 1 });
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Gets barcode checksum.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char checkChar = (char)0;
                char checkChar1 = (char)0;
                int sum = 0;
                string workData = data;
                int workDataLen = workData.Length;
                // compute the C value
                for (int i = 0; i < workDataLen; i++)
                {
                    // Weights run from 1 at the last character up to 10, then start again at 1.
                    // For "123" the weights are 3, 2 and 1, so 1*3 + 2*2 + 3*1 = 10, and 10 % 11 =
                    // 10 gives '-'.
                    int mult = (workDataLen - i) % 10;
                    if (mult == 0) { mult = 10; }
                    BarcodeSymbolDescriptor desc = this.symbolDescriptors[workData[i]];
                    if (desc != null) { sum += desc.CheckValue * mult; }
                }
                sum = sum % 11;
                checkChar = this.GetSymbolByValue(sum);
                // C is appended to workData so that the K sum below covers it too.
                if (checkChar != (char)0) { workData += checkChar.ToString(); } // C character added to workdata string
                // calculate K value
                if (workData.Length >= 10) // K check character is added when data with the C character has 10 or more symbols
                {
                    // The K pass uses weights that cycle from 1 to 9, counted from the right, over
                    // the data plus C, and again takes the sum modulo 11. In the "123" example
                    // workData "123-" has only 4 symbols, so K is skipped.
                    sum = 0;
                    int workDataLen1 = workData.Length;
                    for (int i = 0; i < workDataLen1; i++)
                    {
                        int mult = (workDataLen1 - i) % 9;
                        if (mult == 0) { mult = 9; }
                        BarcodeSymbolDescriptor desc = this.symbolDescriptors[workData[i]];
                        if (desc != null) { sum += desc.CheckValue * mult; }
                    }
                    sum = sum % 11;
                    checkChar1 = this.GetSymbolByValue(sum);
                }
                // The result holds C alone, or C followed by K when K was found. checkChar1 stays
                // (char)0 when the K pass was skipped.
                int checkNumber = 1;
                if (checkChar1 != (char)0) { checkNumber++; }
                char[] checkChars = new char[checkNumber];
                checkChars[0] = checkChar;
                if (checkChar1 != (char)0) { checkChars[1] = checkChar1; }
                return checkChars;
            }
            // Null when the checksum is off, and the base class treats null as having no check
            // characters.
            return null;
        }
        #endregion

    }
}
