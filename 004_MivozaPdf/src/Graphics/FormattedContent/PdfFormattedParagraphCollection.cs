/*
 * Holds a document's paragraphs in order. Its helper overloads build a PdfFormattedParagraph from
 * a string or from blocks, append it and return it so the caller can go on setting its formatting.
 */
using System;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public class PdfFormattedParagraphCollection : Collection<PdfFormattedParagraph>
    {
        internal PdfFormattedParagraphCollection()
        {
        }

        /// <summary>
        /// A null string throws here rather than being turned into an empty text block.
        /// </summary>
        public PdfFormattedParagraph Add(string content)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            PdfFormattedParagraph paragraph = new PdfFormattedParagraph(content);
            this.Add(paragraph);
            return paragraph;
        }

        /// <summary>
        /// Null entries inside the array are dropped by the paragraph constructor. A null array
        /// throws.
        /// </summary>
        public PdfFormattedParagraph Add(params PdfFormattedBlock[] blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException("blocks");
            }

            PdfFormattedParagraph paragraph = new PdfFormattedParagraph(blocks);
            this.Add(paragraph);
            return paragraph;
        }
    }
}
