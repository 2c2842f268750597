using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents read only collection of path items.
    /// </summary>
    public class PdfPathItemCollection : ReadOnlyCollection<PdfPathItem>
    {
        /// <summary>
        /// Read-only wrapper over the list it is given; the list is not copied.
        /// </summary>
        internal PdfPathItemCollection(IList<PdfPathItem> items)
            : base(items)
        {
        }
    }
}
