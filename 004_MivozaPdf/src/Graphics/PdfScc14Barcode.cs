/*
 * Builds a 14-digit Code 128C code from 13 data digits plus a modulo-10 check digit weighted 3,1.
 * The readable text puts "(01)" before the data. The encoded symbol string puts the 'ð' character
 * and "01" before the data and check digit.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfScc14Barcode : PdfCode128CBarcode
    {
        public PdfScc14Barcode()
        {
        }
        public PdfScc14Barcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.allowedSymbols = "0123456789";
            this.requiredLength = new int[] { 13 };
            this.showCheckSum = true;
            this.enableCheckSum = true;
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] result = new char[1];
                int sum = 0;
                bool ch = true;
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    // Weights alternate 3 and 1, starting with 3 on the rightmost digit. For
                    // example, 123 gives 3*3 + 2*1 + 1*3 = 14.
                    int check = ch ? 3 : 1;
                    int digit = data[i] - '0';
                    sum += digit * check;
                    ch = !ch;
                }
                // Complements the sum to the next multiple of ten: 14 gives '6', and a sum ending
                // in 0 gives '0'.
                if (sum % 10 == 0)
                    result[0] = '0';
                else
                    result[0] = (char)('0' + (10 - sum % 10));
                return result;
            }
            return null;
        }
        protected override string GetBarcodeText()
        {
            string checkSum = "";
            if (this.showCheckSum)
            {
                char[] checkSymbols = GetCheckSumSymbols();
                if (checkSymbols != null)
                    checkSum = new string(checkSymbols[0], 1);
            }
            // The text shows 01 inside parentheses, while the symbol string below carries plain
            // "01".
            return "(01)" + data + checkSum;
        }
        protected override string GetBarcodeSymbols()
        {
            // A start or stop symbol is included only when it is not '\0' and
            // showStartStopCharacters is true.
            string barcodeStart = this.startSymbol != '\0' && this.showStartStopCharacters ? new string(this.startSymbol, 1) : "";
            string barcodeEnd = this.stopSymbol != '\0' && this.showStartStopCharacters ? new string(this.stopSymbol, 1) : "";
            string fnc1 = new string('ð', 1);
            // The check digit is appended regardless of showCheckSum, which affects only the text.
            string checkSum = new string(GetCheckSumSymbols()[0], 1);
            return barcodeStart + fnc1 + "01" + data + checkSum + barcodeEnd;
        }
    }
}
