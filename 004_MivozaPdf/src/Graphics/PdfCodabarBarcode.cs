/*
 * Sets up Codabar encoding on the shared 1D barcode base. Initialize fills the descriptor table
 * with a seven-element bar/space pattern for each digit, the six punctuation symbols and the start
 * and stop letters. The base class then frames the data between 'A' and 'B', sums the symbol
 * widths and draws the bars. No checksum is produced, because GetCheckSumSymbols is not overridden
 * and the base version returns null.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Codabar barcode.
    /// </summary>
    public class PdfCodabarBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCodabarBarcode"/> class.
        /// </summary>
        public PdfCodabarBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCodabarBarcode"/> class.
        /// </summary>
        /// <param name="data">Data to encode in barcode.</param>
        public PdfCodabarBarcode(string data)
        {
            // This constructor has no explicit base call, so the parameterless base constructor
            // runs first, and Initialize runs through it, before Data is assigned.
            this.Data = data;
        }

        #region Protected overridden methods

        /// <summary>
        /// Initializes instance of <see cref="PdfCodabarBarcode"/> class.
        /// </summary>
        protected override void Initialize()
        {
            // 'A' and 'B' are not in allowedSymbols, so they can appear only as the frame that
            // GetBarcodeSymbols adds while showStartStopCharacters is true.
            this.startSymbol = 'A';
            this.stopSymbol = 'B';
            this.allowedSymbols = "0123456789-$:/.+";
            // Each array alternates bar and space widths in modules, with bars at even indexes, so
            // there are four bars and three spaces. '0' spans 1+1+1+1+1+2+2 = 9 modules, and its
            // check value 0 is never read here.
            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 1, 1, 1, 2, 2 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 0, new byte[] { 1, 1, 1, 1, 2, 2, 1 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 0, new byte[] { 1, 1, 1, 2, 1, 1, 2 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 0, new byte[] { 2, 2, 1, 1, 1, 1, 1 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 0, new byte[] { 1, 1, 2, 1, 1, 2, 1 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 0, new byte[] { 2, 1, 1, 1, 1, 2, 1 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 0, new byte[] { 1, 2, 1, 1, 1, 1, 2 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 0, new byte[] { 1, 2, 1, 1, 2, 1, 1 });
            symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 0, new byte[] { 1, 2, 2, 1, 1, 1, 1 });
            symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 0, new byte[] { 2, 1, 1, 2, 1, 1, 1 });
            symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 0, new byte[] { 1, 1, 1, 2, 2, 1, 1 });
            symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 0, new byte[] { 1, 1, 2, 2, 1, 1, 1 });
            symbolDescriptors[':'] = new BarcodeSymbolDescriptor(':', 0, new byte[] { 2, 1, 1, 1, 2, 1, 2 });
            symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 0, new byte[] { 2, 1, 2, 1, 1, 1, 2 });
            symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 0, new byte[] { 2, 1, 2, 1, 2, 1, 1 });
            symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 0, new byte[] { 1, 1, 2, 1, 2, 1, 2 });
            symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 0, new byte[] { 1, 1, 2, 2, 1, 2, 1 });
            symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 0, new byte[] { 1, 1, 1, 2, 1, 2, 2 });
        }

        #endregion
    }
}
