/*
 * Lays out and draws a table cell that holds one form XObject. DisableDisk turns a column width
 * into a cell height by fitting the XObject inside the inner margins and border half widths.
 * DisconnectMenuItem splits the cell at a page break. RegisterComponent draws the cell and then
 * the XObject at its aligned position. The size that CalculateForWidth computes is kept in
 * m_calcXObjectSize and is only ever set there, so DisableDisk has to run for the final width
 * before RegisterComponent uses that size. When the cell has a structure element, the drawn
 * XObject is tagged as a figure with a bounding box.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableFormXObjectCell : PdfFlowTableCell
    {
        /// <summary>
        /// The XObject drawn in the cell. When it is null, RegisterComponent still calls ChangeMenu
        /// and RemoveAspect but draws no XObject, and split parts that must show nothing get it
        /// cleared.
        /// </summary>
        private PdfFormXObject m_content;
        /// <summary>
        /// Requested width; 0 means not set, and the XObject's own width/height ratio then supplies
        /// the missing side.
        /// </summary>
        private double m_contentWidth;
        private double m_contentHeight;
        /// <summary>
        /// Size computed by CalculateForWidth for the last width; it feeds both the cell height and
        /// the drawing position.
        /// </summary>
        private PdfSize m_calcXObjectSize;
        /// <summary>
        /// Width for which m_calcXObjectSize was last computed; a repeat call with the same width
        /// skips the whole computation.
        /// </summary>
        private double m_availableWidth;

        /// <summary>
        /// Chains to the content constructor with no XObject; the cast selects that overload for
        /// the null argument.
        /// </summary>
        public PdfFlowTableFormXObjectCell() : this((PdfFormXObject)null)
        {
        }

        public PdfFlowTableFormXObjectCell(PdfFormXObject content)
        {
            m_content = content;
            m_calcXObjectSize = new PdfSize();
        }

        /// <summary>
        /// Copies content, requested size, background, margins, borders and alignment from another
        /// cell. Margins and borders are new objects, so a split part can zero its own margin
        /// without changing the source.
        /// </summary>
        public PdfFlowTableFormXObjectCell(PdfFlowTableFormXObjectCell source)
        {
            m_content = source.m_content;
            m_contentWidth = source.m_contentWidth;
            m_contentHeight = source.m_contentHeight;
            Background = source.Background;

            InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

            if (source.Borders != null)
            {
                Borders = new PdfFlowContentBorders(source.Borders);
                // ToggleDatabase is copied only together with the borders; without borders it
                // keeps its default.
                ToggleDatabase = source.ToggleDatabase;
            }

            HorizontalAlign = source.HorizontalAlign;
            ListProcess = false;
            VerticalAlign = source.VerticalAlign;
            DisposeConfig = false;

            // The computed size is not copied, so the copy has none until its own size is
            // computed.
            m_calcXObjectSize = new PdfSize();
            ColSpan = source.ColSpan;
            RowSpan = source.RowSpan;
        }

        internal override bool HasSpecialContent
        {
            get { return false; }
        }

        public PdfFormXObject Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        public double FormXObjectWidth
        {
            get { return m_contentWidth; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("FormXObjectWidth");

                m_contentWidth = value;
            }
        }

        public double FormXObjectHeight
        {
            get { return m_contentHeight; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("FormXObjectHeight");

                m_contentHeight = value;
            }
        }

        /// <summary>
        /// Computes m_calcXObjectSize for a cell width; the two margin arguments are the left and
        /// right border half widths. The space for the XObject is the width less the inner left and
        /// right margins and both half widths. With both sizes requested, the width is capped to
        /// that space and the height kept as set. Otherwise the ratio fills in: a requested width
        /// is capped and the height follows; with neither, the XObject fills the space. Example:
        /// width 200, margins 5 and 5, half widths 1 and 1 gives 188, so a 400 by 200 XObject
        /// becomes 188 by 94.
        /// </summary>
        private void CalculateForWidth(double widthForCellHeight, double verticalMargins, double horizontalMargins)
        {

            if (widthForCellHeight != m_availableWidth)
            {
                m_availableWidth = widthForCellHeight;

                double availableContentWidth = widthForCellHeight - InnerMargins.Left - InnerMargins.Right - verticalMargins - horizontalMargins;


                if (m_contentWidth > 0 && m_contentHeight > 0)
                {
                    m_calcXObjectSize = new PdfSize(m_contentWidth > availableContentWidth ? availableContentWidth : m_contentWidth,
                        m_contentHeight);
                }
                else if (m_content != null)
                {
                    double currentAspectRatio = m_content.Width / m_content.Height;
                    if (m_contentWidth > 0)
                    {
                        m_calcXObjectSize = new PdfSize(m_contentWidth > availableContentWidth ? availableContentWidth : m_contentWidth, 0);
                        m_calcXObjectSize.Height = m_calcXObjectSize.Width / currentAspectRatio;
                    }
                    else if (m_contentHeight > 0)
                    {
                        // Example: requested height 150 with ratio 2 gives width 300; if only 188
                        // fits, the size becomes 188 by 94.
                        m_calcXObjectSize = new PdfSize(m_contentHeight * currentAspectRatio, m_contentHeight);
                        if (m_calcXObjectSize.Width > availableContentWidth)
                        {
                            m_calcXObjectSize.Width = availableContentWidth;
                            m_calcXObjectSize.Height = m_calcXObjectSize.Width / currentAspectRatio;
                        }
                    }
                    else
                    {
                        m_calcXObjectSize = new PdfSize(availableContentWidth, availableContentWidth / currentAspectRatio);
                    }
                }
            }
        }

        /// <summary>
        /// Full copy made by the copy constructor; the split code and PdfFlowTableRow.SplitMenu use
        /// it.
        /// </summary>
        internal override PdfFlowTableCell TestDialog()
        {
            return new PdfFlowTableFormXObjectCell(this);
        }

        /// <summary>
        /// The same copy with the XObject removed, so the part keeps its frame but draws no
        /// XObject.
        /// </summary>
        internal override PdfFlowTableCell RemoveForm()
        {
            PdfFlowTableFormXObjectCell newChunk = TestDialog() as PdfFlowTableFormXObjectCell;
            newChunk.m_content = null;
            return newChunk;
        }

        /// <summary>
        /// Returns the cell height for a width: computed XObject height plus top and bottom inner
        /// margins plus half of the top and bottom pen widths. The result is cached in cellHeight
        /// and recomputed only when the width changes. Example: XObject 94 high, margins 5 and 5,
        /// both pens 2 wide gives 94 + 10 + 1 + 1 = 106.
        /// </summary>
        internal override double DisableDisk(double widthForCellHeight)
        {
            
            if (this.widthForCellHeight != widthForCellHeight)
            {
                this.widthForCellHeight = widthForCellHeight;
                cellHeight = 0;
                PdfPen borderTop = CloseFile();
                double topBorderHalfWidth = borderTop != null ? borderTop.Width / 2 : 0;
                PdfPen borderRight = RebuildMethod();
                double rightBorderHalfWidth = borderRight != null ? borderRight.Width / 2 : 0;
                PdfPen borderBottom = CopyPciture();
                double bottomBorderHalfWidth = borderBottom != null ? borderBottom.Width / 2 : 0;
                PdfPen borderLeft = BuildSymbol();
                double leftBorderHalfWidth = borderLeft != null ? borderLeft.Width / 2 : 0;
                // The left and right half widths narrow the space available to the XObject.
                CalculateForWidth(widthForCellHeight, leftBorderHalfWidth, rightBorderHalfWidth);
                cellHeight = m_calcXObjectSize.Height + InnerMargins.Top + InnerMargins.Bottom +
                                  topBorderHalfWidth + bottomBorderHalfWidth;
            }

            return cellHeight;
        }

        /// <summary>
        /// Splits the cell in two at a page break and returns both parts. If the whole height is
        /// below freeHeight, the first part keeps the XObject and the second is an empty
        /// continuation. Otherwise the first part is empty and the XObject moves whole to the
        /// second part, because it is never cut. The first part loses its bottom margin, the second
        /// its top margin, and the empty part is flagged with AddDomain.
        /// </summary>
        internal override PdfFlowTableCell[] DisconnectMenuItem(double widthForCellHeight, double freeHeight)
        {
            PdfFlowTableFormXObjectCell splittedCell1 = null;
            PdfFlowTableFormXObjectCell splittedCell2 = this;

            if (DisableDisk(widthForCellHeight) < freeHeight)
            {
                splittedCell1 = new PdfFlowTableFormXObjectCell(this);
                splittedCell1.InnerMargins.Bottom = 0;
                splittedCell1.ColSpan = ColSpan;
                splittedCell1.RowSpan = RowSpan;

                splittedCell2 = new PdfFlowTableFormXObjectCell(this);
                splittedCell2.m_content = null;
                splittedCell2.InnerMargins.Top = 0;
                splittedCell2.ColSpan = ColSpan;
                splittedCell2.RowSpan = RowSpan;
                splittedCell2.AddDomain = true;
            }
            else
            {
                splittedCell1 = new PdfFlowTableFormXObjectCell(this);
                splittedCell1.m_content = null;
                splittedCell1.InnerMargins.Bottom = 0;
                splittedCell1.ColSpan = ColSpan;
                splittedCell1.RowSpan = RowSpan;
                splittedCell1.AddDomain = true;

                splittedCell2 = new PdfFlowTableFormXObjectCell(this);
                splittedCell2.InnerMargins.Top = 0;
                splittedCell2.ColSpan = ColSpan;
                splittedCell2.RowSpan = RowSpan;
            }

            if (splittedCell1 != null)
            {
                // Both parts share the original cell's structure element, so tagging from either
                // part goes under the same element.
                splittedCell1.StructureElement = structureElement;
            }

            if (splittedCell2 != null)
            {
                splittedCell2.StructureElement = structureElement;
            }

            return new PdfFlowTableCell[] {splittedCell1, splittedCell2};
        }


        /// <summary>
        /// Draws the cell: ChangeMenu first, then RemoveAspect with the four pens, then the
        /// XObject, so the XObject is painted after both calls. Its default position is the
        /// top-left corner inside the margins and border halves; the alignments from JoinPackage
        /// and Join for this row span can move it.
        /// </summary>
        internal override void RegisterComponent(PdfGraphics g, int rowSpan, double xLocation, double yLocation,
            double cellWidth, double cellHeight)
        {
            ChangeMenu(g, rowSpan, xLocation, yLocation, cellWidth, cellHeight);

            PdfPen borderTop = CloseFile();
            double topBorderHalfWidth = borderTop != null ? borderTop.Width / 2 : 0;
            PdfPen borderRight = RebuildMethod();
            double rightBorderHalfWidth = borderRight != null ? borderRight.Width / 2 : 0;
            PdfPen borderBottom = CopyPciture();
            double bottomBorderHalfWidth = borderBottom != null ? borderBottom.Width / 2 : 0;
            PdfPen borderLeft = BuildSymbol();
            double leftBorderHalfWidth = borderLeft != null ? borderLeft.Width / 2 : 0;

            RemoveAspect(g, borderTop, borderRight, borderBottom, borderLeft, xLocation, yLocation, cellWidth, cellHeight);

            if (m_content != null)
            {
                double alignedX = xLocation + InnerMargins.Left + leftBorderHalfWidth;
                double alignedY = yLocation + InnerMargins.Top + topBorderHalfWidth;

                PdfGraphicAlign horizontalAlign = JoinPackage(rowSpan);
                switch (horizontalAlign)
                {
                    case PdfGraphicAlign.Center:
                    {
                        // Centred on the whole cell width, ignoring margins: x 50, width 100 and
                        // an XObject 40 wide give 50 + 50 - 20 = 80.
                        alignedX = xLocation + cellWidth/2 - m_calcXObjectSize.Width/2;
                    }
                        break;
                    case PdfGraphicAlign.Far:
                    {
                        // Puts the XObject's right edge at the right margin plus the border half
                        // width.
                        alignedX = xLocation + cellWidth - InnerMargins.Right - rightBorderHalfWidth -
                                   m_calcXObjectSize.Width;
                    }
                        break;
                    case PdfGraphicAlign.Near:
                    {
                    }
                        break;
                }

                PdfGraphicAlign verticalAlign = Join(rowSpan);
                switch (verticalAlign)
                {
                    case PdfGraphicAlign.Center:
                    {
                        // Centred on the cellHeight passed in, which can be larger than the height
                        // this cell computed when the row is taller.
                        alignedY = yLocation + cellHeight/2 - m_calcXObjectSize.Height/2;
                    }
                        break;
                    case PdfGraphicAlign.Far:
                    {
                        alignedY = yLocation + cellHeight - InnerMargins.Bottom - bottomBorderHalfWidth -
                                   m_calcXObjectSize.Height;
                    }
                        break;
                    case PdfGraphicAlign.Near:
                    {
                    }
                        break;
                }

                // Element that wraps the drawn XObject, or null when the cell has no structure
                // element.
                PdfStructureElement beginWriteStructureElement = null;

                if (structureElement != null)
                {
                    // An element already on the XObject is reused and nothing is begun here;
                    // otherwise a new Figure element is begun on g before drawing, so the drawing
                    // falls inside it.
                    if (m_content.StructureElement != null)
                    {
                        beginWriteStructureElement = m_content.StructureElement;
                    }
                    else
                    {
                        beginWriteStructureElement = new PdfStructureElement("Figure");
                        beginWriteStructureElement.ActualText = "Form XObject";
                        beginWriteStructureElement.AlternateDescription = "Form XObject";
                        g.BeginStructureElement(beginWriteStructureElement);
                    }

                    // In both cases the element becomes a child of the cell's element.
                    structureElement.AppendChild(beginWriteStructureElement);
                }


                g.DrawFormXObject(m_content, alignedX, alignedY, m_calcXObjectSize.Width, m_calcXObjectSize.Height);

                if (beginWriteStructureElement != null)
                {
                    // The bounding box is added only when the graphics target is a page, because
                    // the rectangle is converted through that page.
                    PdfPage page = g.SplitMenu as PdfPage;
                    if (page != null)
                    {
                        PdfStandardRectangle bbox = page.ConvertVisualRectangleToStandardRectangle(
                            new PdfVisualRectangle(alignedX, alignedY, m_calcXObjectSize.Width, m_calcXObjectSize.Height));
                        PdfStructureElementAttribute attribute = new PdfStructureElementAttribute();
                        // Stored under BBox in a new attribute, which is added to any attributes
                        // the element already has.
                        attribute.CosDictionary[PdfNames.BBox] = (Core.Cos.PdfCosObject)bbox.CosArray;

                        if (beginWriteStructureElement.Attributes == null)
                        {
                            beginWriteStructureElement.Attributes = new PdfStructureElementAttributeCollection();
                        }

                        beginWriteStructureElement.Attributes.Add(attribute);
                    }

                    // Ends only an element begun above, keeping begin and end calls paired.
                    if (m_content.StructureElement == null)
                    {
                        g.EndStructureElement();
                    }
                }
            }
        }
    }
}
