/*
 * Holds the end point of a straight path segment for the PDF l operator, drawn from the current
 * point. FindAction passes x and y as one array to StreamSite.BatchBuildConnection and then lets
 * the base class add the code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfLineToOperator : PdfContentStreamOperator
    {
        private double x;
        private double y;

        public PdfLineToOperator()
            : base(PdfContentStreamOperatorType.LineTo)
        {
        }

        public PdfLineToOperator(double x, double y)
            : base(PdfContentStreamOperatorType.LineTo)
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
            // The operand order is x then y, as l expects, and the parameterless constructor
            // yields a line to (0, 0).
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                x,
                y
            });
            base.FindAction(stream);
        }
    }
}
