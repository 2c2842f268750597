/*
 * Reuses the RM4SCC symbol tables and allowed characters unchanged. It clears both the start and
 * stop characters, and it returns no check symbol instead of the parent's table lookup.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfKixBarcode : PdfRm4sccBarcode
    {
        public PdfKixBarcode()
        {
        }
        public PdfKixBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.startSymbol = '\0';
            this.stopSymbol = '\0';
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            return null;
        }
    }
}
