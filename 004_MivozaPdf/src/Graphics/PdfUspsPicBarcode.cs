/*
 * Builds a digits-only barcode of 21 or 29 characters on top of PdfCode128CBarcode, with its own
 * mod-10 check digit. GetDataForChecksum appends that digit to the data, and GetBarcodeText groups
 * the result for display. GetBarcodeSymbols puts character 240 before the encoded digits and a
 * base-class check-sum symbol after them.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
    public class PdfUspsPicBarcode : PdfCode128CBarcode
    {
        private static char POSTNET_STARTSYMBOL = (char)240;

        public PdfUspsPicBarcode() : base() { }

        public PdfUspsPicBarcode(string data) : base(data) { }

        protected override void Initialize()
        {
            base.Initialize();

            allowedSymbols = "0123456789";

            requiredLength = new int[] { 21, 29 };

            showCheckSum = true;
            enableCheckSum = true;
        }
        protected override string GetBarcodeText()
        {
            string s = GetDataForChecksum();

            // Data starting with 91 is split into groups of four with the rest last. Other data
            // uses groups of 3, 5, then 4s and reads up to index 28, so that layout needs the
            // 29-digit form plus its check digit.
            return (s.StartsWith("91") ?
                s.Substring(0, 4) + " " + s.Substring(4, 4) + " " + s.Substring(8, 4) + " " + s.Substring(12, 4) + " " + s.Substring(16, 4) + " " + s.Substring(20) :
                s.Substring(0, 3) + " " + s.Substring(3, 5) + " " + s.Substring(8, 4) + " " + s.Substring(12, 4) + " " + s.Substring(16, 4) + " " + s.Substring(20, 4) + " " + s.Substring(24, 4) + " " + s.Substring(28)
                );
        }
        protected internal override string GetDataForChecksum()
        {
            string dataHandler = data;

            // For data starting with 420, the first eight characters are left out of the sum but
            // are kept in the returned string.
            if (dataHandler.StartsWith("420"))
            {
                dataHandler = dataHandler.Substring(8);
            }

            int odd = 0, even = 0;

            for (int i = 0; i < dataHandler.Length; i++)
            {
                if (i % 2 == 0)
                {
                    even = even + 3 * (dataHandler[i] - '0');
                }
                else
                {
                    odd = odd + (dataHandler[i] - '0');
                }
            }

            // Characters at even indexes weigh 3 and odd ones 1; the outer % 10 turns a sum
            // divisible by 10 into 0: for 12, 3 * 1 + 2 = 5 gives check digit 5.
            int checkDigit = (odd + even) % 10;

            checkDigit = (10 - checkDigit) % 10;

            return data + ((char)(checkDigit + '0')).ToString();
        }

        protected override string GetBarcodeSymbols()
        {
            string start = (startSymbol == 0 || !showStartStopCharacters ? "" : new string(startSymbol, 1));
            string end = (stopSymbol == 0 || !showStartStopCharacters ? "" : new string(stopSymbol, 1));
            string codePatternPrefix = new string(POSTNET_STARTSYMBOL, 1);
            char[] checkSum = GetCheckSumSymbols();
            string target = GetDataForChecksum();

            target = start + codePatternPrefix + GetDataToEncode(target) + checkSum[0] + end;

            return target;
        }
    }
}
