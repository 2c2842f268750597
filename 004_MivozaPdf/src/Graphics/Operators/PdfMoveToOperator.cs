/*
 * Holds the start point of a new subpath for the PDF m operator. FindAction passes x and y as one
 * array to StreamSite.BatchBuildConnection and then calls the base class for the code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveToOperator : PdfContentStreamOperator
    {
        private double x;
        private double y;

        public PdfMoveToOperator()
            : base(PdfContentStreamOperatorType.MoveTo)
        {
        }

        public PdfMoveToOperator(double x, double y)
            : base(PdfContentStreamOperatorType.MoveTo)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // x before y matches the operand order of m, and with the parameterless constructor
            // the subpath starts at (0, 0).
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                x,
                y
            });
            base.FindAction(stream);
        }
    }
}
