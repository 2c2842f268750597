/*
 * Integer and floating-point helpers: a rounded product on the 0..255 scale, and linear mapping
 * from one range to another.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class PathConverter
    {
        public PathConverter()
        {
        }

        /// <summary>
        /// Approximates first*second/255 with rounding; 255*255 gives 255 and 128*255 gives 128.
        /// </summary>
        internal static int SaveReference(int first, int second)
        {
            int product = first*second + 128;
            return (product + (product >> 8)) >> 8;
        }

        internal static double LoadAction(double value, double fromStart, double fromEnd, double toStart, double toEnd)
        {
            if (fromStart == fromEnd)
                return toStart;
            if (toStart == toEnd)
                return toStart;
            // For example, 5 mapped from 0..10 to 100..200 gives 150.
            return toStart + (value - fromStart) * (toEnd - toStart) / (fromEnd - fromStart);
        }
    }
}
