/*
 * Holds one barcode symbol: its character, the check value that checksum code sums, and its bar
 * and space widths in modules. Bars sit at even indexes, which is how the drawing code reads them.
 * GetWidth turns those widths into a symbol width.
 */
namespace Mivoza.Pdf.NetStandard
{
    class BarcodeSymbolDescriptor
    {
        protected char symbol;
        protected int checkValue;
        protected byte[] bars;

        internal BarcodeSymbolDescriptor()
        {
        }

        internal BarcodeSymbolDescriptor(char symbol, int checkValue, byte[] bars)
        {
            this.symbol = symbol;
            this.checkValue = checkValue;
            this.bars = bars;
        }

        internal char Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
            }
        }

        internal int CheckValue
        {
            get
            {
                return checkValue;
            }
            set
            {
                checkValue = value;
            }
        }

        internal byte[] Bars
        {
            get
            {
                return bars;
            }
            set
            {
                bars = value;
            }
        }

        /// <summary>
        /// With ratio 1 the widths are summed as given. Otherwise each element of 1 counts one unit
        /// and any wider element counts wideBarRatio units. For {1,1,2,2,1}, ratio 1 gives 7 and
        /// ratio 3 gives 1+1+3+3+1 = 9.
        /// </summary>
        internal virtual double GetWidth(double wideBarRatio)
        {
            double width = 0.0;
            double unit = 1;
            // Null bars give a width of 0.
            if (bars != null)
            {
                if (wideBarRatio == 1)
                {
                    for (int i = 0; i < bars.Length; i++)
                    {
                        width += bars[i];
                    }
                }
                else
                {
                    for (int i = 0; i < bars.Length; i++)
                    {
                        if (bars[i] > 1)
                        {
                            width += wideBarRatio * unit;
                        }
                        else
                        {
                            width += unit;
                        }
                    }
                }
            }
            return width;
        }
    }
}
