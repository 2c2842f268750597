/*
 * Holds the offset for the PDF Td operator, which starts a new text line moved by (tx, ty) from
 * the start of the current line. FindAction passes both values in one array to
 * StreamSite.BatchBuildConnection before the base class adds the code.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveTextPositionOperator : PdfContentStreamOperator
    {
        private double tx;
        private double ty;

        public PdfMoveTextPositionOperator()
            : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
        }

        public PdfMoveTextPositionOperator(double tx, double ty)
            : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
            this.tx = tx;
            this.ty = ty;
        }


        public double TX
        {
            get
            {
                return tx;
            }
            set
            {
                tx = value;
            }
        }


        public double TY
        {
            get
            {
                return ty;
            }
            set
            {
                ty = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // For example, tx 0 and ty -14 move down 14 units, with the values given in unscaled
            // text space.
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                tx,
                ty
            });
            base.FindAction(stream);
        }
    }
}
