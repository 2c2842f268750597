/*
 * Wraps a PdfFormattedContent as a flow-document item that can be measured, split across pages,
 * drawn and tagged. ViewMemory wraps the text to the width and fills three boxes: boxes[0] the
 * text area, boxes[1] the area inside the outer margins, and boxes[2] the whole item. It also
 * records in fitResult whether the text fits. JoinPackage draws according to that recorded result,
 * so ViewMemory must run first. layoutPassCount separates a first pass, which applies top margins,
 * from later passes.
 */
using System;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTextContent : PdfFlowContent
    {
        protected PdfFormattedContent formattedContent;

        /// <summary>
        /// Result of the last ViewMemory call, read by JoinPackage: 1 all fits, 0 part fits, -1
        /// nothing fits.
        /// </summary>
        private int fitResult;
        /// <summary>
        /// Counts ViewMemory calls since the last reset; a value of 1 marks a first pass.
        /// </summary>
        private int layoutPassCount;

        public PdfFlowTextContent(PdfFormattedContent formattedContent)
        {
            if (formattedContent == null)
                throw new ArgumentNullException("formattedContent");

            this.formattedContent = formattedContent;

            // Unless DisposePane is set on the content, its word-wrap state is cleared before any
            // layout.
            if (!formattedContent.DisposePane)
                formattedContent.ClearWordWrapState();

            this.layoutPassCount = 0;
        }

        internal PdfFormattedContent OpenSelection
        {
            get
            {
                return this.formattedContent;
            }
        }

        /// <summary>
        /// Runs one first-pass layout with a very large height so the text never splits, and caches
        /// the result per width. The value returned is boxes[2].Height, which includes inner and
        /// outer margins. The counter is reset afterwards so the next real layout starts as a first
        /// pass.
        /// </summary>
        public override double GetContentHeight(double width)
        {
            if (this.widthForContentHeight != width)
            {
                this.widthForContentHeight = width;

                double contentHeight = 0;
                Graphics.PdfVisualRectangle[] boxes = new Graphics.PdfVisualRectangle[3] { new Graphics.PdfVisualRectangle(), new Graphics.PdfVisualRectangle(), new Graphics.PdfVisualRectangle() };
                this.BuildSymbol();

                int contentFitResult = this.ViewMemory(0, 0, width, 999999999, boxes, ref contentHeight);
                this.layoutPassCount = 0;

                this.contentHeight = boxes[2].Height;
            }

            return this.contentHeight;
        }

        /// <summary>
        /// Returns the part placed now and the part carried over, where a null entry means that
        /// side is empty. Layout runs as a fresh first pass, and the split works on a new
        /// PdfFormattedContent built from this item's content.
        /// </summary>
        internal override PdfFlowContent[] CopyPciture(double width, double height)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];

            double contentHeight = 0;
            Graphics.PdfVisualRectangle[] boxes = new Graphics.PdfVisualRectangle[3] { new Graphics.PdfVisualRectangle(), new Graphics.PdfVisualRectangle(), new Graphics.PdfVisualRectangle() };
            this.BuildSymbol();

            int contentFitResult = this.ViewMemory(0, 0, width, height, boxes, ref contentHeight);
            this.layoutPassCount = 0;

            if (contentFitResult == 1)
            {
                result[0] = this;
                result[1] = null;
            }
            else if (contentFitResult == 0)
            {
                PdfFormattedContent formattedContent1 = new PdfFormattedContent(this.formattedContent);
                // SplitByBox returns the text that fits the text box and leaves the rest in
                // formattedContent1; a null return moves everything on.
                PdfFormattedContent formattedContent2 = formattedContent1.SplitByBox(boxes[0].Width, boxes[0].Height, true);
                if (formattedContent2 != null)
                {
                    // The last entry of SplitMenu in the fitting part gets SpacingAfter zero when
                    // its ShowReference is true.
                    if (formattedContent2.SplitMenu[formattedContent2.SplitMenu.Count - 1].ShowReference)
                    {
                        formattedContent2.SplitMenu[formattedContent2.SplitMenu.Count - 1].SelectMenuItem.SpacingAfter = 0;
                    }

                    result[0] = new PdfFlowTextContent(formattedContent2);
                    result[0].StructureElement = this.structureElement;
                    result[1] = new PdfFlowTextContent(formattedContent1);
                    result[1].StructureElement = this.structureElement;
                }
                else
                {
                    result[0] = null;
                    result[1] = this;
                }
            }
            else
            {
                result[0] = null;
                result[1] = this;
            }

            return result;
        }

        internal override void BuildSymbol()
        {
            this.layoutPassCount = 0;
        }

        /// <summary>
        /// Sets usedHeight to the vertical space taken. Text wraps to the width less the outer and
        /// inner left and right margins: width 500 with margins of 10 and 5 on each side wraps at
        /// 470.
        /// </summary>
        internal override int ViewMemory(double x, double y, double width, double height, Graphics.PdfVisualRectangle[] boxes, ref double usedHeight)
        {
            this.layoutPassCount++;

            usedHeight = 0;

            boxes[2].Left = x;
            boxes[2].Top = y;
            boxes[2].Width = width;
            boxes[2].Height = height;

            boxes[1].Left = (x + this.OuterMargins.Left);
            boxes[1].Top = (y + this.OuterMargins.Top);
            boxes[1].Width = width;
            boxes[1].Height = height;

            boxes[0].Left = (x + this.OuterMargins.Left + this.InnerMargins.Left);
            boxes[0].Top = (y + this.OuterMargins.Top + this.InnerMargins.Top);
            boxes[0].Width = width;
            boxes[0].Height = height;

            double actualWidth = width - this.OuterMargins.Left - this.OuterMargins.Right;
            boxes[1].Width = actualWidth;

            double actualHeight = height;

            this.formattedContent.Wrap(actualWidth - this.InnerMargins.Left - this.InnerMargins.Right);

            boxes[0].Width = actualWidth - this.InnerMargins.Left - this.InnerMargins.Right;

            double formattedContentOrigHeighit = actualHeight;

            double borderOffset = 0;
            double spacingOffset = 0;

            // Only a first pass takes the outer and inner top margins off the height, returning -1
            // and resetting the counter when no room is left. Example: height 100, outer top 10
            // and inner top 5 leave 85. Text 40 high with bottom margins 5 and 10 gives boxes[1]
            // 50, boxes[2] 70 and usedHeight 70.
            if (this.layoutPassCount == 1)
            {
                actualHeight = (height - this.OuterMargins.Top);
                if (actualHeight <= 0)
                {
                    this.layoutPassCount = 0;
                    return -1;
                }

                spacingOffset = this.OuterMargins.Top;
                boxes[1].Height = actualHeight;

                formattedContentOrigHeighit = actualHeight - this.InnerMargins.Top;
                if (formattedContentOrigHeighit <= 0)
                {
                    this.layoutPassCount = 0;
                    return -1;
                }

                boxes[0].Height = formattedContentOrigHeighit;

                borderOffset = this.InnerMargins.Top;
                usedHeight = this.OuterMargins.Top;
            }

            double formattedContentHeight = this.formattedContent.Height;
            // A difference under 0.001 still counts as a fit, which absorbs rounding; the box
            // heights are then capped at the space available.
            if (formattedContentHeight <= formattedContentOrigHeighit || Math.Abs(formattedContentHeight - formattedContentOrigHeighit) < 0.001)
            {
                this.fitResult = 1;

                boxes[0].Height = formattedContentHeight;

                boxes[1].Height = formattedContentHeight + borderOffset + this.InnerMargins.Bottom;
                if (boxes[1].Height > actualHeight)
                    boxes[1].Height = actualHeight;

                boxes[2].Height = boxes[1].Height + spacingOffset + this.OuterMargins.Bottom;
                if (boxes[2].Height > height)
                    boxes[2].Height = height;

                usedHeight = usedHeight + this.OuterMargins.Bottom;
            }
            else
            {
                double fitHeight = 0;
                // On a partial fit boxes[1] keeps the full remaining room, so the background
                // reaches the bottom.
                int fontSplitResult = this.formattedContent.SplitProject(formattedContentOrigHeighit, out fitHeight);

                if (fontSplitResult > 0)
                {
                    boxes[0].Height = fitHeight;

                    boxes[1].Height = formattedContentOrigHeighit + borderOffset;

                    this.fitResult = 0;
                }
                else
                {
                    this.fitResult = -1;
                    this.layoutPassCount = 0;
                }
            }

            // Later passes place a continuation, so all three boxes start at y.
            if (this.layoutPassCount > 1)
            {
                boxes[0].Top = y;
                boxes[1].Top = y;
                boxes[2].Top = y;
            }

            usedHeight = usedHeight + boxes[1].Height;

            return this.fitResult;
        }

        /// <summary>
        /// Draws in the boxes from the last ViewMemory, between OnBeforeContentDraw and
        /// OnAfterContentDraw, which get the page of the page graphics. On a partial fit,
        /// SplitByBox runs on this item's own content, the call CopyPciture uses to leave the rest
        /// in the split object. When nothing fits, only the callbacks run.
        /// </summary>
        internal override void JoinPackage(Graphics.PdfGraphics graphics, double x, double y, double width, double height, Graphics.PdfVisualRectangle[] boxes)
        {
            this.OnBeforeContentDraw((graphics as Graphics.PdfPageGraphics).SplitMenu as PdfPage, boxes);

            PdfFormattedContent formattedContent1 = null;
            if (this.fitResult == 1)
            {
                formattedContent1 = this.formattedContent;
            }
            else if (this.fitResult == 0)
            {
                formattedContent1 = this.formattedContent.SplitByBox(boxes[0].Width, boxes[0].Height, true);
            }

            if (formattedContent1 != null)
            {
                // The background is marked as an artifact, so it stays out of the tagged content.
                if (this.Background != null)
                {
                    graphics.BeginArtifactMarkedContent();
                    graphics.DrawRectangle(this.Background, boxes[1].Left, boxes[1].Top, boxes[1].Width, boxes[1].Height);
                    graphics.EndMarkedContent();
                }

                graphics.DrawFormattedContent(formattedContent1, boxes[0].Left, boxes[0].Top);
            }

            this.OnAfterContentDraw((graphics as Graphics.PdfPageGraphics).SplitMenu as PdfPage, boxes);
        }

        /// <summary>
        /// Appends this item's Div, created once, under parent. A paragraph with no element gets a
        /// P that makes no marked-content sequence of its own. Its blocks get Span, or Link when
        /// they have an Action, and blocks that already have an element still go under the new P.
        /// Paragraphs that already have an element are appended unchanged.
        /// </summary>
        internal override void Join(PdfStructureElement parent)
        {
            if (this.structureElement == null)
            {
                this.structureElement = new PdfStructureElement("Div");
            }

            parent.AppendChild(this.structureElement);

            for (int i = 0; i < this.formattedContent.Paragraphs.Count; i++)
            {
                if (this.formattedContent.Paragraphs[i].StructureElement == null)
                {
                    PdfStructureElement paragraphStructureElement = new PdfStructureElement("P");
                    paragraphStructureElement.GenerateMarkedContentSequence = false;
                    this.formattedContent.Paragraphs[i].StructureElement = paragraphStructureElement;

                    PdfFormattedBlockCollection blocks = this.formattedContent.Paragraphs[i].Blocks;
                    for (int j = 0; j < blocks.Count; j++)
                    {
                        if (blocks[j].StructureElement == null)
                        {
                            if (blocks[j].Action == null)
                            {
                                blocks[j].StructureElement = new PdfStructureElement("Span");
                            }
                            else
                            {
                                blocks[j].StructureElement = new PdfStructureElement("Link");
                            }
                        }

                        paragraphStructureElement.AppendChild(blocks[j].StructureElement);
                    }

                    this.structureElement.AppendChild(paragraphStructureElement);
                }
                else
                {
                    this.structureElement.AppendChild(this.formattedContent.Paragraphs[i].StructureElement);
                }

            }
        }

        public override string ToString()
        {
            return this.formattedContent.ToString();
        }
    }
}
