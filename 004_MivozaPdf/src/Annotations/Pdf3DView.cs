// Missing from the tree; written from its callers (Pdf3DViewCollection, PdfGoTo3DViewAction).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// A 3D view: its dictionary is what a view list and a go-to-3D-view action hold.
    /// </summary>
    public class Pdf3DView
    {
        PdfCosDictionary handler;

        public Pdf3DView()
        {
            this.handler = new PdfCosDictionary();
            this.handler[PdfNames.Type] = PdfNames.GetMatchingName("/3DView");
        }

        internal Pdf3DView(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        internal PdfCosDictionary DisposePane
        {
            get { return this.handler; }
        }
    }
}
