/*
 * Restricts the Code 39 encoder to six digits and adds a modulo-11 check digit. The encoded
 * symbols get a dash after their first character. The readable text is "PZN-" followed by the data
 * and, when one exists, the check digit.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPznBarcode : PdfCode39Barcode
    {
        public PdfPznBarcode()
        {
        }
        /// <summary>
        /// Assigns the data through the Data property after the parameterless base constructor has
        /// run, instead of passing it to a base constructor.
        /// </summary>
        public PdfPznBarcode(string data)
        {
            Data = data;
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.allowedSymbols = "0123456789";
            this.requiredLength = new int[] { 6 };
            this.showCheckSum = true;
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            int sum = 0;
            int weight = 2;
            // Weights start at 2 and rise by one per processed symbol. Each weight multiplies the
            // check value from that symbol's descriptor.
            string processedData = GetDataToEncode(data);
            for (int i = 0; i < processedData.Length; i++)
            {
                BarcodeSymbolDescriptor barData = this.symbolDescriptors[processedData[i]];
                sum += barData.CheckValue * weight;
                weight++;
            }
            sum %= 11;
            // A remainder of 10 has no single check symbol, so null is returned. For example, a
            // sum of 32 gives 32 % 11 = 10. Null also results when GetSymbolByValue returns '\0'.
            if (sum != 10)
            {
                char symbol = this.GetSymbolByValue(sum);
                if (symbol != '\0')
                    return new char[] { symbol };
            }
            return null;
        }
        protected override string GetBarcodeSymbols()
        {
            // Inserts the dash after the first character of the inherited symbol string.
            return base.GetBarcodeSymbols().Insert(1, "-");
        }
        protected override string GetBarcodeText()
        {
            char checkSum = '\0';
            if (this.showCheckSum)
            {
                char[] checkSymbols = GetCheckSumSymbols();
                if (checkSymbols != null)
                    checkSum = checkSymbols[0];
            }
            // The text is built from data, not from the encoded symbols, so the dash inserted by
            // GetBarcodeSymbols does not appear twice.
            string barcodeText = "PZN-" + data;
            if (checkSum != '\0')
                barcodeText += checkSum;
            return barcodeText;
        }
    }
}
