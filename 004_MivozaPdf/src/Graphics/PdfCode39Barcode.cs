// Code 39 barcode; missing from the tree (Code 32, Code 39 Extended and PZN derive from it),
// written from its subclasses and the Code 39 symbology: 43 symbols of nine elements, three of
// them wide, framed by '*', with an optional modulo 43 check symbol. The wide and narrow drawing
// with a wide-to-narrow ratio is the one PdfCode25Barcode does.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Code 39 barcode.
    /// </summary>
    public class PdfCode39Barcode : PdfCode25Barcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode39Barcode"/> class.
        /// </summary>
        public PdfCode39Barcode() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode39Barcode"/> class.
        /// </summary>
        /// <param name="data">The data to encode.</param>
        public PdfCode39Barcode(string data) : base(data)
        {
        }

        /// <summary>
        /// Sets the Code 39 symbols; 1 marks a narrow element and 3 a wide one.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            wideToNarrowRatio = 3;
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            symbolDescriptors.Clear();
            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 });
            symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 });
            symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 });
            symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 10, new byte[] { 3, 1, 1, 1, 1, 3, 1, 1, 3 });
            symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 11, new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 });
            symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 12, new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 });
            symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 13, new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 });
            symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 14, new byte[] { 3, 1, 1, 1, 3, 3, 1, 1, 1 });
            symbolDescriptors['F'] = new BarcodeSymbolDescriptor('F', 15, new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 });
            symbolDescriptors['G'] = new BarcodeSymbolDescriptor('G', 16, new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 });
            symbolDescriptors['H'] = new BarcodeSymbolDescriptor('H', 17, new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 });
            symbolDescriptors['I'] = new BarcodeSymbolDescriptor('I', 18, new byte[] { 1, 1, 3, 1, 1, 3, 3, 1, 1 });
            symbolDescriptors['J'] = new BarcodeSymbolDescriptor('J', 19, new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 });
            symbolDescriptors['K'] = new BarcodeSymbolDescriptor('K', 20, new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 });
            symbolDescriptors['L'] = new BarcodeSymbolDescriptor('L', 21, new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 });
            symbolDescriptors['M'] = new BarcodeSymbolDescriptor('M', 22, new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 });
            symbolDescriptors['N'] = new BarcodeSymbolDescriptor('N', 23, new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 });
            symbolDescriptors['O'] = new BarcodeSymbolDescriptor('O', 24, new byte[] { 3, 1, 1, 1, 3, 1, 1, 3, 1 });
            symbolDescriptors['P'] = new BarcodeSymbolDescriptor('P', 25, new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 });
            symbolDescriptors['Q'] = new BarcodeSymbolDescriptor('Q', 26, new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 });
            symbolDescriptors['R'] = new BarcodeSymbolDescriptor('R', 27, new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 });
            symbolDescriptors['S'] = new BarcodeSymbolDescriptor('S', 28, new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 });
            symbolDescriptors['T'] = new BarcodeSymbolDescriptor('T', 29, new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 });
            symbolDescriptors['U'] = new BarcodeSymbolDescriptor('U', 30, new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 });
            symbolDescriptors['V'] = new BarcodeSymbolDescriptor('V', 31, new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 });
            symbolDescriptors['W'] = new BarcodeSymbolDescriptor('W', 32, new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 });
            symbolDescriptors['X'] = new BarcodeSymbolDescriptor('X', 33, new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 });
            symbolDescriptors['Y'] = new BarcodeSymbolDescriptor('Y', 34, new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 });
            symbolDescriptors['Z'] = new BarcodeSymbolDescriptor('Z', 35, new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 });
            symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 36, new byte[] { 1, 3, 1, 1, 1, 1, 3, 1, 3 });
            symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 37, new byte[] { 3, 3, 1, 1, 1, 1, 3, 1, 1 });
            symbolDescriptors[' '] = new BarcodeSymbolDescriptor(' ', 38, new byte[] { 1, 3, 3, 1, 1, 1, 3, 1, 1 });
            symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 39, new byte[] { 1, 3, 1, 3, 1, 3, 1, 1, 1 });
            symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 40, new byte[] { 1, 3, 1, 3, 1, 1, 1, 3, 1 });
            symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 41, new byte[] { 1, 3, 1, 1, 1, 3, 1, 3, 1 });
            symbolDescriptors['%'] = new BarcodeSymbolDescriptor('%', 42, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1 });
            symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 0, new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 });
        }

        /// <summary>
        /// Modulo 43 check symbol: the sum of the values of the encoded symbols.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (!enableCheckSum || data == null)
                return null;
            string dataToEncode = GetDataToEncode(data);
            int sum = 0;
            for (int i = 0; i < dataToEncode.Length; i++)
                sum += symbolDescriptors[dataToEncode[i]].CheckValue;
            return new char[] { allowedSymbols[sum % 43] };
        }
    }
}
