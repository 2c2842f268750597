/*
 * Encodes seven-digit UPC-E data whose first digit must be 0 or 1. ExpandToUpcA expands the data
 * to the longer UPC-A form, and the check digit is computed on that expanded form. The check digit
 * is appended to the text but is not among the encoded digits. Instead, the check digit and the
 * first digit pick one of twenty parity rows, which GetDataToEncode adds to the six digits after
 * the first.
 */
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfUpceBarcode : PdfEanBarcode
    {
        private byte[][] parityPatterns = null;

        public PdfUpceBarcode() : base() { }

        public PdfUpceBarcode(string data) : base(data) { }

        protected override void Initialize()
        {
            base.Initialize();

            separateCheckDigit = true;
            splitData = false;
            requiredLength = new int[] { 7 };

            // Rows 0 to 9 serve data starting with 0 and rows 10 to 19 data starting with 1, each
            // indexed by the check digit; each row holds six offsets, one per encoded digit, where
            // 16 shifts that digit's character code and 0 leaves it.
            parityPatterns = new byte[20][];
            parityPatterns[0] = new byte[] { 16, 16, 16, 0, 0, 0 };
            parityPatterns[1] = new byte[] { 16, 16, 0, 16, 0, 0 };
            parityPatterns[2] = new byte[] { 16, 16, 0, 0, 16, 0 };
            parityPatterns[3] = new byte[] { 16, 16, 0, 0, 0, 16 };
            parityPatterns[4] = new byte[] { 16, 0, 16, 16, 0, 0 };
            parityPatterns[5] = new byte[] { 16, 0, 0, 16, 16, 0 };
            parityPatterns[6] = new byte[] { 16, 0, 0, 0, 16, 16 };
            parityPatterns[7] = new byte[] { 16, 0, 16, 0, 16, 0 };
            parityPatterns[8] = new byte[] { 16, 0, 16, 0, 0, 16 };
            parityPatterns[9] = new byte[] { 16, 0, 0, 16, 0, 16 };

            parityPatterns[10] = new byte[] { 0, 0, 0, 16, 16, 16 };
            parityPatterns[11] = new byte[] { 0, 0, 16, 0, 16, 16 };
            parityPatterns[12] = new byte[] { 0, 0, 16, 16, 0, 16 };
            parityPatterns[13] = new byte[] { 0, 0, 16, 16, 16, 0 };
            parityPatterns[14] = new byte[] { 0, 16, 0, 0, 16, 16 };
            parityPatterns[15] = new byte[] { 0, 16, 16, 0, 0, 16 };
            parityPatterns[16] = new byte[] { 0, 16, 16, 16, 0, 0 };
            parityPatterns[17] = new byte[] { 0, 16, 0, 16, 0, 16 };
            parityPatterns[18] = new byte[] { 0, 16, 0, 16, 16, 0 };
            parityPatterns[19] = new byte[] { 0, 16, 16, 0, 16, 0 };

            symbolDescriptors[((char)255)] = new BarcodeSymbolDescriptor((char)255, 0, new byte[] { 0, 1, 1, 1, 1, 1, 1 });
        }
        protected override string GetBarcodeText()
        {
            string sCheckDigit = ExpandToUpcA(data);
            string checkDigit = new string(GetCheckSumSymbols(sCheckDigit));
            return data + checkDigit;
        }
        protected override string GetBarcodeSymbols()
        {
            string sStart = (startSymbol == 0 || !showStartStopCharacters ? "" : new string(startSymbol, 1));
            string sStop = (stopSymbol == 0 || !showStartStopCharacters ? "" : new string(stopSymbol, 1));

            // Skips the first digit, whose only role in the bars is choosing the parity row, so
            // six digits are encoded.
            return sStart + GetDataToEncode(data.Substring(1)) + sStop;
        }

        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder builder = new StringBuilder();

            string outlineData = ExpandToUpcA(data);
            // Reads the first check-sum character as a digit, then moves to the second half of the
            // table for data starting with 1. For example, check digit 3 with leading 1 picks row
            // 13, { 0, 0, 16, 16, 16, 0 }, so a 5 in the third position becomes character 21.
            int symbol = GetCheckSumSymbols(outlineData)[0] - (int)'0';

            symbol = (data[0] == '0'? symbol:symbol + 10);

            var activeEntry = parityPatterns[symbol];

            // originalData can have at most six characters, one per entry in the row.
            for (int i = 0; i < originalData.Length; i++)
            {
                int currentSymbol = originalData[i] - (int)'0';
                builder.Append((char)(currentSymbol + activeEntry[i]));
            }

            return builder.ToString();
        }

        private string ExpandToUpcA(string upce)
        {
            string expanded = "";
            // The seventh character decides where the zeros go, and each branch yields ten
            // characters, so with the leading digit the result has eleven: 0123452 becomes 0 + 12
            // + 2 + 0000 + 345 = 01220000345.
            if ((upce[6] == '0') || (upce[6] == '1') || upce[6] == '2')
            {
                expanded = upce.Substring(1, 2) + upce.Substring(6, 1) + "0000" + upce.Substring(3, 3);
            }
            if(upce[6] == '3')
            {
                expanded = upce.Substring(1,3) + "00000" + upce.Substring(4, 2);
            }
            if (upce[6] == '4')
            {
                expanded = upce.Substring(1, 4) + "00000" + upce.Substring(5, 1);
            }
            if ((upce[6] == '5') || (upce[6] == '6') || upce[6] == '7' || (upce[6] == '8') || (upce[6] == '9'))
            {
                expanded = upce.Substring(1, 5) + "0000" + upce.Substring(6, 1);
            }

            return upce.Substring(0, 1) + expanded;
        }

        protected internal override bool ValidateData(string rawData)
        {
            bool isValid = base.ValidateData(rawData);
            if (isValid)
            {
                // 48 and 49 are the character codes of 0 and 1; any other leading character fails
                // even when the base checks pass.
                if (rawData[0] != 48)
                {
                    if (rawData[0] != 49)
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
    }
}
