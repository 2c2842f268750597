/*
 * A table cell that holds one text string and can measure, split and draw it inside the cell's
 * margins and borders. DisableDisk works out the cell height for a width and caches it.
 * DisconnectMenuItem uses that height, or the text engine for multiline text, to cut the cell into
 * a part that fits the remaining height and a part that carries over. RegisterComponent paints the
 * borders and then the text with the cell's alignment. Every border calculation counts half of
 * each pen's width, and a null pen counts as zero.
 */
namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableStringCell : PdfFlowTableCell
    {
        private string content;
        private bool multiline;
        /// <summary>
        /// When set, words too long for the line are broken; it is passed to the text engine when
        /// multiline text is measured, split and drawn.
        /// </summary>
        private bool forceLongWordsWrap;
        /// <summary>
        /// Only NoOverflow is tested here: with single-line text it clips drawing to the area
        /// inside the borders.
        /// </summary>
        private PdfFlowTableStringCellOverflowMode overflowMode;
        private Graphics.PdfBrush color;
        private Graphics.PdfFont font;

        public PdfFlowTableStringCell()
            : this("")
        {
        }

        public PdfFlowTableStringCell(string content)
            : this(content, false)
        {
        }

        public PdfFlowTableStringCell(string content, bool multiline)
        {
            this.content = content;
            this.multiline = multiline;
            this.overflowMode = PdfFlowTableStringCellOverflowMode.NoOverflow;

            // New cells start with 10-point Helvetica in black; the other constructors chain here,
            // so the parameterless one gives an empty single-line cell.
            this.font = new Graphics.PdfStandardFont(Graphics.PdfStandardFontFace.Helvetica, 10.0);
            this.color = new Graphics.PdfBrush(Graphics.PdfRgbColor.Black);
        }

        /// <summary>
        /// Copy used for cloning and splitting. Font, brush and background are shared by reference,
        /// while margins and borders get new objects, so a piece's margins can change without
        /// touching the source; ToggleDatabase is copied only together with non-null borders.
        /// </summary>
        public PdfFlowTableStringCell(PdfFlowTableStringCell source)
        {
            this.content = source.content;
            this.multiline = source.multiline;
            this.forceLongWordsWrap = source.forceLongWordsWrap;
            this.overflowMode = source.OverflowMode;
            this.Background = source.Background;

            this.color = source.color;
            this.font = source.font;

            this.InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

            if (source.Borders != null)
            {
                this.Borders = new PdfFlowContentBorders(source.Borders);
                this.ToggleDatabase = source.ToggleDatabase;
            }

            this.HorizontalAlign = source.HorizontalAlign;
            this.ListProcess = source.ListProcess;
            this.VerticalAlign = source.VerticalAlign;
            this.DisposeConfig = source.DisposeConfig;
            this.ColSpan = source.ColSpan;
            this.RowSpan = source.RowSpan;
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public bool Multiline
        {
            get
            {
                return this.multiline;
            }
            set
            {
                this.multiline = value;
            }
        }

        public bool ForceLongWordsWrap
        {
            get
            {
                return this.forceLongWordsWrap;
            }
            set
            {
                this.forceLongWordsWrap = value;
            }
        }

        public PdfFlowTableStringCellOverflowMode OverflowMode
        {
            get
            {
                return this.overflowMode;
            }
            set
            {
                this.overflowMode = value;
            }
        }

        public Graphics.PdfBrush Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        public Graphics.PdfFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.font = value;
            }
        }

        /// <summary>
        /// Returns a copy made by the copy constructor, sharing the font and brush with this cell.
        /// </summary>
        internal override PdfFlowTableCell TestDialog()
        {
            return new PdfFlowTableStringCell(this);
        }

        /// <summary>
        /// Same copy as TestDialog but with empty text, keeping spans, alignment, margins and
        /// borders.
        /// </summary>
        internal override PdfFlowTableCell RemoveForm()
        {
            PdfFlowTableStringCell cell = this.TestDialog() as PdfFlowTableStringCell;
            cell.content = "";

            return cell;
        }

        /// <summary>
        /// Returns the height for a width and recomputes it only when the width differs from the
        /// cached widthForCellHeight. The height is the top and bottom inner margins, half of each
        /// horizontal border pen, plus the text: the font size for one line, or the wrapped height
        /// in the width left after margins and half borders. Example: margins 2 and 2, pens 1 wide,
        /// single line at 10 points gives 2 + 2 + 0.5 + 0.5 + 10 = 15.
        /// </summary>
        internal override double DisableDisk(double width)
        {
            if (this.widthForCellHeight != width)
            {
                this.widthForCellHeight = width;
                this.cellHeight = 0;

                Graphics.PdfPen topBorderPen = this.CloseFile();
                double topBorderExternalWidth = (topBorderPen != null ? topBorderPen.Width / 2.0 : 0);
                Graphics.PdfPen rightBorderPen = this.RebuildMethod();
                double rightBorderExternalWidth = (rightBorderPen != null ? rightBorderPen.Width / 2.0 : 0);
                Graphics.PdfPen bottomBorderPen = this.CopyPciture();
                double bottomBorderExternalWidth = (bottomBorderPen != null ? bottomBorderPen.Width / 2.0 : 0);
                Graphics.PdfPen leftBorderPen = this.BuildSymbol();
                double leftBorderExternalWidth = (leftBorderPen != null ? leftBorderPen.Width / 2.0 : 0);

                // Null or empty text, or no font, leaves the height to the base class.
                if (!string.IsNullOrEmpty(this.content) && this.font != null)
                {
                    this.cellHeight = this.InnerMargins.Top + this.InnerMargins.Bottom + topBorderExternalWidth + bottomBorderExternalWidth;
                    if (this.multiline)
                    {
                        this.cellHeight += Graphics.Text.PdfTextEngine.GetStringHeight(this.content, this.font, (width - this.InnerMargins.Left - this.InnerMargins.Right - leftBorderExternalWidth - rightBorderExternalWidth), this.forceLongWordsWrap);
                    }
                    else
                    {
                        this.cellHeight += this.font.Size;
                    }
                }
                else
                {
                    this.cellHeight = base.DisableDisk(width);
                }
            }

            return this.cellHeight;
        }

        /// <summary>
        /// Splits the cell at a page break into a first piece that fits the height and a second
        /// that carries over; the array always holds both. The first piece's bottom margin and the
        /// second's top margin are zeroed so the joined parts don't repeat those margins.
        /// </summary>
        internal override PdfFlowTableCell[] DisconnectMenuItem(double width, double height)
        {
            PdfFlowTableStringCell cell1 = null;
            PdfFlowTableStringCell cell2 = this;

            if (this.multiline)
            {
                Graphics.PdfPen topBorderPen = this.CloseFile();
                double topBorderExternalWidth = (topBorderPen != null ? topBorderPen.Width / 2.0 : 0);
                Graphics.PdfPen leftBorderPen = this.BuildSymbol();
                double leftBorderExternalWidth = (leftBorderPen != null ? leftBorderPen.Width / 2.0 : 0);
                Graphics.PdfPen rightBorderPen = this.RebuildMethod();
                double rightBorderExternalWidth = (rightBorderPen != null ? rightBorderPen.Width / 2.0 : 0);

                // Only the top margin and half the top border come off the height, since the first
                // piece has no bottom margin. The Substring below takes what follows the returned
                // text, so that text must be a leading part of content.
                string firstString = Graphics.Text.PdfTextEngine.GetStringInBox(this.content, this.font, (width - this.InnerMargins.Left - this.InnerMargins.Right - leftBorderExternalWidth - rightBorderExternalWidth), (height - this.InnerMargins.Top - topBorderExternalWidth), this.forceLongWordsWrap);
                if (firstString != "")
                {
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.content = firstString;
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;

                    cell2 = new PdfFlowTableStringCell(this);
                    cell2.content = this.content.Substring(firstString.Length);
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                }
                else
                {
                    // No line fits: the first piece is empty and flagged with AddDomain, and all
                    // the text moves to the second.
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.content = "";
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;
                    cell1.AddDomain = true;

                    cell2 = new PdfFlowTableStringCell(this);
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                }
            }
            else if (this.DisableDisk(width) < height && this.cellHeight > 0)
            {
                // Single-line text either fits whole or moves whole. Here the cached height is
                // below the given height, so the first piece keeps all the text and the second is
                // empty with AddDomain set; a zero height falls to the last branch.
                cell1 = new PdfFlowTableStringCell(this);
                cell1.InnerMargins.Bottom = 0;
                cell1.ColSpan = this.ColSpan;
                cell1.RowSpan = this.RowSpan;

                cell2 = new PdfFlowTableStringCell(this);
                cell2.content = "";
                cell2.InnerMargins.Top = 0;
                cell2.ColSpan = this.ColSpan;
                cell2.RowSpan = this.RowSpan;
                cell2.AddDomain = true;
            }
            else
            {
                // Nothing fits: the empty first piece is flagged with AddDomain and the full text
                // goes to the second.
                cell1 = new PdfFlowTableStringCell(this);
                cell1.content = "";
                cell1.InnerMargins.Bottom = 0;
                cell1.ColSpan = this.ColSpan;
                cell1.RowSpan = this.RowSpan;
                cell1.AddDomain = true;

                cell2 = new PdfFlowTableStringCell(this);
                cell2.InnerMargins.Top = 0;
                cell2.ColSpan = this.ColSpan;
                cell2.RowSpan = this.RowSpan;
            }

            // Both pieces share this cell's structure element, so text drawn from either part is
            // tagged under the same element.
            if (cell1 != null)
            {
                cell1.StructureElement = this.structureElement;
            }

            if (cell2 != null)
            {
                cell2.StructureElement = this.structureElement;
            }

            return new PdfFlowTableCell[] { cell1, cell2 };
        }

        /// <summary>
        /// Draws the cell in the given rectangle: the base ChangeMenu runs first, then RemoveAspect
        /// with the four border pens, then the text. cellIndex is passed to JoinPackage and Join,
        /// which give the horizontal and vertical alignment.
        /// </summary>
        internal override void RegisterComponent(Graphics.PdfGraphics graphics, int cellIndex, double x, double y, double width, double height)
        {
            base.ChangeMenu(graphics, cellIndex, x, y, width, height);

            Graphics.PdfPen topBorderPen = this.CloseFile();
            double topBorderExternalWidth = (topBorderPen != null ? topBorderPen.Width / 2.0 : 0);
            Graphics.PdfPen rightBorderPen = this.RebuildMethod();
            double rightBorderExternalWidth = (rightBorderPen != null ? rightBorderPen.Width / 2.0 : 0);
            Graphics.PdfPen bottomBorderPen = this.CopyPciture();
            double bottomBorderExternalWidth = (bottomBorderPen != null ? bottomBorderPen.Width / 2.0 : 0);
            Graphics.PdfPen leftBorderPen = this.BuildSymbol();
            double leftBorderExternalWidth = (leftBorderPen != null ? leftBorderPen.Width / 2.0 : 0);

            this.RemoveAspect(graphics, topBorderPen, rightBorderPen, bottomBorderPen, leftBorderPen, x, y, width, height);

            // The graphics state saved here is restored at the end under the same condition, and
            // nothing in between changes either field.
            if (this.overflowMode == PdfFlowTableStringCellOverflowMode.NoOverflow && !this.multiline)
            {
                graphics.SaveGraphicsState();

                Graphics.PdfPath clipPath = new Graphics.PdfPath();
                clipPath.AddRectangle((x + leftBorderExternalWidth), (y + topBorderExternalWidth), (width - leftBorderExternalWidth - rightBorderExternalWidth), (height - topBorderExternalWidth - bottomBorderExternalWidth));

                graphics.SetClip(clipPath);
            }

            // Text is drawn only when content, font and brush are all set; the borders above are
            // painted in any case.
            if (this.content != null && this.font != null && this.color != null)
            {
                Graphics.PdfStringAppearanceOptions appearance = new Graphics.PdfStringAppearanceOptions();
                appearance.Brush = this.color;
                appearance.Font = this.font;

                Graphics.PdfStringLayoutOptions layout = new Graphics.PdfStringLayoutOptions();
                layout.X = (x + this.InnerMargins.Left + leftBorderExternalWidth);
                layout.Y = (y + this.InnerMargins.Top + topBorderExternalWidth);

                // For single-line text the anchor moves with the alignment. Center puts X at the
                // middle of the full width, ignoring margins, and Far puts it at the right edge
                // less the right margin and half the right border. Example: x 100 and width 80
                // give X 140 for Center.
                switch (this.JoinPackage(cellIndex))
                {
                    case Graphics.PdfGraphicAlign.Near:
                        layout.HorizontalAlign = Graphics.PdfStringHorizontalAlign.Left;
                        break;
                    case Graphics.PdfGraphicAlign.Center:
                        layout.HorizontalAlign = Graphics.PdfStringHorizontalAlign.Center;
                        if (!this.multiline)
                        {
                            layout.X = (x + width / 2);
                        }
                        break;
                    case Graphics.PdfGraphicAlign.Far:
                        layout.HorizontalAlign = Graphics.PdfStringHorizontalAlign.Right;
                        if (!this.multiline)
                        {
                            layout.X = (x + width - this.InnerMargins.Right - rightBorderExternalWidth);
                        }
                        break;
                }

                // Vertical placement follows the same pattern: Center uses the middle of the full
                // height, and Far uses the bottom edge less the bottom margin and half the bottom
                // border.
                switch (this.Join(cellIndex))
                {
                    case Graphics.PdfGraphicAlign.Near:
                        layout.VerticalAlign = Graphics.PdfStringVerticalAlign.Top;
                        break;
                    case Graphics.PdfGraphicAlign.Center:
                        layout.VerticalAlign = Graphics.PdfStringVerticalAlign.Middle;
                        if (!this.multiline)
                        {
                            layout.Y = (y + height / 2);
                        }
                        break;
                    case Graphics.PdfGraphicAlign.Far:
                        layout.VerticalAlign = Graphics.PdfStringVerticalAlign.Bottom;
                        if (!this.multiline)
                        {
                            layout.Y = (y + height - this.InnerMargins.Bottom - bottomBorderExternalWidth);
                        }
                        break;
                }

                // Multiline text keeps the top-left anchor and gets a box inside the margins and
                // half borders, in which the text engine wraps and aligns.
                if (this.multiline)
                {
                    layout.Width = (width - this.InnerMargins.Left - this.InnerMargins.Right - leftBorderExternalWidth - rightBorderExternalWidth);
                    layout.Height = (height - this.InnerMargins.Top - this.InnerMargins.Bottom - topBorderExternalWidth - bottomBorderExternalWidth);
                    layout.ForceLongWordsWrap = this.forceLongWordsWrap;
                }

                LogicalStructure.PdfStructureElement contentStructureElement = null;
                // When the cell is tagged, each draw appends a new P child to the cell's structure
                // element.
                if (this.structureElement != null)
                {
                    contentStructureElement = new LogicalStructure.PdfStructureElement("P");
                    this.structureElement.AppendChild(contentStructureElement);
                }

                graphics.DrawString(this.content, appearance, layout, contentStructureElement);
            }

            if (this.overflowMode == PdfFlowTableStringCellOverflowMode.NoOverflow && !this.multiline)
            {
                graphics.RestoreGraphicsState();
            }
        }
    }
}
