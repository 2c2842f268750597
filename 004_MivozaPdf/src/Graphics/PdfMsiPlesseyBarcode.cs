/*
 * Defines MSI Plessey for digit-only data. Initialize fills the descriptor table: the digits get
 * eight-element patterns, and separate start and stop characters get shorter ones.
 * GetCheckSumSymbols derives one modulo-11 check digit from the data while enableCheckSum is true.
 * Initialize does not call base.Initialize, so this setup stands on its own.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfMsiPlesseyBarcode : Pdf1DBarcode
    {
        public PdfMsiPlesseyBarcode()
        {
        }
        public PdfMsiPlesseyBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            this.startSymbol = 'þ';
            this.stopSymbol = 'ÿ';
            this.enableCheckSum = true;
            this.allowedSymbols = "0123456789";
            // With a zero gap, consecutive symbols are placed directly against each other.
            this.intercharacterGapSize = 0;
            this.symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
            this.symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
            this.symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
            this.symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
            this.symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
            this.symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
            this.symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
            this.symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
            this.symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
            this.symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });
            this.symbolDescriptors['þ'] = new BarcodeSymbolDescriptor('þ', 0, new byte[] { 2, 1 });
            this.symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', 0, new byte[] { 1, 2, 1 });
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] result = new char[1];
                int sum = 0;
                // Weights cycle 2,3,4,5,6,7, starting from the rightmost digit, and wrap back to 2
                // after 7. For example, 1234 gives 4*2 + 3*3 + 2*4 + 1*5 = 30.
                int weight = 2;
                int i;
                for (i = data.Length - 1; i >= 0; i--)
                {
                    int digit = data[i] - '0';
                    sum += digit * weight;
                    weight++;
                    if (weight > 7)
                        weight = 2;
                }
                // A remainder of 0 yields '0'. Otherwise the digit is 11 minus the remainder, so
                // 30 % 11 = 8 gives '3'.
                if (sum % 11 == 0)
                    result[0] = '0';
                else
                    result[0] = (char)('0' + (11 - sum % 11));
                return result;
            }
            // Returns null when the check sum is disabled, so no check symbol is added.
            return null;
        }
    }
}
