using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents read-only PDF file visual object collection.
    /// </summary>
    public class PdfVisualObjectCollection : ReadOnlyCollection<Mivoza.Pdf.Content.PdfVisualObject>
    {
        /// <summary>
        /// Wraps the given list without copying, so later changes to that list show through.
        /// </summary>
        internal PdfVisualObjectCollection(IList<PdfVisualObject> visualObjects)
            : base(visualObjects)
        {
        }
    }
}
