/*
 * Wraps a rich media parameters dictionary and reads and writes its /FlashVars string.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
	// ___________________________________________________________________________
    public class PdfRichMediaParameters
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
        // -----------------------------------------------------------------------
        public PdfRichMediaParameters()
        {
            // Defaults are written up front, so a new object carries /Binding and /FlashVars
            // before any property is set.
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.RichMediaParams;
            this.handler[PdfNames.Binding] = PdfNames.Background;
            this.handler[PdfNames.FlashVars] = new PdfCosString(string.Empty);
        }
        // -----------------------------------------------------------------------
        internal PdfRichMediaParameters(PdfCosDictionary handler)
        {
            // Nothing is added to a wrapped dictionary, and missing entries stay missing.
            this.handler = handler;
        }
        // -----------------------------------------------------------------------
        internal PdfCosDictionary CheckActivator
        {
            get { return this.handler; }
            set { this.handler = value; }
        }
        // -----------------------------------------------------------------------
        public string Variables
        {
            // string.Empty is passed as the fallback argument.
            get { return (this.handler.ExtractRegistry("/FlashVars", string.Empty)); }
            // null is stored as an empty string, so this setter never assigns null to /FlashVars.
            set { this.handler[PdfNames.FlashVars] = new PdfCosString(value ?? string.Empty); }
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
