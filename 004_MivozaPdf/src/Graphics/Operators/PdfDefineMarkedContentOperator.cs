/*
 * Holds the tag for the PDF MP operator, a marked-content point without a property list.
 * FindAction passes the tag's Value to StreamSite.CheckActivator and writes a space byte before
 * the base call adds the code.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDefineMarkedContentOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;

        public PdfDefineMarkedContentOperator()
            : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
        }

        public PdfDefineMarkedContentOperator(PdfCosName tag)
            : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
            // Stored directly, so null is possible here even though the Tag setter rejects it.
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
            // With no tag, only the operator code goes out.
            if (tag != null)
            {
                StreamSite.CheckActivator(stream, tag.Value);
                stream.WriteByte(32);
            }
            base.FindAction(stream);
        }
    }
}
