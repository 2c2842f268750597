namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents pdf flow document defaults.
    /// </summary>
    public class PdfFlowDocumentDefaults
    {
        PdfFlowPageDefaults m_PageDefaults;
        bool m_FlexibleTagging;

        /// <summary>
        /// Creates new instance of <see cref="PdfFlowDocumentDefaults"/> class.
        /// </summary>
        public PdfFlowDocumentDefaults()
        {
            // Each defaults object owns its own page defaults instance, so changing one document's
            // defaults never alters another's.
            m_PageDefaults = new PdfFlowPageDefaults();
        }

        /// <summary>
        /// Gets page defaults.
        /// </summary>
        public PdfFlowPageDefaults PageDefaults
        {
            get { return m_PageDefaults; }
        }

        /// <summary>
        /// Gets or sets value indicating that tagged flow content will be auto tagged with block specific tags.
        /// </summary>
        public bool EnableAutomaticTagging
        {
            // Stored in a field whose name differs from the property; both refer to the same flag,
            // which is false unless set.
            get { return m_FlexibleTagging; }
            set { m_FlexibleTagging = value; }
        }
    }
}
