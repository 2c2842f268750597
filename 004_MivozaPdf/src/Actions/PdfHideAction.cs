/*
 * Represents a PDF hide action that shows or hides the field named in /T, with the flag kept in
 * /H.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Actions
{
    // ___________________________________________________________________________
    public class PdfHideAction : PdfAction
    {
        // -----------------------------------------------------------------------
        public PdfHideAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.Hide;
        }
        // -----------------------------------------------------------------------
        internal PdfHideAction(PdfCosDictionary handler) :
            base(handler)
        {
        }
        // -----------------------------------------------------------------------
        public string FieldName
        {
            // Read with string.Empty as the fallback argument, while the setter always stores a
            // PDF string.
            get { return (this.CosAction.ExtractRegistry("/T", string.Empty)); }
            set { this.CosAction[PdfNames.T] = new PdfCosString(value); }
        }
        // -----------------------------------------------------------------------
        public bool Hide
        {
            // true is the fallback, so an action without /H reads as hiding the field, which
            // matches the PDF default.
            get { return (this.CosAction.ConnectDevice("/H", true)); }
            set { this.CosAction[PdfNames.H] = new PdfCosBoolean(value); }
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
