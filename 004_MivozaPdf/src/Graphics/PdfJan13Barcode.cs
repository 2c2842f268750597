/*
 * Configures the inherited EAN encoder for JAN-13 data. After the base setup it fixes the data
 * length and digit grouping, keeps the check digit inline and supplies a two-character prefix.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfJan13Barcode : PdfEanBarcode
    {
        public PdfJan13Barcode()
        {
        }
        public PdfJan13Barcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            // Ten data digits; with the two-character prefix from GetDataPrefix, that makes
            // twelve.
            this.requiredLength = new int[] { 10 };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }
        protected override string GetDataPrefix()
        {
            return "49";
        }
    }
}
