/*
 * Sets up a barcode that accepts exactly one of A, B, C or D and maps each letter to its own fixed
 * width pattern. It has no start or stop symbol, no checksum, no text and no gap between
 * characters.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfUspsFimBarcode : Pdf1DBarcode
    {
        public PdfUspsFimBarcode() : base() { }

        public PdfUspsFimBarcode(string data) : base(data) { }

        protected override void Initialize()
        {
            startSymbol = stopSymbol = '\0';
            enableCheckSum = false;
            showCheckSum = false;
            allowedSymbols = "ABCD";
            intercharacterGapSize = 0;
            requiredLength = new int[] { 1 };
            barcodeTextPosition = PdfBarcodeTextPosition.None;

            symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 0, new byte[] { 1, 1, 1, 5, 1, 5, 1, 1, 1 });
            symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 1, new byte[] { 1, 3, 1, 1, 1, 3, 1, 1, 1, 3, 1 });
            symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 2, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1, 1, 1 });
            symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 3, new byte[] { 1, 1, 1, 1, 1, 3, 1, 3, 1, 1, 1, 1, 1 });
        }
    }
}
