/*
 * Holds the tag for the PDF BMC operator, which opens a marked-content sequence. FindAction passes
 * the tag's Value to StreamSite.CheckActivator and writes a space byte, then the base class hands
 * over the operator code, so the calls run tag first and code last.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfBeginMarkedContentOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;

        public PdfBeginMarkedContentOperator()
            : base(PdfContentStreamOperatorType.BeginMarkedContent)
        {
        }

        public PdfBeginMarkedContentOperator(PdfCosName tag)
            : base(PdfContentStreamOperatorType.BeginMarkedContent)
        {
            // The constructor stores tag directly, so unlike the Tag setter it accepts null.
            this.tag = tag;
        }

        public PdfCosName Tag
        {
            get
            {
                return tag;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Tag");
                }
                tag = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // A null tag, as the parameterless constructor leaves it, skips both the operand and
            // the space, and only the base call runs.
            if (tag != null)
            {
                StreamSite.CheckActivator(stream, tag.Value);
                stream.WriteByte(32);
            }
            base.FindAction(stream);
        }
    }
}
