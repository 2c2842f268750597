/*
 * Draws a bar-only code for a whole number from 3 to 131070. ValidateData enforces the range.
 * GetDataToEncode rewrites the number as a string of '0' and '1' symbols, and ExtractXmlFile then
 * draws one bar per symbol: a wide bar for '0' and a narrow bar for '1'. There are no start or
 * stop characters. The wide ratio and the gap between bars can be changed through properties.
 */
using Mivoza.Pdf.NetStandard;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPharmacodeBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Multiplier on the narrow width for bars whose descriptor width is above 1. Initialize
        /// sets it to 3.
        /// </summary>
        protected double wideToNarrowRatio;
        public PdfPharmacodeBarcode()
        {
        }
        public PdfPharmacodeBarcode(string data) : base(data)
        {
        }
        public double WideToNarrowRatio
        {
            get
            {
                return this.wideToNarrowRatio;
            }
            set
            {
                this.wideToNarrowRatio = value;
            }
        }
        /// <summary>
        /// Exposes the inherited intercharacterGapSize under this name. Initialize gives it a
        /// default of 2.8.
        /// </summary>
        public double IntercharacterSpaceSize
        {
            get
            {
                return this.intercharacterGapSize;
            }
            set
            {
                this.intercharacterGapSize = value;
            }
        }
        protected override void Initialize()
        {
            this.startSymbol = this.stopSymbol = '\0';
            this.xDimension = 1.44f;
            this.wideToNarrowRatio = 3;
            this.intercharacterGapSize = 2.8f;
            this.allowedSymbols = "0123456789";
            this.symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 3 });
            this.symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 1 });
        }
        /// <summary>
        /// Draws a single bar at left + x and returns only its advance, not the new position. With
        /// shift as the narrow width and ratio 3, a '0' advances 3*shift and a '1' advances shift.
        /// </summary>
        internal override double ExtractXmlFile(char symbol, double x, double y, double height, double shift)
        {
            BarcodeSymbolDescriptor table = this.symbolDescriptors[symbol];
            double result = x;
            x = left + x;
            // '0' has descriptor width 3 and '1' has width 1, so this test alone picks wide or
            // narrow.
            if (table.Bars[0] > 1)
            {
                // Splits barWidthReduction evenly: the bar starts half of it to the right and is
                // narrower by the full amount, which keeps it centred in its slot.
                this.previousWrapper.BatchBuildConnection(x + this.barWidthReduction / 2d, y, this.wideToNarrowRatio * shift - this.barWidthReduction, height, this.barColor);
                x += this.wideToNarrowRatio * shift;
            }
            else
            {
                this.previousWrapper.BatchBuildConnection(x + this.barWidthReduction / 2d, y, shift - this.barWidthReduction, height, this.barColor);
                x += shift;
            }
            return x - left - result;
        }
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder encodedData = new StringBuilder();
            int number = int.Parse(originalData);
            // Peels off the lowest position on each pass: an even value gives '0' and continues
            // with (n-2)/2, an odd value gives '1' and continues with (n-1)/2. Each new symbol is
            // prepended. For example, 3 gives '1' and then 1 gives '1', producing "11", while
            // 131070 produces sixteen '0' symbols.
            while (number != 0)
            {
                if ((number % 2) == 0)
                {
                    encodedData.Insert(0, '0');
                    number = (number - 2) / 2;
                }
                else
                {
                    encodedData.Insert(0, '1');
                    number = (number - 1) / 2;
                }
            }
            return encodedData.ToString();
        }
        internal protected override bool ValidateData(string rawData)
        {
            // Base validation runs first, so int.Parse sees only data the base accepted.
            bool result = base.ValidateData(rawData);
            if (result)
            {
                int checkData = int.Parse(rawData);
                // At these bounds, 3 encodes as two narrow bars and 131070 as sixteen wide bars.
                result = checkData >= 3 && checkData <= 131070;
            }
            return result;
        }
    }
}
