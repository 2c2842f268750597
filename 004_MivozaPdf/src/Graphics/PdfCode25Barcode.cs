/*
 * Draws a digit-only barcode in which each symbol is a pattern of narrow and wide elements, and
 * computes an optional mod-10 check digit. Initialize fills the inherited symbolDescriptors table
 * with the ten digits plus start and stop descriptors. GetSymbolWidth reports a symbol's width at
 * the current ratio, and ExtractXmlFile draws one symbol's bars through previousWrapper and
 * returns how far it moved. Both read wideToNarrowRatio, so setting WideToNarrowRatio changes
 * measured and drawn widths together.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCode25Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Multiplier applied to the narrow width for any pattern entry above 1; the entry's own
        /// value, 3 in the table, is never used as a width.
        /// </summary>
        protected double wideToNarrowRatio;
        public PdfCode25Barcode() : base()
        {
        }

        public PdfCode25Barcode(string data) : base(data)
        {
        }


        public double WideToNarrowRatio
        {
            get { return wideToNarrowRatio; }
            set { wideToNarrowRatio = value; }
        }

        /// <summary>
        /// Start and stop use keys 0xFE and 0xFF, outside '0'–'9', so they cannot collide with the
        /// only allowed input characters.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = (char)0xFE;
            stopSymbol = (char)0xFF;
            allowedSymbols = "0123456789";
            wideToNarrowRatio = 3;

            symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0,
                new byte[] { 1, 1, 1, 1, 3, 1, 3, 1, 1 });
            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1,
                new byte[] { 3, 1, 1, 1, 1, 1, 1, 1, 3 });
            symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2,
                new byte[] { 1, 1, 3, 1, 1, 1, 1, 1, 3 });
            symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3,
                new byte[] { 3, 1, 3, 1, 1, 1, 1, 1, 1 });
            symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4,
                new byte[] { 1, 1, 1, 1, 3, 1, 1, 1, 3 });
            symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5,
                new byte[] { 3, 1, 1, 1, 3, 1, 1, 1, 1 });
            symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6,
                new byte[] { 1, 1, 3, 1, 3, 1, 1, 1, 1 });
            symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7,
                new byte[] { 1, 1, 1, 1, 1, 1, 3, 1, 3 });
            symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8,
                new byte[] { 3, 1, 1, 1, 1, 1, 3, 1, 1 });
            symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9,
                new byte[] { 1, 1, 3, 1, 1, 1, 3, 1, 1 });
            // Start and stop patterns have five elements against nine for each digit, and both
            // have check value 0.
            symbolDescriptors[(char)0xFE] = new BarcodeSymbolDescriptor((char)0xFE, 0,
                new byte[] { 3, 1, 3, 1, 1 });
            symbolDescriptors[(char)0xFF] = new BarcodeSymbolDescriptor((char)0xFF, 0,
                new byte[] { 3, 1, 1, 1, 3 });
        }

        /// <summary>
        /// Returns null when disabled; otherwise weights the digits 3, 1, 3, … from the rightmost
        /// and returns the digit that brings the sum to a multiple of 10. For "123": 3×3 + 2×1 +
        /// 1×3 = 14, and 10 − 4 = 6 gives '6'.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum == true)
            {
                char[] res = new char[1];
                int sum = 0;
                bool odd = true;
                int b; int value;
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    b = odd ? 3 : 1;
                    // Subtracting 48 maps '0'–'9' to 0–9; any other character gives a value
                    // outside that range, which still goes into the sum.
                    value = data[i] - 48;
                    sum = sum + value * b;
                    odd = !odd;
                }
                // Handled apart so a sum ending in 0, including empty data, yields '0' rather than
                // 10, which would be the char after '9'.
                if (sum % 10 == 0)
                {
                    res[0] = '0';
                }
                else
                {
                    res[0] = (char)(48 + (10 - sum % 10));
                }
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for a char with no descriptor instead of throwing; otherwise the descriptor's
        /// GetWidth at the current ratio.
        /// </summary>
        internal override double GetSymbolWidth(char handler)
        {
            BarcodeSymbolDescriptor item = symbolDescriptors[handler];
            if (item != null)
            {
                return item.GetWidth(wideToNarrowRatio);
            }
            return 0;
        }

        /// <summary>
        /// Draws one symbol starting syncObjectLength past left and returns its total width. Even
        /// indices of Bars are drawn as bars, while odd ones only move the position; an entry above
        /// 1 takes containerAvailable × wideToNarrowRatio, any other just containerAvailable. Each
        /// bar is narrowed by barWidthReduction and shifted by half of it to stay centred. Pattern
        /// 3,1,3,1,1 with containerAvailable 1 and ratio 3 returns 9; a missing descriptor returns
        /// 0.
        /// </summary>
        internal override double ExtractXmlFile(char handler, double syncObjectLength, double firstName, double uriCollection, double containerAvailable)
        {
            BarcodeSymbolDescriptor item = symbolDescriptors[handler];
            // The incoming offset is kept so the return value can subtract both it and left,
            // leaving only this symbol's advance.
            var res = syncObjectLength;
            syncObjectLength = left + syncObjectLength;
            if (item != null)
            {
                for (int i = 0; i < item.Bars.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        if (item.Bars[i] > 1)
                        {
                            previousWrapper.BatchBuildConnection(syncObjectLength + barWidthReduction / 2, firstName, containerAvailable * wideToNarrowRatio - barWidthReduction, uriCollection, barColor);
                            syncObjectLength = syncObjectLength + containerAvailable * wideToNarrowRatio;
                        }
                        else
                        {
                            previousWrapper.BatchBuildConnection(syncObjectLength + barWidthReduction / 2, firstName, containerAvailable - barWidthReduction, uriCollection, barColor);
                            syncObjectLength = syncObjectLength + containerAvailable;
                        }
                    }
                    else
                    {
                        if (item.Bars[i] > 1)
                        {
                            syncObjectLength = syncObjectLength + containerAvailable * wideToNarrowRatio;
                        }
                        else
                        {
                            syncObjectLength = syncObjectLength + containerAvailable;
                        }
                    }
                }
            }
            return syncObjectLength - left - res;
        }
    }
}
