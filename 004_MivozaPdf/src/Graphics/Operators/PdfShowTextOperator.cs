// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the "Tj" operator, which shows a text string.
    /// </summary>
    public class PdfShowTextOperator : PdfContentStreamOperator
    {
        private PdfCosString text;

        public PdfShowTextOperator()
            : base(PdfContentStreamOperatorType.ShowText)
        {
        }

        public PdfShowTextOperator(PdfCosString text)
            : base(PdfContentStreamOperatorType.ShowText)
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
