/*
 * Holds a CMYK fill color for the PDF k operator, and each setter keeps its component within 0 to
 * 1. The four-argument constructor goes through the setters, so constructor values are clamped
 * too. FindAction passes the components to StreamSite.BatchBuildConnection and then calls the base
 * class.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCmykFillOperator : PdfContentStreamOperator
    {
        private double cyan;
        private double magenta;
        private double yellow;
        private double black;

        public PdfSetCmykFillOperator()
            : base(PdfContentStreamOperatorType.SetCmykFill)
        {
        }

        public PdfSetCmykFillOperator(double c, double m, double y, double k)
            : base(PdfContentStreamOperatorType.SetCmykFill)
        {
            C = c;
            M = m;
            Y = y;
            K = k;
        }

        public double C
        {
            get
            {
                return cyan;
            }
            set
            {
                // Clamps into [0, 1], so 1.5 becomes 1.0 and -0.2 becomes 0.0. NaN is kept,
                // because Math.Min and Math.Max return NaN when either argument is NaN.
                cyan = Math.Max(0.0, Math.Min(1.0, value));
            }
        }

        public double M
        {
            get
            {
                return magenta;
            }
            set
            {
                magenta = Math.Max(0.0, Math.Min(1.0, value));
            }
        }

        public double Y
        {
            get
            {
                return yellow;
            }
            set
            {
                yellow = Math.Max(0.0, Math.Min(1.0, value));
            }
        }

        public double K
        {
            get
            {
                return black;
            }
            set
            {
                black = Math.Max(0.0, Math.Min(1.0, value));
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // The order C, M, Y, K is the operand order of k.
            StreamSite.BatchBuildConnection(stream, new double[4]
            {
                cyan,
                magenta,
                yellow,
                black
            });
            base.FindAction(stream);
        }
    }
}
