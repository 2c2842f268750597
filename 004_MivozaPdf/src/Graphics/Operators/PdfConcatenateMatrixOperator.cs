/*
 * Holds the six numbers of a transformation matrix for the PDF cm operator, which multiplies it
 * into the current transformation matrix. FindAction passes them in one array to
 * StreamSite.BatchBuildConnection, then the base class adds the operator code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfConcatenateMatrixOperator : PdfContentStreamOperator
    {
        /// <summary>
        /// m11, m12, m21 and m22 are the a, b, c and d entries of the PDF matrix [a b c d e f], and
        /// dx and dy are e and f, the translation.
        /// </summary>
        private double m11;
        private double m12;
        private double m21;
        private double m22;
        private double dx;
        private double dy;

        /// <summary>
        /// With no arguments all six fields are 0.0, which is a degenerate matrix and not the
        /// identity. Set M11 and M22 to 1 for a transform that changes nothing.
        /// </summary>
        public PdfConcatenateMatrixOperator()
            : base(PdfContentStreamOperatorType.ConcatenateMatrix)
        {
        }

        public PdfConcatenateMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy)
            : base(PdfContentStreamOperatorType.ConcatenateMatrix)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.dx = dx;
            this.dy = dy;
        }

        public double M11
        {
            get
            {
                return m11;
            }
            set
            {
                m11 = value;
            }
        }

        public double M12
        {
            get
            {
                return m12;
            }
            set
            {
                m12 = value;
            }
        }

        public double M21
        {
            get
            {
                return m21;
            }
            set
            {
                m21 = value;
            }
        }

        public double M22
        {
            get
            {
                return m22;
            }
            set
            {
                m22 = value;
            }
        }

        public double DX
        {
            get
            {
                return dx;
            }
            set
            {
                dx = value;
            }
        }

        public double DY
        {
            get
            {
                return dy;
            }
            set
            {
                dy = value;
            }
        }


        internal override void FindAction(System.IO.Stream stream)
        {
            // The order must stay a, b, c, d, e, f. A translation by (100, 50) is 1 0 0 1 100 50,
            // and a uniform scaling by 2 is 2 0 0 2 0 0.
            StreamSite.BatchBuildConnection(stream, new double[6]
            {
                m11,
                m12,
                m21,
                m22,
                dx,
                dy
            });
            base.FindAction(stream);
        }
    }
}
