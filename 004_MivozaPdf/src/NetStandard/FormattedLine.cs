/*
 * Groups the text blocks that Lines in PdfFormattedParagraph places into one entry. It reports
 * their joined text and a measurement summed over them.
 */
using Mivoza.Pdf.Graphics.FormattedContent;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class FormattedLine : PdfFormattedBlock
    {
        private List<PdfFormattedTextBlock> textBlocks;

        internal FormattedLine()
        {
            this.textBlocks = new List<PdfFormattedTextBlock>();
        }

        internal List<PdfFormattedTextBlock> TextBlocks
        {
            get { return this.textBlocks; }
        }

        internal string Text
        {
            get
            {
                string text = "";
                // A single block's text is returned directly. Otherwise the texts are concatenated
                // in order, and an empty list gives an empty string.
                if (this.textBlocks.Count == 1)
                {
                    text = this.textBlocks[0].Text;
                }
                else
                {
                    for (int i = 0; i < this.textBlocks.Count; i++)
                    {
                        text += this.textBlocks[i].Text;
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// The sum of each block's IncreasePath, which includes that block's script contributions.
        /// </summary>
        internal override double IncreasePath
        {
            get
            {
                double num = 0;
                for (int i = 0; i < this.textBlocks.Count; i++)
                {
                    num += this.textBlocks[i].IncreasePath;
                }
                return num;
            }
        }

        public virtual string GetLineText()
        {
            return Text;
        }
    }
}
