/*
 * Holds a rectangle for the PDF re operator, which adds a closed rectangular subpath to the
 * current path. FindAction passes x, y, width and height as one array to
 * StreamSite.BatchBuildConnection before the base class adds the code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfRectangleOperator : PdfContentStreamOperator
    {
        /// <summary>
        /// x and y give the corner the rectangle is measured from. width and height may be
        /// negative, since nothing here checks their sign.
        /// </summary>
        private double x;
        private double y;
        private double width;
        private double height;

        public PdfRectangleOperator()
            : base(PdfContentStreamOperatorType.Rectangle)
        {
        }

        public PdfRectangleOperator(double x, double y, double width, double height)
            : base(PdfContentStreamOperatorType.Rectangle)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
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

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }


        internal override void FindAction(System.IO.Stream stream)
        {
            // The order must stay x, y, width, height. For example, 10 20 100 50 covers x from 10
            // to 110 and y from 20 to 70.
            StreamSite.BatchBuildConnection(stream, new double[4]
            {
                x,
                y,
                width,
                height
            });
            base.FindAction(stream);
        }
    }
}
