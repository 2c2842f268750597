// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "'" operator, which moves to the next line and shows a text string.
    /// </summary>
    public class PdfShowText3Operator : PdfContentStreamOperator
    {
        private PdfCosString text;

        public PdfShowText3Operator()
            : base(PdfContentStreamOperatorType.ShowText3)
        {
        }

        public PdfShowText3Operator(PdfCosString text)
            : base(PdfContentStreamOperatorType.ShowText3)
        {
            this.text = text;
        }

        public PdfCosString Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            if (text != null)
            {
                // The operand is written through the COS save path, in PDF syntax.
                MenuContext writeContext = new MenuContext(0, stream, new BookmarkScope(), false);
                text.Save(writeContext, 0L);
                stream.WriteByte(32);
            }
            base.FindAction(stream);
        }
    }
}
