/*
 * Holds the offset for the PDF TD operator, which moves like Td and also sets the text leading to
 * -ty. The operands are handled exactly as in PdfMoveTextPositionOperator, and only the operator
 * type differs.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveTextPositionSetLeadingOperator : PdfContentStreamOperator
    {
        private double tx;
        private double ty;

        public PdfMoveTextPositionSetLeadingOperator()
            : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
        {
        }

        public PdfMoveTextPositionSetLeadingOperator(double tx, double ty)
            : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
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
            // With ty -14 the line moves down 14 units and the leading becomes 14, so later T*
            // lines step the same distance.
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                tx,
                ty
            });
            base.FindAction(stream);
        }
    }
}
