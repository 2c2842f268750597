/*
 * Represents a PDF action that switches a 3D annotation to a chosen view, stored under /V, with
 * the target annotation under /TA. The view can be given as a view object, an index or a name. All
 * three setters write the same /V entry, so whichever is set last decides what the dictionary
 * holds. View and TargetAnnotation keep their own fields, which the wrapping constructor leaves
 * null, so they return null until assigned. ViewIndex and ViewName are read from the dictionary on
 * each call.
 */
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
namespace Mivoza.Pdf.Actions
{
    // ___________________________________________________________________________
    public class PdfGoTo3DViewAction : PdfAction
    {
        // -----------------------------------------------------------------------
        private Pdf3DView view;
        /// <summary>
        /// Kept so the getter returns the same object that was assigned, while /TA holds that
        /// annotation's NavigateConfig value.
        /// </summary>
        private Pdf3DAnnotation targetAnnotation;
        // -----------------------------------------------------------------------
        public PdfGoTo3DViewAction()
        {
            // The base constructor has already created an empty dictionary, and the /S /GoTo3DView
            // tag lets CreateAction map it back to this class.
            this.CosAction[PdfNames.S] = PdfNames.GoTo3DView;
        }
        // -----------------------------------------------------------------------
        internal PdfGoTo3DViewAction(PdfCosDictionary handler) :
            base(handler)
        {
        }
        // -----------------------------------------------------------------------
        public Pdf3DView View
        {
            get { return (this.view); }
            set
            {
                this.view = value;
                if (value != null)
                {
                    // Stores the view's DisposePane value under /V, replacing any index or name,
                    // and only this setter touches the view field.
                    this.CosAction[PdfNames.V] = (this.view.DisposePane);
                }
                else
                {
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
        public int ViewIndex
        {
            // -1 is passed as the fallback, matching the setter, where any negative value clears
            // /V.
            get { return (this.CosAction.AttachControl("/V", -1)); }
            set
            {
                if (value >= 0)
                {
                    // Example: 2 stores the number 2 under /V, while -1 assigns null instead.
                    this.CosAction[PdfNames.V] = new PdfCosNumber(value);
                }
                else
                {
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
        public string ViewName
        {
            get { return (this.CosAction.ExtractRegistry("/V", string.Empty)); }
            set
            {
                if (value != null)
                {
                    // These five names are written as PDF names and any other text as a PDF
                    // string, so "/D" becomes a name while "Front" becomes a string.
                    if (value == "/F" || value == "/L" || value == "/N" || value == "/P" || value == "/D")
                    {
                        this.CosAction[PdfNames.V] = new PdfCosName(value);
                    }
                    else
                    {
                        this.CosAction[PdfNames.V] = new PdfCosString(value);
                    }
                }
                else
                {
                    // null clears /V, while an empty string is still stored as an empty PDF
                    // string.
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
        public Pdf3DAnnotation TargetAnnotation
        {
            get { return (this.targetAnnotation); }
            set
            {
                this.targetAnnotation = value;
                if (this.targetAnnotation != null)
                {
                    // Writes the annotation's NavigateConfig value into /TA, not the annotation
                    // object.
                    this.CosAction[PdfNames.TA] = this.targetAnnotation.NavigateConfig;
                }
                else
                {
                    this.CosAction[PdfNames.TA] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
