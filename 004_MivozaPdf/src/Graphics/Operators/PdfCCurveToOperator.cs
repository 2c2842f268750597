/*
 * Stores the six coordinates of a cubic Bézier segment for the PDF c operator: two control points
 * and the end point, while the start point is the path's current point. FindAction passes them as
 * one array to StreamSite.BatchBuildConnection, then lets the base class add the operator code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfCCurveToOperator : PdfContentStreamOperator
    {
        private double x1;
        private double y1;
        private double x2;
        private double y2;
        private double x3;
        private double y3;

        /// <summary>
        /// The parameterless constructor leaves every coordinate at 0.0.
        /// </summary>
        public PdfCCurveToOperator()
            : base(PdfContentStreamOperatorType.CCurveTo)
        {
        }

        public PdfCCurveToOperator(double x1, double y1, double x2, double y2, double x3, double y3)
            : base(PdfContentStreamOperatorType.CCurveTo)
        {
            // Values are stored as given, and no coordinate is checked or clamped.
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.x3 = x3;
            this.y3 = y3;
        }

        public double X1
        {
            get
            {
                return x1;
            }
            set
            {
                x1 = value;
            }
        }

        public double Y1
        {
            get
            {
                return y1;
            }
            set
            {
                y1 = value;
            }
        }

        public double X2
        {
            get
            {
                return x2;
            }
            set
            {
                x2 = value;
            }
        }

        public double Y2
        {
            get
            {
                return y2;
            }
            set
            {
                y2 = value;
            }
        }

        public double X3
        {
            get
            {
                return x3;
            }
            set
            {
                x3 = value;
            }
        }

        public double Y3
        {
            get
            {
                return y3;
            }
            set
            {
                y3 = value;
            }
        }


        internal override void FindAction(System.IO.Stream stream)
        {
            // The array order x1, y1, x2, y2, x3, y3 is the operand order of c. For example, a
            // segment to (100, 0) with controls (30, 50) and (70, 50) gives 30 50 70 50 100 0.
            StreamSite.BatchBuildConnection(stream, new double[6]
            {
                x1,
                y1,
                x2,
                y2,
                x3,
                y3
            });
            base.FindAction(stream);
        }
    }
}
