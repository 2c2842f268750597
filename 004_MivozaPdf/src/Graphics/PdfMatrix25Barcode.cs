/*
 * Defines a digit-only 2-of-5 symbology by filling the inherited descriptor table with a check
 * value and a five-entry pattern per digit. One character is shared as both the start and the stop
 * symbol, and the wide-to-narrow ratio is 2.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfMatrix25Barcode : PdfCode25Barcode
    {
        public PdfMatrix25Barcode()
        {
        }
        public PdfMatrix25Barcode(string data) : base(data)
        {
        }
        /// <summary>
        /// Does not call base.Initialize, so the setup for this symbology comes from the
        /// assignments below rather than from the parent's Initialize.
        /// </summary>
        protected override void Initialize()
        {
            // Start and stop are the same character, so the single descriptor added last serves
            // both ends.
            this.startSymbol = this.stopSymbol = 'ÿ';
            this.allowedSymbols = "0123456789";
            this.wideToNarrowRatio = 2;
            this.symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 2, 2, 1 });
            this.symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            this.symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            this.symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            this.symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            this.symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            this.symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            this.symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            this.symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            this.symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 1, 2, 1, 2, 1 });
            // The shared start/stop entry has check value 0 and a pattern distinct from every
            // digit's.
            this.symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', 0, new byte[] { 2, 1, 1, 1, 1 });
        }
    }
}
