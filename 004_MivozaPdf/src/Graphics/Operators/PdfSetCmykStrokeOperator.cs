/*
 * Holds a CMYK stroke color for the PDF K operator, the stroking counterpart of k, handled the
 * same way as PdfSetCmykFillOperator. Each setter keeps its component within 0 to 1, and the
 * four-argument constructor uses those setters, so constructor values are clamped as well.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCmykStrokeOperator : PdfContentStreamOperator
    {
        private double cyan;
        private double magenta;
        private double yellow;
        private double black;

        /// <summary>
        /// The parameterless constructor leaves all components at 0.0, which means no ink on any
        /// channel, that is, white.
        /// </summary>
        public PdfSetCmykStrokeOperator()
            : base(PdfContentStreamOperatorType.SetCmykStroke)
        {
        }

        public PdfSetCmykStrokeOperator(double c, double m, double y, double k)
            : base(PdfContentStreamOperatorType.SetCmykStroke)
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
                // For example, clamping turns 1.2 into 1.0 and -0.5 into 0.0, while NaN stays NaN.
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
            // The components go out in C, M, Y, K order, as K expects.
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
