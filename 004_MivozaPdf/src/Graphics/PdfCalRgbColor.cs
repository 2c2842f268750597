/*
 * Holds a calibrated RGB color as three components bound to a PdfCalRgbColorSpace, and each setter
 * limits its component to 0 through 1. Equals needs the same color space and exactly equal red,
 * green and blue. Copy creates a new color on the same space object, and DetachDockingPane writes
 * the components into a shared array.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCalRgbColor : PdfColor
    {
        private double red = 0;
        private double green = 0;
        private double blue = 0;

        public PdfCalRgbColor(PdfCalRgbColorSpace colorSpace) : base(colorSpace) { }

        public double Red
        {
            get
            {
                return red;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Red", "Red cannot be less than 0 or greater than 1");
                }

                red = value;
            }
        }
        public double Green
        {
            get
            {
                return green;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Green", "Green cannot be less than 0 or greater than 1");
                }

                green = value;
            }
        }
        public double Blue
        {
            get
            {
                return blue;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Blue", "Blue cannot be less than 0 or greater than 1");
                }

                blue = value;
            }
        }
        public override bool Equals(object obj)
        {
            PdfCalRgbColor b = obj as PdfCalRgbColor;
            if (b == null)
            {
                return false;
            }
            if (!ColorSpace.Equals(b.ColorSpace))
            {
                return false;
            }
            if (b.Red == Red)
            {
                if (b.Green == Green)
                {
                    return b.Blue == Blue;
                }
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Folds the components into one number before hashing: red 0.5, green 0.2 and blue 0.1
            // give 50 + 2 + 0.1 = 52.1. Different colors can share a hash, as (0.1, 0, 0) and (0,
            // 1, 0) both give 10.
            return (red * 100.0 + green * 10.0 + blue).GetHashCode();
        }
        public override PdfColor Copy()
        {
            PdfCalRgbColorSpace colorSpace = ColorSpace as PdfCalRgbColorSpace;

            return new PdfCalRgbColor(colorSpace) { Red = Red, Green = Green, Blue = Blue };
        }
        /// <summary>
        /// Writes red, green and blue to offset, offset + 1 and offset + 2 and returns 3, the
        /// number of slots used.
        /// </summary>
        internal override int DetachDockingPane(double[] values, int offset)
        {
            values[offset] = this.red;
            values[offset + 1] = green;
            values[offset + 2] = blue;

            return 3;
        }
    }
}
