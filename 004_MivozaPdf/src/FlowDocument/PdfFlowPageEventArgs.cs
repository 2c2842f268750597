using System;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Provides data for PdfFlowPage event.
    /// </summary>
    public class PdfFlowPageEventArgs : EventArgs
    {
        PdfPage m_Page;

        /// <summary>
        /// Only the library creates these arguments; the page is stored as given.
        /// </summary>
        internal PdfFlowPageEventArgs(PdfPage page)
        {
            m_Page = page;
        }

        /// <summary>
        /// Gets page related to the event.
        /// </summary>
        public PdfPage Page
        {
            get { return m_Page; }
        }
    }
}
