// Missing from the tree; written from its caller, the content stream operator parser
// (NetStandard/ControlHelper), in the form of the other operator classes.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Writes the '"' operator, which sets word and character spacing, moves to the next line and shows a text string.
    /// </summary>
    public class PdfShowText4Operator : PdfContentStreamOperator
    {
        private double wordSpacing;
        private double characterSpacing;
        private PdfCosString text;

        public PdfShowText4Operator()
            : base(PdfContentStreamOperatorType.ShowText4)
        {
        }

        public PdfShowText4Operator(PdfCosString text, double wordSpacing, double characterSpacing)
            : base(PdfContentStreamOperatorType.ShowText4)
        {
            this.text = text;
            this.wordSpacing = wordSpacing;
            this.characterSpacing = characterSpacing;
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

        public double CharacterSpacing
        {
            get
            {
                return characterSpacing;
            }
            set
            {
                characterSpacing = value;
            }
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
            StreamSite.BatchBuildConnection(stream, new double[2]
            {
                wordSpacing, characterSpacing
            });
            stream.WriteByte(32);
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
