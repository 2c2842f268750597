/*
 * Represents a popup annotation linked to a parent annotation. The Parent setter keeps the
 * parent's Popup property and this object's field in step, while the internal methods set or clear
 * the /Parent dictionary entry together with the field.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    public class PdfPopupAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Back-reference kept alongside the /Parent dictionary entry.
        /// </summary>
        private PdfAnnotation parent;

        public PdfPopupAnnotation()
        {
            this.NavigateConfig[PdfNames.Subtype] = PdfNames.Popup;
            this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[]
            {
                0.0,
                0.0,
                20.0,
                20.0
            });
            this.annotationType = PdfAnnotationType.Popup;
        }

        internal PdfPopupAnnotation(PdfCosDictionary handler)
            : base(handler)
        {
            this.annotationType = PdfAnnotationType.Popup;
        }

        public PdfAnnotation Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                // Detaches the previous parent first so it no longer points here; reassigning the
                // same parent clears its Popup and then restores it.
                if (this.parent != null)
                {
                    this.parent.Popup = null;
                }
                this.parent = value;
                if (this.parent != null)
                {
                    this.parent.Popup = this;
                }
            }
        }

        /// <summary>
        /// Clears both the /Parent entry and the field without changing the parent's Popup.
        /// </summary>
        internal void DeployDialog()
        {
            this.NavigateConfig[PdfNames.Parent] = null;
            this.parent = null;
        }

        internal void JoinContext(PdfAnnotation handler)
        {
            // Stores the parent's dictionary itself under /Parent and links the field, without
            // changing the parent's Popup.
            this.NavigateConfig[PdfNames.Parent] = handler.NavigateConfig;
            this.parent = handler;
        }
    }
}
