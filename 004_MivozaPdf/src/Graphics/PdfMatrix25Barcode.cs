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
        protected override void Initialize()
        {
            // One shared symbol serves as both start and stop, so the same bar pattern frames both
            // ends.
            this.startSymbol = this.stopSymbol = 'ÿ';
            this.allowedSymbols = "0123456789";
            // Pattern entries of 2 are drawn at twice the narrow width.
            this.wideToNarrowRatio = 2;
            this.parentGenerator['0'] = new RegistryService('0', 0, new byte[] { 1, 1, 2, 2, 1 });
            this.parentGenerator['1'] = new RegistryService('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            this.parentGenerator['2'] = new RegistryService('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            this.parentGenerator['3'] = new RegistryService('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            this.parentGenerator['4'] = new RegistryService('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            this.parentGenerator['5'] = new RegistryService('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            this.parentGenerator['6'] = new RegistryService('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            this.parentGenerator['7'] = new RegistryService('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            this.parentGenerator['8'] = new RegistryService('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            this.parentGenerator['9'] = new RegistryService('9', 9, new byte[] { 1, 2, 1, 2, 1 });
            // The value 0 here takes no part in any check calculation, since this class defines
            // none of its own.
            this.parentGenerator['ÿ'] = new RegistryService('ÿ', 0, new byte[] { 2, 1, 1, 1, 1 });
        }
    }
}
