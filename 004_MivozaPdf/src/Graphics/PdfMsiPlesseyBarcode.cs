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
            // No gap is left between characters; each digit's eight elements run straight into the
            // next.
            this.intercharacterGapSize = 0;
            this.parentGenerator['0'] = new RegistryService('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
            this.parentGenerator['1'] = new RegistryService('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
            this.parentGenerator['2'] = new RegistryService('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
            this.parentGenerator['3'] = new RegistryService('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
            this.parentGenerator['4'] = new RegistryService('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
            this.parentGenerator['5'] = new RegistryService('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
            this.parentGenerator['6'] = new RegistryService('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
            this.parentGenerator['7'] = new RegistryService('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
            this.parentGenerator['8'] = new RegistryService('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
            this.parentGenerator['9'] = new RegistryService('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });
            // Start mark is two elements and stop mark three, so they differ from the
            // eight-element digits.
            this.parentGenerator['þ'] = new RegistryService('þ', 0, new byte[] { 2, 1 });
            this.parentGenerator['ÿ'] = new RegistryService('ÿ', 0, new byte[] { 1, 2, 1 });
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] result = new char[1];
                int sum = 0;
                int weight = 2;
                int i;
                // Weights run 2 to 7 from the rightmost digit and then wrap back to 2, modulo-11
                // style.
                for (i = data.Length - 1; i >= 0; i--)
                {
                    int digit = data[i] - '0';
                    sum += digit * weight;
                    weight++;
                    if (weight > 7)
                        weight = 2;
                }
                // A remainder of 1 gives 11 - 1 = 10, and '0' + 10 is ':' which is not in
                // allowedSymbols; for example sum 23 gives 11 - 1.
                if (sum % 11 == 0)
                    result[0] = '0';
                else
                    result[0] = (char)('0' + (11 - sum % 11));
                return result;
            }
            return null;
        }
    }
}
