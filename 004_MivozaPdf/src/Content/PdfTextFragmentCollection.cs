/*
 * Exposes text fragments as a read-only list; only library code can create one, wrapping a list it
 * supplies.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents read-only collection of PdfTextFragment.
    /// </summary>
    public sealed class PdfTextFragmentCollection : ReadOnlyCollection<PdfTextFragment>
    {
        internal PdfTextFragmentCollection(IList<PdfTextFragment> fragments) : base(fragments)
        {
        }
    }
}
