/*
 * Configures a postal bar code for 5-, 9- or 11-digit data. After the base setup it installs '*'
 * as both the start and stop symbol and one unit-bar descriptor per digit. GetCheckSumSymbols
 * returns one digit that makes the sum of all digits a multiple of ten. Apart from the accepted
 * lengths, its code matches PdfPlanetBarcode.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPostNetBarcode : PdfPostalBarcode
    {
        public PdfPostNetBarcode()
        {
        }
        public PdfPostNetBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.startSymbol = this.stopSymbol = '*';
            this.enableCheckSum = true;
            this.allowedSymbols = "0123456789";
            // Data must be exactly 5, 9 or 11 digits long.
            this.requiredLength = new int[] { 5, 9, 11 };
            this.symbolDescriptors['0'] = new UnitBarSymbolDescriptor('0', 0, new byte[] { 2, 2, 1, 1, 1 });
            this.symbolDescriptors['1'] = new UnitBarSymbolDescriptor('1', 1, new byte[] { 1, 1, 1, 2, 2 });
            this.symbolDescriptors['2'] = new UnitBarSymbolDescriptor('2', 2, new byte[] { 1, 1, 2, 1, 2 });
            this.symbolDescriptors['3'] = new UnitBarSymbolDescriptor('3', 3, new byte[] { 1, 1, 2, 2, 1 });
            this.symbolDescriptors['4'] = new UnitBarSymbolDescriptor('4', 4, new byte[] { 1, 2, 1, 1, 2 });
            this.symbolDescriptors['5'] = new UnitBarSymbolDescriptor('5', 5, new byte[] { 1, 2, 1, 2, 1 });
            this.symbolDescriptors['6'] = new UnitBarSymbolDescriptor('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            this.symbolDescriptors['7'] = new UnitBarSymbolDescriptor('7', 7, new byte[] { 2, 1, 1, 1, 2 });
            this.symbolDescriptors['8'] = new UnitBarSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            this.symbolDescriptors['9'] = new UnitBarSymbolDescriptor('9', 9, new byte[] { 2, 1, 2, 1, 1 });
            // A single entry covers both ends, since startSymbol and stopSymbol are both '*'.
            this.symbolDescriptors['*'] = new UnitBarSymbolDescriptor('*', 0, new byte[] { 2 });
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] result = new char[1];
                int sum = 0;
                int i;
                // Adds the digits unweighted, so the right-to-left loop order does not change the
                // result.
                for (i = data.Length - 1; i >= 0; i--)
                {
                    int digit = data[i] - '0';
                    sum += digit;
                }
                // Complements the sum to the next multiple of ten. For example, 9+8 = 17 gives
                // '3', and a sum of 20 gives '0'.
                if (sum % 10 == 0)
                    result[0] = '0';
                else
                    result[0] = (char)('0' + (10 - sum % 10));
                return result;
            }
            // With the check sum disabled, null is returned and no check digit is encoded.
            return null;
        }
    }
}
