using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the PDF file visual object that represents form XObject.
    /// </summary>
    public class PdfFormXObjectVisualObject : PdfVisualObject
    {
        internal PdfFormXObjectVisualObject(PdfContentStreamContainer owner)
            : base(owner)
        {
            // The type is set here rather than by the base class, since the base constructor
            // leaves it unset.
            this.type = PdfVisualObjectType.FormXObject;
        }

        private string _formXObjectID;
        /// <summary>
        /// Gets form XObject ID.
        /// </summary>
        public string FormXObjectID
        {
            get
            {
                return this._formXObjectID;
            }
            internal set
            {
                this._formXObjectID = value;
            }
        }

        private double width;
        /// <summary>
        /// Gets form XObject width.
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }
            internal set
            {
                this.width = value;
            }
        }

        private double height;
        /// <summary>
        /// Gets form XObject height.
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }
            internal set
            {
                this.height = value;
            }
        }

        private Content.PdfVisualObjectCollection _visualObjects;
        /// <summary>
        /// Gets collection of visual objects.
        /// </summary>
        public PdfVisualObjectCollection VisualObjects
        {
            get
            {
                return this._visualObjects;
            }
            internal set
            {
                this._visualObjects = value;
            }
        }

        /// <summary>
        /// Expected to hold the corner points that the bounds reduce; VisualBounds reads it as is,
        /// so it must be assigned first.
        /// </summary>
        private PdfPoint[] _formXObjectCorners;
        /// <summary>
        /// Gets XObject corners.
        /// </summary>
        public PdfPoint[] FormXObjectCorners
        {
            get
            {
                return this._formXObjectCorners;
            }
            internal set
            {
                this._formXObjectCorners = value;
            }
        }

        private PdfGroupXObject _groupXObject;
        /// <summary>
        /// Gets the value indicating PDF transparency group XObject that specifies how successive transparent graphical objects are composited together to form the group's composite result.
        /// </summary>
        public PdfGroupXObject TransparencyGroup
        {
            get
            {
                return this._groupXObject;
            }
            internal set
            {
                this._groupXObject = value;
            }
        }

        /// <summary>
        /// Gets bounding rectangle for the visual object.
        /// </summary>
        public override PdfVisualRectangle VisualBounds
        {
            get
            {
                // Bounds are derived from the corner points each time they are read, so they
                // follow any later change to the corners.
                return NetStandard.AssistantHelper.ReduceTreeNode(this._formXObjectCorners);
            }
        }
    }
}
