// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "d0" operator, the width of a Type 3 glyph that sets its own colour.
    /// </summary>
    public class PdfSetType3GlyphWidthOperator : PdfContentStreamOperator
    {
        private double wx;
        private double wy;

        public PdfSetType3GlyphWidthOperator()
            : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
        }

        public PdfSetType3GlyphWidthOperator(double wx, double wy)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
            this.wx = wx;
            this.wy = wy;
        }

        public double Wx
        {
            get
            {
                return wx;
            }
            set
            {
                wx = value;
            }
        }

        public double Wy
        {
            get
            {
                return wy;
            }
            set
            {
                wy = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                wx, wy
            });
            base.FindAction(stream);
        }
    }
}
