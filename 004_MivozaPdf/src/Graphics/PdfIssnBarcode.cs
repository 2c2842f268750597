/*
 * Configures the inherited EAN encoder for ISSN data. After the base setup it fixes the data
 * length and digit grouping, keeps the check digit inline and supplies a constant prefix through
 * GetDataPrefix.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfIssnBarcode : PdfEanBarcode
    {
        public PdfIssnBarcode()
        {
        }
        public PdfIssnBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            // Nine data digits; with the three-character prefix from GetDataPrefix, that makes
            // twelve.
            this.requiredLength = new int[] { 9 };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }
        protected override string GetDataPrefix()
        {
            return "977";
        }
    }
}
