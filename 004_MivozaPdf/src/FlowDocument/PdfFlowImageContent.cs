/*
 * Lays out and draws a single image as flow content, sized in points, as percentages of the
 * available area, or fitted so that its aspect ratio is kept. ViewMemory computes three rectangles
 * (the image, the image plus inner margins, and that box plus outer margins) and returns 1 when
 * the image is placed or -1 when it is rejected. GetContentHeight and CopyPciture reset the
 * attempt counter with BuildSymbol, run one layout, then reset the counter again. JoinPackage
 * draws from the rectangles that ViewMemory filled, and Join puts the image into the tagged
 * structure.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents image content.
    /// </summary>
    public class PdfFlowImageContent : PdfFlowContent
    {
        PdfImage m_Image;

        /// <summary>
        /// Result of the latest ViewMemory call: 1 when the image was placed, -1 when it was
        /// rejected.
        /// </summary>
        int m_LayoutResult;
        /// <summary>
        /// Number of ViewMemory calls since the last reset. An oversize image is rejected only on
        /// the first call, so later attempts place it even when it is too large.
        /// </summary>
        int m_LayoutCount;
        /// <summary>
        /// When true, ImageWidth and ImageHeight are percentages of the width and height passed to
        /// ViewMemory rather than points.
        /// </summary>
        bool m_SizeIsRelative;
        double m_ImageWidth;
        double m_ImageHeight;


        PdfGraphicAlign m_HorizontalAlign;
        PdfGraphicAlign m_VerticalAlign;


        /// <summary>
        /// Creates new instance of flow image content with according to specified image.
        /// </summary>
        /// <param name="image">Image that will be displayed.</param>
        public PdfFlowImageContent(PdfImage image)
            : this(image, 0, 0)
        {
        }


        /// <summary>
        /// Creates new instance of flow image content with specified image and defined size.
        /// Both image width and image height may be 0 which means no width or height is used respective.
        /// When one of image dimensions is 0 then the image aspect ratio is preserved.
        /// </summary>
        /// <param name="image">Image that will be displayed.</param>
        /// <param name="imageWidth">Image width.</param>
        /// <param name="imageHeight">Image height.</param>
        public PdfFlowImageContent(PdfImage image, double imageWidth, double imageHeight)
        {
            if (image == null)
            { throw new ArgumentNullException("image"); }

            m_Image = image;
            m_ImageWidth = imageWidth;
            m_ImageHeight = imageHeight;

            m_LayoutCount = 0;
            m_SizeIsRelative = false;

            m_HorizontalAlign = PdfGraphicAlign.Near;
            m_VerticalAlign = PdfGraphicAlign.Near;
        }


        /// <summary>
        /// Gets or sets whether image size is relative to available space in percents (ranging from 0 to 100%).
        /// </summary>
        public bool SizeIsRelativeToAvailableSpace
        {
            get { return m_SizeIsRelative; }
            set { m_SizeIsRelative = value; }
        }


        /// <summary>
        /// Gets or sets image width. Value must not be negative. When value is 0 no image width is used.
        /// When ImageWidth and ImageHeight is 0 then the image size is preserved as the width in points equals image
        /// width in pixels. Default value is 0.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Image width is negative.</exception>
        public double ImageWidth
        {
            get { return m_ImageWidth; }
            set
            {
                if (value < 0)
                { throw new ArgumentOutOfRangeException("Width"); }

                m_ImageWidth = value;
            }
        }


        /// <summary>
        /// Gets or sets image height. Value must not be negative. When value is 0 no image height is used.
        /// When ImageWidth and ImageHeight is 0 then the image size is preserved as the width in points equals image
        /// width in pixels. Default value is 0.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The image height is negative.</exception>
        public double ImageHeight
        {
            get { return m_ImageHeight; }
            set
            {
                if (value < 0)
                { throw new ArgumentOutOfRangeException("Height"); }
                m_ImageHeight = value;
            }
        }


        /// <summary>
        /// Gets or sets horizontal align. Default value is near.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get { return m_HorizontalAlign; }
            set { m_HorizontalAlign = value; }
        }


        /// <summary>
        /// Gets or sets vertical alightn. Default value is near.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get { return m_VerticalAlign; }
            set { m_VerticalAlign = value; }
        }

        /// <summary>
        /// Gets a height of the paragraph based on content width.
        /// </summary>
        /// <param name="width">Available width.</param>
        /// <returns>Paragraph height based on content width.</returns>
        public override double GetContentHeight(double width)
        {
            // The result is cached per width. A repeat call with the same width returns the stored
            // height without laying out again.
            if (widthForContentHeight != width)
            {
                widthForContentHeight = width;

                double usedHeight = 0;

                PdfVisualRectangle[] rectangles = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

                BuildSymbol();

                // The very large height leaves the width as the only limit, so with both
                // dimensions 0 the image is fitted to the width. The returned value is the outer
                // rectangle's height, which vertical Center or Far alignment does not change.
                int layoutResult = ViewMemory(0, 0, width, 999999999, rectangles, ref usedHeight);

                // Resets the counter so that the next layout attempt counts as a first one again.
                m_LayoutCount = 0;

                contentHeight = rectangles[2].Height;
            }
            return contentHeight;
        }

        internal override PdfGraphicAlign GetHorizontalAlign()
        {
            return m_HorizontalAlign;
        }

        internal override PdfFlowContent[] CopyPciture(double width, double height)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];

            double usedHeight = 0;

            PdfVisualRectangle[] rectangles = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

            BuildSymbol();

            // After BuildSymbol this is the first attempt. An image wider than width, or taller
            // than height once its top margins are added, therefore returns -1.
            int layoutResult = ViewMemory(0, 0, width, height, rectangles, ref usedHeight);

            m_LayoutCount = 0;

            // Image content is never split. When it fits, the whole item goes in the first slot
            // with nothing left over; otherwise the whole item moves to the second slot. For
            // example, a 300-point-high image with zero top margins, laid out in 200 points of
            // height, comes back as {null, this}.
            if (layoutResult == 1)
            {
                result[0] = this;
                result[1] = null;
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
            m_LayoutCount = 0;
        }

        internal override int ViewMemory(double x, double y, double width, double height, PdfVisualRectangle[] rectangles, ref double usedHeight)
        {
            PdfPoint imageLocation = new PdfPoint();
            PdfSize imageSize = new PdfSize();

            PdfPoint borderLocation = new PdfPoint();
            PdfSize borderSize = new PdfSize();

            usedHeight = 0;

            m_LayoutCount++;

            // The 1.0 factor makes the division floating point. A 200 by 100 pixel image gives a
            // ratio of 2.
            double aspectRatio = m_Image.Width * 1.0 / m_Image.Height;

            // Neither size is set, so the image is fitted inside the area left after inner and
            // outer margins, keeping its aspect ratio. With ratio 2 and 300 by 100 available,
            // fitHeight is 150, which exceeds 100, so the image becomes 200 by 100.
            if (m_ImageWidth == 0 && m_ImageHeight == 0)
            {
                double availableWidth = width - InnerMargins.Left - InnerMargins.Right - OuterMargins.Left - OuterMargins.Right;
                double availableHeight = height - InnerMargins.Top - InnerMargins.Bottom - OuterMargins.Top - OuterMargins.Bottom;

                imageSize.Width = availableWidth;
                imageSize.Height = availableHeight;

                double fitHeight = availableWidth / aspectRatio;
                if (fitHeight > availableHeight)
                {
                    imageSize.Width = availableHeight * aspectRatio;
                }
                else
                {
                    imageSize.Height = fitHeight;
                }
            }
            else
            {
                // Relative sizes scale the given area, so ImageWidth 50 with width 400 gives 200
                // points. Margins are not subtracted here.
                if (m_SizeIsRelative)
                {
                    imageSize.Width = width * m_ImageWidth / 100.0;
                    imageSize.Height = height * m_ImageHeight / 100.0;
                }
                else
                {
                    imageSize.Width = m_ImageWidth;
                    imageSize.Height = m_ImageHeight;
                }

                // A zero dimension is derived from the other through the aspect ratio: width 200
                // with ratio 2 gives height 100. When neither is 0, both given values are used and
                // the ratio may change.
                if (m_ImageHeight == 0)
                {
                    imageSize.Height = imageSize.Width / aspectRatio;
                }
                else if (m_ImageWidth == 0)
                {
                    imageSize.Width = imageSize.Height * aspectRatio;
                }
            }

            m_LayoutResult = 1;

            // The width test counts all horizontal margins. The height test, reached only when the
            // width fits, counts the image height and the top margins only. Either rejection
            // applies only on the first attempt.
            if (imageSize.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right > width)
            {
                if (m_LayoutCount == 1)
                { m_LayoutResult = -1; }
            }
            else if (imageSize.Height + InnerMargins.Top + OuterMargins.Top > height && m_LayoutCount == 1)
            { m_LayoutResult = -1; }

            // On rejection the border size and the locations stay as created; only imageSize has
            // been computed.
            if (m_LayoutResult == 1)
            {
                borderSize.Width = imageSize.Width + InnerMargins.Left + InnerMargins.Right;
                borderSize.Height = imageSize.Height + InnerMargins.Top + InnerMargins.Bottom;

                switch (m_HorizontalAlign)
                {
                    case PdfGraphicAlign.Near:
                        imageLocation.X = OuterMargins.Left + InnerMargins.Left;
                        break;

                    case PdfGraphicAlign.Center:
                        // Centering uses the full width without subtracting margins, then is
                        // clamped so the image never starts left of the combined left margins.
                        imageLocation.X = (width - imageSize.Width) / 2;

                        if (imageLocation.X < InnerMargins.Left + OuterMargins.Left)
                        { imageLocation.X = InnerMargins.Left + OuterMargins.Left; }
                        break;

                    case PdfGraphicAlign.Far:
                        // Far puts the image's right edge at the right margins. Nothing clamps it
                        // when the image is wider than the space.
                        imageLocation.X = width - imageSize.Width - InnerMargins.Right - OuterMargins.Right;
                        break;
                }

                switch (m_VerticalAlign)
                {
                    case PdfGraphicAlign.Near:
                        imageLocation.Y = OuterMargins.Top + InnerMargins.Top;
                        // Near uses only the image height plus all vertical margins, while Center
                        // and Far use the whole height passed in.
                        usedHeight = imageSize.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
                        break;

                    case PdfGraphicAlign.Center:
                        imageLocation.Y = (height - imageSize.Height) / 2;

                        if (imageLocation.Y < InnerMargins.Top + OuterMargins.Top)
                        { imageLocation.Y = InnerMargins.Top + OuterMargins.Top; }

                        usedHeight = height;
                        break;

                    case PdfGraphicAlign.Far:
                        imageLocation.Y = height - imageSize.Height - InnerMargins.Bottom - OuterMargins.Bottom;

                        usedHeight = height;
                        break;
                }

                // The border box starts the inner margins before the image, so rectangles[1]
                // encloses the image plus its padding.
                borderLocation.X = imageLocation.X - InnerMargins.Left;
                borderLocation.Y = imageLocation.Y - InnerMargins.Top;
            }

            // All three rectangles are offset by x and y. rectangles[0] is the image,
            // rectangles[1] is the border box used for the background, and rectangles[2] is that
            // box grown by the outer margins.
            rectangles[0].Left = x + imageLocation.X;
            rectangles[0].Top = y + imageLocation.Y;
            rectangles[0].Width = imageSize.Width;
            rectangles[0].Height = imageSize.Height;

            rectangles[1].Left = x + borderLocation.X;
            rectangles[1].Top = y + borderLocation.Y;
            rectangles[1].Width = borderSize.Width;
            rectangles[1].Height = borderSize.Height;

            rectangles[2].Left = x + borderLocation.X - OuterMargins.Left;
            rectangles[2].Top = y + borderLocation.Y - OuterMargins.Top;
            rectangles[2].Width = borderSize.Width + OuterMargins.Left + OuterMargins.Right;
            rectangles[2].Height = borderSize.Height + OuterMargins.Top + OuterMargins.Bottom;

            return m_LayoutResult;
        }

        internal override void JoinPackage(PdfGraphics graphics, double x, double y, double width, double height, PdfVisualRectangle[] rectangles)
        {

            // The graphics object is cast to page graphics to reach the page that is passed to the
            // draw callbacks.
            OnBeforeContentDraw((graphics as PdfPageGraphics).SplitMenu as PdfPage, rectangles);

            // The background is drawn as artifact marked content, which keeps it out of the
            // logical structure.
            if (Background != null)
            {
                graphics.BeginArtifactMarkedContent();
                graphics.DrawRectangle(Background, rectangles[1].Left, rectangles[1].Top, rectangles[1].Width, rectangles[1].Height);
                graphics.EndMarkedContent();
            }

            if (structureElement != null)
            {
                if (structureElement.GenerateMarkedContentSequence)
                {
                    graphics.BeginStructureElement(structureElement);
                }

                // When the element's children is an object reference, the image is mapped to the
                // element in the document's structure tree, and the reference records the page the
                // image is drawn on.
                PdfObjectReference objectReference = structureElement.Children as PdfObjectReference;
                if (objectReference != null)
                {
                    (graphics.SplitMenu as PdfPage).Document.StructureTree.MapObjectReference(m_Image, structureElement);
                    objectReference.Page = graphics.SplitMenu as PdfPage;
                }
            }

            PdfSize drawnSize = graphics.DrawImage(m_Image, rectangles[0].Left, rectangles[0].Top, rectangles[0].Width, rectangles[0].Height);

            if (structureElement != null)
            {
                if (structureElement.GenerateMarkedContentSequence)
                {
                    graphics.EndStructureElement();
                }
            }

            OnAfterContentDraw((graphics as PdfPageGraphics).SplitMenu as PdfPage, rectangles);
        }

        internal override void Join(PdfStructureElement parent)
        {
            // The image's own element is preferred. A new Figure element is created only when
            // neither exists.
            if (structureElement == null)
            { structureElement = m_Image.StructureElement; }

            if (structureElement == null)
            { structureElement = new PdfStructureElement("Figure"); }

            // When the element differs from the image's own, the image's element is nested under
            // it. When both are the same object, appending would make the element its own child,
            // so that step is skipped.
            if (structureElement != m_Image.StructureElement && m_Image.StructureElement != null)
            { structureElement.AppendChild(m_Image.StructureElement); }

            parent.AppendChild(structureElement);
        }
    }
}
