/*
 * Uses the RM4SCC encoding, check-symbol table and start/stop symbols unchanged, and adds nothing
 * beyond its own constructors.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfSingaporePostBarcode : PdfRm4sccBarcode
    {
        public PdfSingaporePostBarcode()
        {
        }
        public PdfSingaporePostBarcode(string data) : base(data)
        {
        }
    }
}
