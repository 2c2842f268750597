/*
 * Represents a run of text sharing one font, text color, background and action, with optional
 * superscript and subscript blocks attached after it. Measurement properties combine the font's
 * values with those of the attached script blocks. SplitIntoWords normalizes the text and cuts it
 * into per-word sub-blocks through CreateSubBlock. CopyResource decides whether two blocks have
 * matching formatting, and SaveStore appends another block's text and scripts onto this one.
 */
using Mivoza.Pdf.NetStandard;
using System.Collections.Generic;
using System;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public class PdfFormattedTextBlock : PdfFormattedBlock
    {
        private double layoutValue;
        protected string text;
        private PdfFont font;
        private PdfBrush textColor;
        private PdfBrush backgroundColor;
        private double backgroundBaselineOffset;
        private List<PdfFormattedTextBlock> superscript;
        private List<PdfFormattedTextBlock> subscript;

        public PdfFormattedTextBlock()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Text is never stored as null. The default font is 10-point Helvetica and the default
        /// text color is black.
        /// </summary>
        public PdfFormattedTextBlock(string text)
        {
            this.text = (text != null) ? text : string.Empty;

            this.font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.textColor = new PdfBrush(PdfRgbColor.Black);

            this.superscript = new List<PdfFormattedTextBlock>();
            this.subscript = new List<PdfFormattedTextBlock>();
        }

        /// <summary>
        /// Unlike the Font setter, this constructor does not reject a null font; the measuring
        /// getters return 0 font contributions in that case.
        /// </summary>
        public PdfFormattedTextBlock(string text, PdfFont font)
        {
            this.text = (text != null) ? text : string.Empty;

            this.font = font;
            this.textColor = new PdfBrush(PdfRgbColor.Black);

            this.superscript = new List<PdfFormattedTextBlock>();
            this.subscript = new List<PdfFormattedTextBlock>();
        }

        /// <summary>
        /// Copies the formatting references as they are. The script lists are new lists holding the
        /// same script block objects, so clearing them in the copy leaves the source's lists
        /// intact.
        /// </summary>
        internal PdfFormattedTextBlock(PdfFormattedTextBlock source)
        {
            this.text = source.Text;

            this.font = source.Font;
            this.textColor = source.TextColor;
            this.backgroundColor = source.BackgroundColor;
            this.backgroundBaselineOffset = source.backgroundBaselineOffset;
            this.action = source.Action;
            this.StructureElement = source.StructureElement;

            this.superscript = new List<PdfFormattedTextBlock>();
            this.superscript.AddRange(source.Superscript);
            this.subscript = new List<PdfFormattedTextBlock>();
            this.subscript.AddRange(source.Subscript);
        }

        internal override double SplitPackage
        {
            get { return ((this.font != null) ? this.font.EnableToolbox : 0); }
        }

        internal override double SplitProject
        {
            get { return ((this.font != null) ? this.font.BatchBuildTemplate : 0); }
        }

        /// <summary>
        /// Adds the font's RebuildPane result for the text to the larger of the two script sums.
        /// For example, a text value of 20 with superscripts summing 6 and subscripts summing 4
        /// gives 26.
        /// </summary>
        internal override double IncreasePath
        {
            get
            {
                double num = 0;
                if (this.font != null)
                {
                    if (this.text != null)
                    {
                        num = this.font.RebuildPane(this.text);
                    }
                }
                num += Math.Max(SuperscriptWidth, SubscriptWidth);
                return num;
            }
        }

        internal double SuperscriptWidth
        {
            get
            {
                double num = 0;
                for (int i = 0; i < this.superscript.Count; i++)
                {
                    num += this.superscript[i].IncreasePath;
                }
                return num;
            }
        }

        /// <summary>
        /// Subtracts 0.65 times the largest superscript SplitProject from this block's own value.
        /// For example, own 7 and largest 5 give 3.75; with no superscripts the result equals the
        /// block's own SplitProject.
        /// </summary>
        internal double SuperscriptOffset
        {
            get
            {
                double num = 0;
                for (int i = 0; i < this.superscript.Count; i++)
                {
                    num = Math.Max(this.superscript[i].SplitProject, num);
                }
                return SplitProject - 0.65 * num;
            }
        }

        internal double SubscriptWidth
        {
            get
            {
                double num = 0;
                for (int i = 0; i < this.subscript.Count; i++)
                {
                    num += this.subscript[i].IncreasePath;
                }
                return num;
            }
        }

        /// <summary>
        /// Uses only the largest subscript SplitProject and is negative or zero. For example, a
        /// largest value of 5 gives -1.5, and no subscripts give 0.
        /// </summary>
        internal double SubscriptOffset
        {
            get
            {
                double num = 0;
                for (int i = 0; i < this.subscript.Count; i++)
                {
                    num = Math.Max(this.subscript[i].SplitProject, num);
                }
                return -0.3 * num;
            }
        }

        internal override double ShowReference
        {
            get { return this.layoutValue; }
            set { this.layoutValue = value; }
        }

        /// <summary>
        /// True only if the text contains a plain space character; tabs and newlines do not count.
        /// </summary>
        internal override bool SelectMenuItem
        {
            get
            {
                int index = 0;
                while (index < this.text.Length)
                {
                    if (this.text[index] == ' ')
                    {
                        return true;
                    }
                    index++;
                }
                return false;
            }
        }

        public string Text
        {
            get { return this.text; }
            // Null is stored as an empty string, so code reading text can rely on it being
            // non-null.
            set { this.text = (value != null) ? value : string.Empty; }
        }

        public PdfFont Font
        {
            get { return this.font; }
            // Rejects null with an ArgumentNullException named "Font".
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Font");
                }
                this.font = value;
            }
        }

        public PdfBrush TextColor
        {
            get { return this.textColor; }
            set { this.textColor = value; }
        }

        public PdfBrush BackgroundColor
        {
            get { return this.backgroundColor; }
            set { this.backgroundColor = value; }
        }

        public double BackgroundBaselineOffset
        {
            get { return this.backgroundBaselineOffset; }
            set { this.backgroundBaselineOffset = value; }
        }

        public List<PdfFormattedTextBlock> Superscript
        {
            get { return this.superscript; }
        }

        public List<PdfFormattedTextBlock> Subscript
        {
            get { return this.subscript; }
        }

        public override string ToString()
        {
            return this.text;
        }

        /// <summary>
        /// Keeps all of this block's formatting but drops the scripts, so a piece never repeats
        /// them. Substring throws if the range falls outside the text.
        /// </summary>
        internal virtual PdfFormattedTextBlock CreateSubBlock(int startIndex, int length)
        {
            PdfFormattedTextBlock block = new PdfFormattedTextBlock(this)
            {
                Text = this.Text.Substring(startIndex, length),
            };
            block.Superscript.Clear();
            block.Subscript.Clear();
            return block;
        }

        /// <summary>
        /// CR characters are removed and tabs become spaces before splitting. The base block
        /// carries the normalized text and no scripts.
        /// </summary>
        internal List<PdfFormattedTextBlock> SplitIntoWords()
        {
            List<PdfFormattedTextBlock> textBlocks = new List<PdfFormattedTextBlock>();
            PdfFormattedTextBlock textBlock = null;
            int startIndex = 0;
            int index = -1;
            string newText = this.text.Replace("\r", "");
            newText = newText.Replace("\t", " ");
            PdfFormattedTextBlock baseBlock = CreateSubBlock(0, this.Text.Length);
            baseBlock.Text = newText;
            char[] splitters = new char[] { ' ', '\n' };
            // The loop ends only through the no-separator branch, which sets index equal to
            // startIndex; the separator branch always moves startIndex past index.
            while (startIndex != index)
            {
                index = newText.IndexOfAny(splitters, startIndex);
                if (index == -1)
                {
                    textBlock = baseBlock.CreateSubBlock(startIndex, newText.Length - startIndex);
                    index = startIndex;
                }
                else
                {
                    // A run of spaces stays with the word before it. When a newline follows the
                    // spaces, it is kept too; otherwise index steps back onto the last space. For
                    // example, "a  b" gives "a  " and "b", "a\nb" gives "a\n" and "b", and " a"
                    // gives " " and "a".
                    while ((index < newText.Length) && (newText[index] == ' '))
                    {
                        index++;
                    }
                    if ((index >= newText.Length) || (newText[index] != '\n'))
                    {
                        index--;
                    }
                    textBlock = baseBlock.CreateSubBlock(startIndex, index - startIndex + 1);
                    startIndex = index + 1;
                }
                // Empty pieces are dropped; they come from empty text or text ending in a
                // separator. Empty text therefore yields an empty list.
                if (textBlock.Text.Length > 0)
                {
                    textBlocks.Add(textBlock);
                }
            }
            // The original scripts go on the last piece, so they follow the end of the whole text.
            if (textBlocks.Count > 0)
            {
                textBlocks[textBlocks.Count - 1].Superscript.AddRange(this.superscript);
                textBlocks[textBlocks.Count - 1].Subscript.AddRange(this.subscript);
            }
            return textBlocks;
        }

        /// <summary>
        /// Compares font, text color, background and action with == and requires the checked
        /// superscript and subscript lists to be empty. A block that is not a text block, or that
        /// is a StoreSite, always gives false.
        /// </summary>
        internal override bool CopyResource(PdfFormattedBlock block)
        {
            bool result = false;

            PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
            if (textBlock != null)
            {
                result = ((this.font == textBlock.Font) && (this.textColor == textBlock.TextColor) && (this.backgroundColor == textBlock.BackgroundColor) && (this.action == textBlock.Action));
                result = (result && (this.superscript.Count == 0) && (this.subscript.Count == 0) && (textBlock.superscript.Count == 0) && (textBlock.superscript.Count == 0));
            }

            if (block is StoreSite)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Appends the other block's text and script blocks to this one. Non-text blocks are
        /// ignored.
        /// </summary>
        internal override void SaveStore(PdfFormattedBlock block)
        {
            PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
            if (textBlock != null)
            {
                this.text += textBlock.Text;
                this.superscript.AddRange(textBlock.superscript);
                this.subscript.AddRange(textBlock.subscript);
            }
        }
    }
}
