/*
 * Holds one gray level for a calibrated gray color space, and the Gray setter keeps it between 0
 * and 1. Equals needs the same color space and the exact same value. Copy builds a new color on
 * the same space object, and DetachDockingPane writes the level into a shared component array.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCalGrayColor : PdfColor
    {
        private double gray = 0;

        public PdfCalGrayColor(PdfCalGrayColorSpace colorSpace) : base(colorSpace) { }

        public double Gray
        {
            get
            {
                return gray;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Gray", "Gray cannot be less than 0 or greater than 1");
                }
                gray = value;
            }
        }
        public override bool Equals(object obj)
        {
            PdfCalGrayColor cagr = obj as PdfCalGrayColor;

            if (cagr == null)
            {
                return false;
            }

            if (!ColorSpace.Equals(cagr.ColorSpace))
            {
                return false;
            }

            return cagr.Gray == Gray;
        }
        public override int GetHashCode()
        {
            return gray.GetHashCode();
        }
        public override PdfColor Copy()
        {
            PdfCalGrayColorSpace space = ColorSpace as PdfCalGrayColorSpace;

            return new PdfCalGrayColor(space) { Gray = Gray };
        }
        /// <summary>
        /// Writes the single component at offset and returns 1, the number of array slots used, so
        /// a caller filling several colors can advance its offset by the result.
        /// </summary>
        internal override int DetachDockingPane(double[] values, int offset)
        {
            values[offset] = this.gray;

            return 1;
        }
    }
}
