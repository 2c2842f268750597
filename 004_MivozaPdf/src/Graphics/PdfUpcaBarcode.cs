/*
 * Configures the EAN encoder for 11-digit UPC-A data, with a separate check digit, groups of 6
 * encoded digits and 5 displayed digits. The text is the data plus the inherited check digit. The
 * symbols are made by encoding that text behind a leading zero.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfUpcaBarcode : PdfEanBarcode
    {
        public PdfUpcaBarcode()
        {
        }
        public PdfUpcaBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = true;
            this.splitData = true;
            this.requiredLength = new int[] { 11 };
            this.groupEncodeCount = 6;
            // Displays five digits per group while encoding six, leaving the outer digits to be
            // shown separately.
            this.groupDisplayCount = 5;
        }
        protected override string GetBarcodeText()
        {
            char[] checkSymbols = null;
            string checkSum = "";
            // Only the first returned check symbol is appended, and only when enableCheckSum is
            // true.
            if (this.enableCheckSum)
            {
                checkSymbols = GetCheckSumSymbols();
                checkSum += checkSymbols[0];
            }
            return data + checkSum;
        }
        protected override string GetBarcodeSymbols()
        {
            string barcodeStart = this.startSymbol != '\0' && this.showStartStopCharacters ? new string(this.startSymbol, 1) : "";
            string barcodeEnd = this.stopSymbol != '\0' && this.showStartStopCharacters ? new string(this.stopSymbol, 1) : "";
            string barcode = GetBarcodeText();
            // Prefixing "0" turns the 12 UPC-A digits into the 13-digit form. When the check digit
            // is off, the string has 12 characters.
            return barcodeStart + GetDataToEncode("0" + barcode) + barcodeEnd;
        }
    }
}
