namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents pdf flow document header.
    /// </summary>
    public class PdfFlowDocumentHeader
    {
        PdfFlowContentCollection m_Content;
        /// <summary>
        /// Zero unless set, so by default the header starts directly at the top page edge.
        /// </summary>
        double m_TopMargin;
        /// <summary>
        /// Both extensions are zero unless set and are added to the page margins on their side, not
        /// replacing them.
        /// </summary>
        double m_ExtendLeft;
        double m_ExtendRight;

        /// <summary>
        /// Represents pdf flow document header.
        /// </summary>
        public PdfFlowDocumentHeader()
        {
            // The content collection is created once here and exposed read-only, so callers fill
            // it rather than replace it.
            m_Content = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Gets header content.
        /// </summary>
        public PdfFlowContentCollection Content
        {
            get { return m_Content; }
        }

        /// <summary>
        /// Gets or sets header margin from top page edge. Default value 0.
        /// </summary>
        public double TopMargin
        {
            get { return m_TopMargin; }
            set { m_TopMargin = value; }
        }


        /// <summary>
        /// Gets or sets the value by which header is extended to the left. Value is added to the left page margin.
        /// Default value is 0 which means header has same left edge as page.
        /// </summary>
        public double ExtendLeft
        {
            get { return m_ExtendLeft; }
            set { m_ExtendLeft = value; }
        }


        /// <summary>
        /// Gets or sets the value by which header is extended to the right. Value is added to the right page margin.
        /// Default value is 0 which means header has same right edge as page.
        /// </summary>
        public double ExtendRight
        {
            get { return m_ExtendRight; }
            set { m_ExtendRight = value; }
        }
    }
}
