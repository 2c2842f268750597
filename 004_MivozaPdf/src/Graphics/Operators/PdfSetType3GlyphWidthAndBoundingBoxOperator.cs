// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "d1" operator, the width and bounding box of a Type 3 glyph that takes its colour from the state.
    /// </summary>
    public class PdfSetType3GlyphWidthAndBoundingBoxOperator : PdfContentStreamOperator
    {
        private double wx;
        private double wy;
        private double llx;
        private double lly;
        private double urx;
        private double ury;

        public PdfSetType3GlyphWidthAndBoundingBoxOperator()
            : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
        }

        public PdfSetType3GlyphWidthAndBoundingBoxOperator(double wx, double wy, double llx, double lly, double urx, double ury)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
            this.wx = wx;
            this.wy = wy;
            this.llx = llx;
            this.lly = lly;
            this.urx = urx;
            this.ury = ury;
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

        public double Llx
        {
            get
            {
                return llx;
            }
            set
            {
                llx = value;
            }
        }

        public double Lly
        {
            get
            {
                return lly;
            }
            set
            {
                lly = value;
            }
        }

        public double Urx
        {
            get
            {
                return urx;
            }
            set
            {
                urx = value;
            }
        }

        public double Ury
        {
            get
            {
                return ury;
            }
            set
            {
                ury = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            StreamSite.BatchBuildConnection(stream, new double[6]
            {
                wx, wy, llx, lly, urx, ury
            });
            base.FindAction(stream);
        }
    }
}
