namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents pdf flow document footer.
    /// </summary>
    public class PdfFlowDocumentFooter
    {
        PdfFlowContentCollection m_Content;
        /// <summary>
        /// Zero unless set, so by default the footer sits directly on the bottom page edge.
        /// </summary>
        double m_BottomMargin;
        /// <summary>
        /// Both extensions are zero unless set and are added to the page margins on their side, not
        /// replacing them.
        /// </summary>
        double m_ExtendLeft;
        double m_ExtendRight;

        /// <summary>
        /// Represents pdf flow document footer.
        /// </summary>
        public PdfFlowDocumentFooter()
        {
            // The content collection is created once here and exposed read-only, so callers fill
            // it rather than replace it.
            m_Content = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Gets footer content.
        /// </summary>
        public PdfFlowContentCollection Content
        {
            get { return m_Content; }
        }

        /// <summary>
        /// Gets or sets footer margin from bottom page edge. Default value 0.
        /// </summary>
        public double BottomMargin
        {
            get { return m_BottomMargin; }
            set { m_BottomMargin = value; }
        }


        /// <summary>
        /// Gets or sets the value by which footer is extended to the left. Value is added to the left page margin.
        /// Default value is 0 which means footer has same left edge as page.
        /// </summary>
        public double ExtendLeft
        {
            get { return m_ExtendLeft; }
            set { m_ExtendLeft = value; }
        }


        /// <summary>
        /// Gets or sets the value by which footer is extended to the right. Value is added to the right page margin.
        /// Default value is 0 which means footer has same right edge as page.
        /// </summary>
        public double ExtendRight
        {
            get { return m_ExtendRight; }
            set { m_ExtendRight = value; }
        }
    }
}
