using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the PDF file visual object that represents image.
    /// </summary>
    public class PdfImageVisualObject : PdfVisualObject
    {
        internal PdfImageVisualObject(PdfVisualImage image, PdfContentStreamContainer owner)
            : base(owner)
        {
           this.image = image;
           // The image must not be null; VisualBounds reads its corners with no check.
           this.type = PdfVisualObjectType.Image;
        }
        
        private PdfVisualImage image;
        /// <summary>
        /// Gets the PDF file image.
        /// </summary>
        public PdfVisualImage Image
        {
            get
            {
                return this.image;
            }
        }

        /// <summary>
        /// Gets bounding rectangle for the visual object.
        /// </summary>
        public override PdfVisualRectangle VisualBounds
        {
            get
            {
                // Bounds follow the image's own corner points and are computed on every read.
                return NetStandard.AssistantHelper.ReduceTreeNode(image.ImageCorners);
            }
        }
    }    
}
