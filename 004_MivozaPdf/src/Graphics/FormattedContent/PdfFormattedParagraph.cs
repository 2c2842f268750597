/*
 * Models a paragraph as an ordered collection of formatted blocks plus paragraph-level layout
 * settings, all held in plain fields with pass-through properties. Lines turns the text blocks
 * into word pieces through PdfFormattedTextBlock.SplitIntoWords and wraps them in FormattedLine
 * entries. While doing so it rejoins a word whose characters are split across two adjacent blocks.
 * HasActions and ToString scan the same block list in order.
 */
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public class PdfFormattedParagraph
    {
        /// <summary>
        /// The order of the blocks is the reading order; ToString and Lines both walk them from
        /// first to last.
        /// </summary>
        private PdfFormattedBlockCollection blocks;
        private PdfStringHorizontalAlign horizontalAlign;
        private PdfFormattedParagraphLineSpacing lineSpacingMode;
        private double lineSpacing;
        private double spacingBefore;
        private double spacingAfter;
        private double firstLineIndent;
        private double leftIndentation;
        private double rightIndentation;
        private PdfFormattedBlock bullet;
        private PdfStructureElement structureElement;
        private PdfBrush backgroundColor;
        private double backgroundBaselineOffset;

        /// <summary>
        /// Alignment starts as Left and line spacing mode as Single. Every numeric setting starts
        /// at 0, and the bullet, background and structure element start as null.
        /// </summary>
        public PdfFormattedParagraph()
        {
            this.blocks = new PdfFormattedBlockCollection();
            this.horizontalAlign = PdfStringHorizontalAlign.Left;
            this.lineSpacingMode = PdfFormattedParagraphLineSpacing.Single;
        }

        public PdfFormattedParagraph(string text)
            : this()
        {
            this.blocks.Add(new PdfFormattedTextBlock(text));
        }

        public PdfFormattedParagraph(string text, PdfFont font)
            : this()
        {
            this.blocks.Add(new PdfFormattedTextBlock(text, font));
        }

        /// <summary>
        /// Null entries in the array are skipped rather than stored, so an array of only nulls
        /// yields an empty paragraph. A null array itself throws.
        /// </summary>
        public PdfFormattedParagraph(params PdfFormattedBlock[] blocks)
            : this()
        {
            if (blocks == null)
            {
                throw new ArgumentNullException("blocks");
            }

            for (int i = 0; i < blocks.Length; i++)
            {
                if (blocks[i] != null)
                {
                    this.blocks.Add(blocks[i]);
                }
            }
        }

        /// <summary>
        /// Copies the alignment, spacing, indent and bullet settings, and adds the source's
        /// non-null blocks in order. The structure element, background brush and background offset
        /// are not copied and keep their defaults.
        /// </summary>
        public PdfFormattedParagraph(PdfFormattedParagraph source)
            : this()
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.horizontalAlign = source.horizontalAlign;
            this.lineSpacingMode = source.lineSpacingMode;
            this.lineSpacing = source.lineSpacing;
            this.spacingBefore = source.spacingBefore;
            this.spacingAfter = source.spacingAfter;
            this.firstLineIndent = source.firstLineIndent;
            this.leftIndentation = source.leftIndentation;
            this.rightIndentation = source.rightIndentation;
            // The bullet reference is shared with the source rather than passed through the Bullet
            // setter.
            this.bullet = source.bullet;

            for (int i = 0; i < source.Blocks.Count; i++)
            {
                if (source.Blocks[i] != null)
                {
                    this.blocks.Add(source.Blocks[i]);
                }
            }
        }

        public PdfFormattedBlockCollection Blocks
        {
            get { return this.blocks; }
        }

        public PdfStringHorizontalAlign HorizontalAlign
        {
            get { return this.horizontalAlign; }
            set { this.horizontalAlign = value; }
        }

        public PdfFormattedParagraphLineSpacing LineSpacingMode
        {
            get { return this.lineSpacingMode; }
            set { this.lineSpacingMode = value; }
        }

        public double LineSpacing
        {
            get { return this.lineSpacing; }
            set { this.lineSpacing = value; }
        }

        public double SpacingBefore
        {
            get { return this.spacingBefore; }
            set { this.spacingBefore = value; }
        }

        public double SpacingAfter
        {
            get { return this.spacingAfter; }
            set { this.spacingAfter = value; }
        }

        public double FirstLineIndent
        {
            get { return this.firstLineIndent; }
            set { this.firstLineIndent = value; }
        }

        public double LeftIndentation
        {
            get { return this.leftIndentation; }
            set { this.leftIndentation = value; }
        }

        public double RightIndentation
        {
            get { return this.rightIndentation; }
            set { this.rightIndentation = value; }
        }

        /// <summary>
        /// Whenever a non-null bullet is assigned, it ends with ShowBitmap set to true. The bullet
        /// it replaces is not modified.
        /// </summary>
        public PdfFormattedBlock Bullet
        {
            get { return this.bullet; }
            set
            {
                if (value != null)
                {
                    value.ShowBitmap = false;
                }

                this.bullet = value;
                if (this.bullet != null)
                {
                    this.bullet.ShowBitmap = true;
                }
            }
        }

        public PdfStructureElement StructureElement
        {
            get { return this.structureElement; }
            set { this.structureElement = value; }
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

        /// <summary>
        /// Block texts are joined with no separator, so the blocks "Hel" and "lo" give "Hello".
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < this.blocks.Count; i++)
            {
                stringBuilder.Append(this.blocks[i].ToString());
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds a new list on every read. Each FormattedLine normally holds one word piece; it
        /// holds several only where a word was split across blocks.
        /// </summary>
        internal List<FormattedLine> Lines
        {
            get
            {
                List<FormattedLine> line = new List<FormattedLine>();

                if (this.blocks.Count > 0)
                {
                    for (int i = 0; i < this.blocks.Count; i++)
                    {
                        // Each block is cast to PdfFormattedTextBlock and broken into pieces.
                        // Spaces and a newline stay attached to the end of the piece they follow.
                        List<PdfFormattedTextBlock> words = (this.blocks[i] as PdfFormattedTextBlock).SplitIntoWords();
                        if (words.Count > 0)
                        {
                            int startIndex = 0;
                            // When the last piece so far does not end in a space or newline, and
                            // the new block's first piece does not start with one, they are parts
                            // of one word. The new piece is appended to the previous entry instead
                            // of starting a new one. For example, the blocks "Hel" and "lo world"
                            // give the entries ["Hel","lo "] and ["world"].
                            if (line.Count > 0)
                            {
                                string last = line[line.Count - 1].TextBlocks[line[line.Count - 1].TextBlocks.Count - 1].Text;
                                bool endsWithSpace = last.EndsWith(" ") || last.EndsWith("\n");
                                string first = words[0].Text;
                                bool startsWithSpace = first.StartsWith(" ") || first.StartsWith("\n") || first.StartsWith("\r");
                                if (!endsWithSpace && !startsWithSpace)
                                {
                                    line[line.Count - 1].TextBlocks.Add(words[0]);
                                    startIndex++;
                                }
                            }

                            // Every remaining piece, from startIndex onward, gets its own
                            // FormattedLine.
                            for (int j = startIndex; j < words.Count; j++)
                            {
                                FormattedLine lineInfo = new FormattedLine();
                                line.Add(lineInfo);
                                lineInfo.TextBlocks.Add(words[j]);
                            }
                        }
                    }
                }

                return line;
            }
        }

        /// <summary>
        /// Stops at the first block with a non-null Action; an empty paragraph returns false.
        /// </summary>
        internal bool HasActions
        {
            get
            {
                for (int i = 0; i < this.blocks.Count; i++)
                {
                    if (this.blocks[i].Action != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
