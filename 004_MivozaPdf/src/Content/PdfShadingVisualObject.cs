using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the PDF file visual object that represents shading.
    /// </summary>
    public class PdfShadingVisualObject : PdfVisualObject
    {
        internal PdfShadingVisualObject(PdfContentStreamContainer owner)
            : base(owner)
        {
            // A shading object does not override VisualBounds, so it reports the base empty
            // rectangle.
            this.type = PdfVisualObjectType.Shading;
        }

        private string _shadingID;
        /// <summary>
        /// Gets shading ID.
        /// </summary>
        public string ShadingID
        {
            get
            {
                return this._shadingID;
            }
            internal set
            {
                this._shadingID = value;
            }
        }

        private PdfShading shading;
        /// <summary>
        /// Gets shading.
        /// </summary>
        public PdfShading Shading
        {
            get
            {
                return this.shading;
            }
            internal set
            {
                this.shading = value;
            }
        }
    }
}
