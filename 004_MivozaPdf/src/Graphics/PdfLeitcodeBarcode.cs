/*
 * Adapts Interleaved 2-of-5 to exactly 13 digits. It adds one weighted modulo-10 check digit and
 * always shows it. It also regroups the readable text with dots and spaces.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfLeitcodeBarcode : PdfCode25InterleavedBarcode
    {
        public PdfLeitcodeBarcode()
        {
        }
        public PdfLeitcodeBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.requiredLength = new int[] { 13 };
            this.showCheckSum = true;
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            char[] result = new char[1];
            int sum = 0;
            // Weights alternate 4 and 9, starting from the leftmost digit. For example, the digits
            // 1,2 give 1*4 + 2*9 = 22.
            int[] wh = new int[] { 4, 9 };
            for (int i = 0; i < this.data.Length; i++)
            {
                sum += (this.data[i] - '0') * wh[i % 2];
            }
            sum %= 10;
            // Complements the sum to the next multiple of ten, and the outer % 10 turns 10 into 0.
            // So 22 reduces to 2, which gives check '8'.
            sum = (10 - sum) % 10;
            result[0] = (char)('0' + sum);
            return result;
        }
        protected override string GetBarcodeText()
        {
            string barcodeSymbols = base.GetBarcodeText();
            // Splits the text into groups of 5.3 3.2 1, so the 14 characters 12345678901234 become
            // 12345.678 901.23 4. With fewer than 14 characters, Substring throws
            // ArgumentOutOfRangeException.
            barcodeSymbols = barcodeSymbols.Substring(0, 5) + '.' + barcodeSymbols.Substring(5, 3) + ' ' + barcodeSymbols.Substring(8, 3) + '.' + barcodeSymbols.Substring(11, 2) + ' ' + barcodeSymbols.Substring(13, 1);
            return barcodeSymbols;
        }
    }
}
