// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "TJ" operator, which shows strings with position adjustments between them.
    /// </summary>
    public class PdfShowText2Operator : PdfContentStreamOperator
    {
        private PdfCosArray textArray;

        public PdfShowText2Operator()
            : base(PdfContentStreamOperatorType.ShowText2)
        {
        }

        public PdfShowText2Operator(PdfCosArray textArray)
            : base(PdfContentStreamOperatorType.ShowText2)
        {
            this.textArray = textArray;
        }

        public PdfCosArray TextArray
        {
            get
            {
                return textArray;
            }
            set
            {
                textArray = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            if (textArray != null)
            {
                // The operand is written through the COS save path, in PDF syntax.
                MenuContext writeContext = new MenuContext(0, stream, new BookmarkScope(), false);
                textArray.Save(writeContext, 0L);
                stream.WriteByte(32);
            }
            base.FindAction(stream);
        }
    }
}
