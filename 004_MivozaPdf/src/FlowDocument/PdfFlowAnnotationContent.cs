/*
 * Lays out a PDF annotation as one block inside a flow document and then places it on a page.
 * ViewMemory works out the annotation's size. It uses the annotation's own rectangle, or the
 * requested width and height, either absolute or as a percentage of the available space, with a
 * zero side derived from the aspect ratio. It then aligns the block and fills three nested
 * rectangles: the content, the content plus inner margins, and that plus outer margins.
 * GetContentHeight and CopyPciture both call BuildSymbol first and then ViewMemory, so each
 * measurement starts with a zeroed request counter. JoinPackage uses the rectangles from
 * ViewMemory to draw the background, add the annotation to the page and link it to the structure
 * element that Join creates.
 */
using System;
using System.IO;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents PDF flow document annotation content.
    /// </summary>
    public class PdfFlowAnnotationContent : PdfFlowContent
    {
        /// <summary>
        /// The annotation that is placed; the constructor rejects null, so it is never null.
        /// </summary>
        PdfAnnotation annotation;

        /// <summary>
        /// Result of the last ViewMemory call: 1 when the content is placed, -1 when it overflows
        /// on the first request.
        /// </summary>
        int status;

        /// <summary>
        /// Number of ViewMemory calls since the last reset; only the first call can report an
        /// overflow.
        /// </summary>
        int requestCount;

        /// <summary>
        /// When true, width and height are percentages of the container size rather than absolute
        /// units.
        /// </summary>
        bool sizeRelativeAvailableSpace;

        /// <summary>
        /// Zero means the width is derived from the height through the annotation's aspect ratio;
        /// zero for both width and height means the annotation's own size is used.
        /// </summary>
        double width;

        /// <summary>
        /// Zero means the height is derived from the width through the aspect ratio.
        /// </summary>
        double height;

        PdfGraphicAlign horizontalAlign;

        PdfGraphicAlign verticalAlign;

        /// <summary>
        /// Initializes new instance of PdfFlowAnnotationContent class.
        /// </summary>
        /// <param name="annotation">Annotation to be used as flow document content.</param>
        public PdfFlowAnnotationContent(PdfAnnotation annotation)
            : this(annotation, 0.0d, 0.0d)
        {

        }

        /// <summary>
        /// Initializes new instance of PdfFlowAnnotationContent class.
        /// </summary>
        /// <param name="annotation">Annotation to be used as flow document content.</param>
        /// <param name="width">Width to be used to scale annotation.</param>
        /// <param name="height">Height to be used to scale annotation.</param>
        public PdfFlowAnnotationContent(PdfAnnotation annotation, double width, double height)
        {
            // A null annotation is rejected here, so later code can dereference it without checks.
            if (annotation == null)
            {
                throw new ArgumentNullException("annotation");
            }

            this.annotation = annotation;

            this.width = width;

            this.height = height;

            this.requestCount = 0;

            this.sizeRelativeAvailableSpace = false;

            this.horizontalAlign = PdfGraphicAlign.Near;

            this.verticalAlign = PdfGraphicAlign.Near;
        }

        /// <summary>
        /// Gets or sets a value indicating whether annotation size is relative to available space.
        /// </summary>
        public bool SizeIsRelativeToAvailableSpace
        {
            get
            {
                return this.sizeRelativeAvailableSpace;
            }

            set
            {
                this.sizeRelativeAvailableSpace = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation width.
        /// </summary>
        public double AnnotationWidth
        {
            get
            {
                return this.width;
            }

            set
            {
                // Negative sizes are rejected; zero stays allowed because it selects the derived
                // or natural size.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("AnnotationWidth");
                }

                this.width = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation height.
        /// </summary>
        public double AnnotationHeight
        {
            get
            {
                return this.height;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("AnnotationHeight");
                }

                this.height = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal align of paragraph inside available space.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get
            {
                return this.horizontalAlign;
            }

            set
            {
                this.horizontalAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical align of paragraph inside available space.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get
            {
                return this.verticalAlign;
            }

            set
            {
                this.verticalAlign = value;
            }
        }

        /// <summary>
        /// Gets the image height in device-independent units (1/72 inch) for the specified width.
        /// </summary>
        /// <param name="width">The width in device-independent units (1/72 inch).</param>
        /// <returns>Content height in device-independent units (1/72 inch).</returns>
        public override double GetContentHeight(double width)
        {
            // The height is cached per width and is recomputed only when a different width is
            // asked for.
            if (this.widthForContentHeight != width)
            {
                this.widthForContentHeight = width;

                double split = 0.0d;

                PdfVisualRectangle[] rects = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle(), };

                this.BuildSymbol();

                // The near-unbounded height means only the width check can fail here. If the
                // content is too wide, ViewMemory returns -1, leaves the sizes at zero, and only
                // the outer margins count toward the height.
                int retVal = this.ViewMemory(0, 0, width, 9.99999999E8, rects, ref split);

                // The counter is reset so that a later layout call is treated as a first request
                // again.
                this.requestCount = 0;

                // The outer rectangle is used. For example, content 100 high with inner top and
                // bottom margins of 2 and outer top and bottom margins of 3 gives 100 + 4 + 6 =
                // 110.
                this.contentHeight = rects[2].Height;
            }

            return this.contentHeight;
        }

        /// <summary>
        /// Splits content to fit specified rectangle.
        /// </summary>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle eight.</param>
        /// <returns>Splitted content.</returns>
        internal override PdfFlowContent[] CopyPciture(double width, double height)
        {
            // Slot 0 holds what fits in the rectangle and slot 1 what does not; the content is
            // never divided, so exactly one slot holds this instance.
            PdfFlowContent[] split = new PdfFlowContent[2];

            double remainingHeight = 0.0d;

            PdfVisualRectangle[] rects = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle(), };

            this.BuildSymbol();

            int retVal = this.ViewMemory(0, 0, width, height, rects, ref remainingHeight);

            this.requestCount = 0;

            // A status of 1 means the whole annotation fits; any other status puts it entirely in
            // the second slot.
            if (retVal == 1)
            {
                split[0] = this;

                split[1] = null;
            }
            else
            {
                split[0] = null;

                split[1] = this;
            }

            return split;
        }

        internal override void BuildSymbol()
        {
            // Resets the counter so the next ViewMemory call counts as a first request and can
            // report an overflow.
            this.requestCount = 0;
        }

        /// <summary>
        /// Computes size, alignment and fit against the container and writes three rectangles in
        /// container coordinates: [0] content, [1] content plus inner margins, [2] the full outer
        /// box. It returns 1 or -1, and sets remainingHeight to the vertical space used.
        /// </summary>
        internal override int ViewMemory(double containerLeft, double containerTop, double containerWidth, double containerHeight, PdfVisualRectangle[] containerAvailable, ref double remainingHeight)
        {
            PdfPoint contentLocation = new PdfPoint();

            PdfSize contentSize = new PdfSize();

            PdfPoint containerLocation = new PdfPoint();

            PdfSize containerSize = new PdfSize();

            remainingHeight = 0.0d;

            this.requestCount++;

            // Width-to-height ratio of the annotation's own rectangle; for example, 200 by 50
            // gives 4.
            double ratio = (double)this.annotation.VisualRectangle.Width * 1d / this.annotation.VisualRectangle.Height;

            if (this.width == 0.0d && this.height == 0.0d)
            {
                contentSize.Width = (double)this.annotation.VisualRectangle.Width;

                contentSize.Height = (double)this.annotation.VisualRectangle.Height;
            }
            else
            {
                // In relative mode, a container 400 wide with width 50 gives a content width of
                // 400 * 50 / 100 = 200.
                if (this.sizeRelativeAvailableSpace)
                {
                    contentSize.Width = containerWidth * this.width / 100.0d;

                    contentSize.Height = containerHeight * this.height / 100.0d;
                }
                else
                {
                    contentSize.Width = this.width;

                    contentSize.Height = this.height;
                }

                // A zero height is derived from the width. With width 200 and ratio 4, the height
                // becomes 50. A zero width is derived the same way, by multiplying the height by
                // the ratio.
                if (this.height == 0.0d)
                {
                    contentSize.Height = contentSize.Width / ratio;
                }
                else if (this.width == 0.0d)
                {
                    contentSize.Width = contentSize.Height * ratio;
                }
            }

            // The content is assumed to fit until one of the checks below fails.
            status = 1;

            if (contentSize.Width + this.InnerMargins.Left + this.InnerMargins.Right + this.OuterMargins.Left + this.OuterMargins.Right > containerWidth)
            {
                // Overflow is reported only on the first request since the last reset; from the
                // second request on, the annotation is placed even if it does not fit.
                if (this.requestCount == 1)
                {
                    status = -1;
                }
            }
            else
            {
                // Only the top inner and outer margins are counted against the container height in
                // this check.
                if (contentSize.Height + this.InnerMargins.Top + this.OuterMargins.Top > containerHeight)
                {
                    if (this.requestCount == 1)
                    {
                        status = -1;
                    }
                }
            }

            // Positions and the box size are computed only on success; on -1 they stay zero, so
            // rectangles [0] and [1] start at the container origin.
            if (status == 1)
            {
                containerSize.Width = contentSize.Width + this.InnerMargins.Left + this.InnerMargins.Right;

                containerSize.Height = contentSize.Height + this.InnerMargins.Top + this.InnerMargins.Bottom;

                switch (this.horizontalAlign)
                {
                    case PdfGraphicAlign.Near:
                        contentLocation.X = this.OuterMargins.Left + this.InnerMargins.Left;
                        break;

                    case PdfGraphicAlign.Center:
                        // Centering uses the whole container width without margins and is then
                        // clamped to the left margins. For example, container 300 and content 100
                        // gives X = 100.
                        contentLocation.X = (containerWidth - contentSize.Width) / 2.0d;

                        if (contentLocation.X < this.InnerMargins.Left + this.OuterMargins.Left)
                        {
                            contentLocation.X = this.InnerMargins.Left + this.OuterMargins.Left;
                        }

                        break;

                    case PdfGraphicAlign.Far:
                        contentLocation.X = containerWidth - contentSize.Width - this.InnerMargins.Right - this.OuterMargins.Right;
                        break;
                }

                switch (this.verticalAlign)
                {
                    case PdfGraphicAlign.Near:
                        contentLocation.Y = this.OuterMargins.Top + this.InnerMargins.Top;

                        // With Near alignment, only the block's own height with all margins is
                        // used up; Center and Far report the whole container height as used.
                        remainingHeight = contentSize.Height + this.InnerMargins.Top + this.InnerMargins.Bottom + this.OuterMargins.Top + this.OuterMargins.Bottom;
                        break;

                    case PdfGraphicAlign.Center:
                        contentLocation.Y = (containerHeight - contentSize.Height) / 2.0d;

                        if (contentLocation.Y < this.InnerMargins.Top + this.OuterMargins.Top)
                        {
                            contentLocation.Y = this.InnerMargins.Top + this.OuterMargins.Top;
                        }

                        remainingHeight = containerHeight;
                        break;

                    case PdfGraphicAlign.Far:
                        // Far alignment puts the content's bottom edge against the bottom inner
                        // and outer margins.
                        contentLocation.Y = containerHeight - contentSize.Height - this.InnerMargins.Bottom - this.OuterMargins.Bottom;

                        remainingHeight = containerHeight;
                        break;
                }

                // The inner-margin box starts one inner margin before the content on each axis.
                containerLocation.X = contentLocation.X - this.InnerMargins.Left;

                containerLocation.Y = contentLocation.Y - this.InnerMargins.Top;
            }

            // Rectangle [0] is the content area, shifted to absolute coordinates by the
            // container's origin.
            containerAvailable[0].Left = containerLeft + contentLocation.X;

            containerAvailable[0].Top = containerTop + contentLocation.Y;

            containerAvailable[0].Width = contentSize.Width;

            containerAvailable[0].Height = contentSize.Height;

            // Rectangle [1] adds the inner margins; JoinPackage paints the background over it.
            containerAvailable[1].Left = containerLeft + containerLocation.X;

            containerAvailable[1].Top = containerTop + containerLocation.Y;

            containerAvailable[1].Width = containerSize.Width;

            containerAvailable[1].Height = containerSize.Height;

            // Rectangle [2] adds the outer margins; GetContentHeight reads its height.
            containerAvailable[2].Left = containerLeft + containerLocation.X - this.OuterMargins.Left;

            containerAvailable[2].Top = containerTop + containerLocation.Y - this.OuterMargins.Top;

            containerAvailable[2].Width = containerSize.Width + this.OuterMargins.Left + this.OuterMargins.Right;

            containerAvailable[2].Height = containerSize.Height + this.OuterMargins.Top + this.OuterMargins.Bottom;

            return this.status;
        }

        /// <summary>
        /// Expects the rectangles that ViewMemory produced, and a PdfPageGraphics whose SplitMenu
        /// is the target page.
        /// </summary>
        internal override void JoinPackage(PdfGraphics graphics, double containerLeft, double containerTop, double containerWidth, double containerHeight, PdfVisualRectangle[] containerAvailable)
        {
            OnBeforeContentDraw(((graphics as PdfPageGraphics).SplitMenu as PdfPage), containerAvailable);

            // The background is marked as artifact content, so it is kept out of the logical
            // structure.
            if (this.Background != null)
            {
                graphics.BeginArtifactMarkedContent();
                graphics.DrawRectangle(this.Background, containerAvailable[1].Left, containerAvailable[1].Top, containerAvailable[1].Width, containerAvailable[1].Height);
                graphics.EndMarkedContent();
            }

            PdfPage page = graphics.SplitMenu as PdfPage;

            // The annotation is added and moved only when the graphics target is a page.
            if (page != null)
            {
                page.Annotations.Add(this.annotation);

                // Text and file attachment annotations are only moved to the content's top-left
                // corner and keep their own size; every other annotation takes the full content
                // rectangle.
                if (this.annotation is PdfTextAnnotation)
                {
                    (this.annotation as PdfTextAnnotation).Location = new PdfPoint(containerAvailable[0].Left, containerAvailable[0].Top);
                }
                else if (this.annotation is PdfFileAttachmentAnnotation)
                {
                    (this.annotation as PdfFileAttachmentAnnotation).Location = new PdfPoint(containerAvailable[0].Left, containerAvailable[0].Top);
                }
                else
                {
                    this.annotation.VisualRectangle = containerAvailable[0];
                }

                // When Join has created a structure element, an object reference to the annotation
                // on this page is added as its child.
                if (this.structureElement != null)
                {
                    PdfObjectReference reference = new PdfObjectReference();

                    reference.Page = page;

                    reference.Stream = this.annotation.CosDictionary as PdfCosDictionaryContainer;

                    this.structureElement.AppendChild(reference);
                }
            }

            OnAfterContentDraw(((graphics as PdfPageGraphics).SplitMenu as PdfPage), containerAvailable);
        }

        internal override void Join(PdfStructureElement parentElement)
        {
            // The "Annot" element is created only once, so repeated joins reuse the same element.
            if (this.structureElement == null)
            {
                this.structureElement = new PdfStructureElement("Annot");
            }

            parentElement.AppendChild(this.structureElement);
        }
    }
}
