/*
 * Lays out and draws a table cell that holds one raster image. DisableDisk derives the cell height
 * from a column width by sizing the image to fit inside the inner margins and border half widths.
 * DisconnectMenuItem moves the image whole to one side of a page break. RegisterComponent draws
 * the cell and then places the image according to its alignment. m_calcImageSize is shared between
 * layout and drawing, so the height must be computed for the final width before drawing. A tagged
 * cell wraps the image in a figure element that carries its bounding box.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableImageCell : PdfFlowTableCell
    {
        /// <summary>
        /// Image drawn in the cell; null means RegisterComponent calls ChangeMenu and RemoveAspect
        /// but draws no image, and empty split parts get it cleared.
        /// </summary>
        private PdfImage m_content;
        /// <summary>
        /// Requested width; 0 means not set, and the image's width/height ratio then fills in the
        /// missing side.
        /// </summary>
        private double m_imageWidth;
        private double m_imageHeight;
        /// <summary>
        /// Image size computed for the last width; read by DisableDisk for the height and by
        /// RegisterComponent for placement.
        /// </summary>
        private PdfSize m_calcImageSize;
        /// <summary>
        /// Width that m_calcImageSize belongs to; CalculateForWidth does nothing when it receives
        /// the same width again.
        /// </summary>
        private double m_availableWidth;

        /// <summary>
        /// The cast picks the image overload for the null argument.
        /// </summary>
        public PdfFlowTableImageCell() : this((PdfImage)null)
        {
        }

        public PdfFlowTableImageCell(PdfImage content)
        {
            m_content = content;
            m_calcImageSize = new PdfSize();
        }

        /// <summary>
        /// Copies content, requested size, background, margins, borders, alignment and spans.
        /// Margins and borders are duplicated so each copy can change its own.
        /// </summary>
        public PdfFlowTableImageCell(PdfFlowTableImageCell source)
        {
            m_content = source.m_content;
            m_imageWidth = source.ImageWidth;
            m_imageHeight = source.m_imageHeight;
            Background = source.Background;

            InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

            if (source.Borders != null)
            {
                Borders = new PdfFlowContentBorders(source.Borders);
                // Copied only when the source has borders.
                ToggleDatabase = source.ToggleDatabase;
            }

            HorizontalAlign = source.HorizontalAlign;
            ListProcess = false;
            VerticalAlign = source.VerticalAlign;
            DisposeConfig = false;
            // Unlike the form XObject cell, the computed size is carried into the copy.
            m_calcImageSize = new PdfSize(source.m_calcImageSize.Width, source.m_calcImageSize.Height);
            ColSpan = source.ColSpan;
            RowSpan = source.RowSpan;
        }

        internal override bool HasSpecialContent
        {
            get { return false; }
        }

        public PdfImage Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        public double ImageWidth
        {
            get { return m_imageWidth; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageWidth");

                m_imageWidth = value;
            }
        }

        public double ImageHeight
        {
            get { return m_imageHeight; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageHeight");

                m_imageHeight = value;
            }
        }

        /// <summary>
        /// Fits the image into a width; the margin arguments are the left and right border half
        /// widths. Space = width - inner left - inner right - both half widths. If both sizes are
        /// requested, the width is capped to the space and the height stays as requested, so the
        /// ratio can change. Otherwise the ratio fills in the missing side after capping. With no
        /// request the image takes the full space: width 300, margins 10 and 10, no borders gives
        /// 280, and a 640 by 480 image becomes 280 by 210.
        /// </summary>
        private void CalculateForWidth(double widthForCellHeight, double verticalMargins, double horizontalMargins)
        {

            if (widthForCellHeight != m_availableWidth)
            {
                m_availableWidth = widthForCellHeight;

                double availableContentWidth = widthForCellHeight - InnerMargins.Left - InnerMargins.Right - verticalMargins - horizontalMargins;


                if (m_imageWidth > 0 && m_imageHeight > 0)
                {
                    m_calcImageSize = new PdfSize(m_imageWidth > availableContentWidth ? availableContentWidth : m_imageWidth,
                        m_imageHeight);
                }
                else if (m_content != null)
                {
                    // The casts make this a floating-point division even if the image's sizes are
                    // integers.
                    double currentAspectRatio = (double)m_content.Width / (double)m_content.Height;
                    if (m_imageWidth > 0)
                    {
                        m_calcImageSize = new PdfSize(m_imageWidth > availableContentWidth ? availableContentWidth : m_imageWidth, 0);
                        m_calcImageSize.Height = m_calcImageSize.Width / currentAspectRatio;
                    }
                    else if (m_imageHeight > 0)
                    {
                        // Example: height 120 with ratio 4/3 gives width 160; if the space is 150,
                        // the size becomes 150 by 112.5.
                        m_calcImageSize = new PdfSize(m_imageHeight * currentAspectRatio, m_imageHeight);
                        if (m_calcImageSize.Width > availableContentWidth)
                        {
                            m_calcImageSize.Width = availableContentWidth;
                            m_calcImageSize.Height = m_calcImageSize.Width / currentAspectRatio;
                        }
                    }
                    else
                    {
                        m_calcImageSize = new PdfSize(availableContentWidth, availableContentWidth / currentAspectRatio);
                    }
                }
            }
        }

        /// <summary>
        /// Full copy of this cell through the copy constructor.
        /// </summary>
        internal override PdfFlowTableCell TestDialog()
        {
            return new PdfFlowTableImageCell(this);
        }

        /// <summary>
        /// Copy without the image, keeping the frame of the cell.
        /// </summary>
        internal override PdfFlowTableCell RemoveForm()
        {
            PdfFlowTableImageCell newChunk = TestDialog() as PdfFlowTableImageCell;
            newChunk.m_content = null;
            return newChunk;
        }

        /// <summary>
        /// Returns the computed image height plus the top and bottom inner margins and half of the
        /// top and bottom pen widths, cached in cellHeight until the width changes. Example: image
        /// 210 high, margins 4 and 4, 1-wide pens gives 210 + 8 + 0.5 + 0.5 = 219.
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
                // The left and right half widths reduce the space the image may take.
                CalculateForWidth(widthForCellHeight, leftBorderHalfWidth, rightBorderHalfWidth);
                cellHeight = m_calcImageSize.Height + InnerMargins.Top + InnerMargins.Bottom +
                                  topBorderHalfWidth + bottomBorderHalfWidth;
            }

            return cellHeight;
        }

        /// <summary>
        /// Splits at a page break into two parts. If the whole cell fits below freeHeight, the
        /// image stays in the first part and the second is empty; if not, the first part is empty
        /// and the image goes to the second, never cut in two. The first part loses its bottom
        /// margin and the second its top margin; the empty part is marked with AddDomain.
        /// </summary>
        internal override PdfFlowTableCell[] DisconnectMenuItem(double widthForCellHeight, double freeHeight)
        {
            PdfFlowTableImageCell splittedCell1 = null;
            PdfFlowTableImageCell splittedCell2 = this;

            if (DisableDisk(widthForCellHeight) < freeHeight)
            {
                splittedCell1 = new PdfFlowTableImageCell(this);
                splittedCell1.InnerMargins.Bottom = 0;
                splittedCell1.ColSpan = ColSpan;
                splittedCell1.RowSpan = RowSpan;

                splittedCell2 = new PdfFlowTableImageCell(this);
                splittedCell2.m_content = null;
                splittedCell2.InnerMargins.Top = 0;
                splittedCell2.ColSpan = ColSpan;
                splittedCell2.RowSpan = RowSpan;
                splittedCell2.AddDomain = true;
            }
            else
            {
                splittedCell1 = new PdfFlowTableImageCell(this);
                splittedCell1.m_content = null;
                splittedCell1.InnerMargins.Bottom = 0;
                splittedCell1.ColSpan = ColSpan;
                splittedCell1.RowSpan = RowSpan;
                splittedCell1.AddDomain = true;

                splittedCell2 = new PdfFlowTableImageCell(this);
                splittedCell2.InnerMargins.Top = 0;
                splittedCell2.ColSpan = ColSpan;
                splittedCell2.RowSpan = RowSpan;
            }

            if (splittedCell1 != null)
            {
                // Both parts point to the original structure element so their content is tagged in
                // one place.
                splittedCell1.StructureElement = structureElement;
            }

            if (splittedCell2 != null)
            {
                splittedCell2.StructureElement = structureElement;
            }

            return new PdfFlowTableCell[] {splittedCell1, splittedCell2};
        }


        /// <summary>
        /// Draws the cell, calling ChangeMenu and RemoveAspect before the image so the image is
        /// painted after them. The image starts at the top-left inside the margins and border
        /// halves and is moved by the alignments returned for this row span.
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
                        // Centred on the full cell width: x 0, width 200 and an image 80 wide give
                        // 100 - 40 = 60.
                        alignedX = xLocation + cellWidth/2 - m_calcImageSize.Width/2;
                    }
                        break;
                    case PdfGraphicAlign.Far:
                    {
                        // Right edge of the image sits at the right margin plus the border half
                        // width.
                        alignedX = xLocation + cellWidth - InnerMargins.Right - rightBorderHalfWidth -
                                   m_calcImageSize.Width;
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
                        // Centred on the row height passed in, not on this cell's own computed
                        // height.
                        alignedY = yLocation + cellHeight/2 - m_calcImageSize.Height/2;
                    }
                        break;
                    case PdfGraphicAlign.Far:
                    {
                        alignedY = yLocation + cellHeight - InnerMargins.Bottom - bottomBorderHalfWidth -
                                   m_calcImageSize.Height;
                    }
                        break;
                    case PdfGraphicAlign.Near:
                    {
                    }
                        break;
                }

                PdfStructureElement beginWriteStructureElement = null;

                if (structureElement != null)
                {
                    // Reuses an element already on the image; otherwise a Figure element is
                    // created and begun before drawing so the image content is inside it.
                    if (m_content.StructureElement != null)
                    {
                        beginWriteStructureElement = m_content.StructureElement;
                    }
                    else
                    {
                        beginWriteStructureElement = new PdfStructureElement("Figure");
                        beginWriteStructureElement.ActualText = "Image";
                        beginWriteStructureElement.AlternateDescription = "Image";
                        g.BeginStructureElement(beginWriteStructureElement);
                    }
                    // Linked under the cell's element either way.
                    structureElement.AppendChild(beginWriteStructureElement);
                }

                PdfSize writtenSize = g.DrawImage(m_content, alignedX, alignedY, m_calcImageSize.Width,
                    m_calcImageSize.Height);

                if (beginWriteStructureElement != null)
                {
                    // The BBox is only written when drawing to a page, which converts the visual
                    // rectangle to standard coordinates.
                    PdfPage page = g.SplitMenu as PdfPage;
                    if (page != null)
                    {
                        PdfStandardRectangle bbox = page.ConvertVisualRectangleToStandardRectangle(
                            new PdfVisualRectangle(alignedX, alignedY, m_calcImageSize.Width, m_calcImageSize.Height));
                        PdfStructureElementAttribute attribute = new PdfStructureElementAttribute();
                        // Added as a new attribute next to any attributes the element already has.
                        attribute.CosDictionary[PdfNames.BBox] = (Core.Cos.PdfCosObject)bbox.CosArray;

                        if (beginWriteStructureElement.Attributes == null)
                        {
                            beginWriteStructureElement.Attributes = new PdfStructureElementAttributeCollection();
                        }

                        beginWriteStructureElement.Attributes.Add(attribute);
                    }

                    // Closes the element only if it was begun here, pairing with
                    // BeginStructureElement.
                    if (m_content.StructureElement == null)
                    {
                        g.EndStructureElement();
                    }
                }
            }
        }
    }
}
