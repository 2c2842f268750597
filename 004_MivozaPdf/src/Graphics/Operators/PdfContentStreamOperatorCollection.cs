/*
 * An ordered, index-based list of operators with the standard Collection<T> behavior and nothing
 * added.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfContentStreamOperatorCollection : System.Collections.ObjectModel.Collection<PdfContentStreamOperator>
    {
        public PdfContentStreamOperatorCollection()
        {
        }
    }
}
