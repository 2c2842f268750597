namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Provides data for PdfFlowPageCreated event.
    /// </summary>
    public class PdfFlowPageCreatedEventArgs : PdfFlowPageEventArgs
    {
        PdfFlowPageDefaults m_PageDefaults;


        internal PdfFlowPageCreatedEventArgs(PdfPage page, PdfFlowPageDefaults pageDefaults)
            : base(page)
        {
            // These are the defaults the created page uses, exposed so handlers can inspect or
            // change them.
            m_PageDefaults = pageDefaults;
        }

        /// <summary>
        /// Gets page defaults.
        /// </summary>
        public PdfFlowPageDefaults PageDefaults
        {
            get { return m_PageDefaults; }
        }
    }
}
