// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "Tw" operator, which sets the extra space added to each single-byte space character.
    /// </summary>
    public class PdfSetWordSpacingOperator : PdfContentStreamOperator
    {
        private double wordSpacing;

        public PdfSetWordSpacingOperator()
            : base(PdfContentStreamOperatorType.SetWordSpacing)
        {
        }

        public PdfSetWordSpacingOperator(double wordSpacing)
            : base(PdfContentStreamOperatorType.SetWordSpacing)
        {
            this.wordSpacing = wordSpacing;
        }

        public double WordSpacing
        {
            get
            {
                return wordSpacing;
            }
            set
            {
                wordSpacing = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            StreamSite.BatchBuildConnection(stream, new double[1]
            {
                wordSpacing
            });
            base.FindAction(stream);
        }
    }
}
