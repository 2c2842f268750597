/*
 * A descriptor whose width is 2*bars.Length - 1, whatever values are stored or ratio is passed.
 * Five entries give 9, and null bars give 0.
 */
namespace Mivoza.Pdf.NetStandard
{
    class UnitBarSymbolDescriptor : BarcodeSymbolDescriptor
    {
        internal UnitBarSymbolDescriptor()
        {
        }

        internal UnitBarSymbolDescriptor(char symbol, int checkValue, byte[] bars) : base(symbol, checkValue, bars)
        {

        }

        internal override double GetWidth(double wideBarRatio)
        {
            double width = 0.0;
            if (bars != null)
            {
                width = 2 * bars.Length - 1;
            }
            return width;
        }
    }
}
