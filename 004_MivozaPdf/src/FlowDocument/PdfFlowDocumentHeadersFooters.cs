namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents pdf flow document headers and footers.
    /// </summary>
    public class PdfFlowDocumentHeadersFooters
    {
        /// <summary>
        /// All six fields start as null, so until a main header or footer is assigned every page
        /// lookup returns null.
        /// </summary>
        PdfFlowDocumentHeader m_MainHeader;
        PdfFlowDocumentHeader m_EvenPagesHeader;
        PdfFlowDocumentHeader m_FirstPageHeader;

        PdfFlowDocumentFooter m_MainFooter;
        PdfFlowDocumentFooter m_EvenPagesFooter;
        PdfFlowDocumentFooter m_FirstPageFooter;

        /// <summary>
        /// Represents pdf flow document headers and footers.
        /// </summary>
        public PdfFlowDocumentHeadersFooters()
        {
        }

        /// <summary>
        /// Gets or sets main content header.
        /// </summary>
        public PdfFlowDocumentHeader MainHeader
        {
            get { return m_MainHeader; }
            // Setting the main header overwrites the even-page and first-page headers too, so
            // assign those afterwards or they are lost.
            set
            {
                m_MainHeader = value;
                m_EvenPagesHeader = value;
                m_FirstPageHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets content header for even pages. Default value is same as <see cref="MainHeader"/>.
        /// </summary>
        public PdfFlowDocumentHeader EvenPagesHeader
        {
            get { return m_EvenPagesHeader; }
            set { m_EvenPagesHeader = value; }
        }


        /// <summary>
        /// Gets or sets content header for first page. Default value is same as <see cref="MainHeader"/>.
        /// </summary>
        public PdfFlowDocumentHeader FirstPageHeader
        {
            get { return m_FirstPageHeader; }
            set { m_FirstPageHeader = value; }
        }


        /// <summary>
        /// Gets or sets main content footer.
        /// </summary>
        public PdfFlowDocumentFooter MainFooter
        {
            get { return m_MainFooter; }
            // Setting the main footer overwrites the even-page and first-page footers too, so
            // assign those afterwards or they are lost.
            set
            {
                m_MainFooter = value;
                m_EvenPagesFooter = value;
                m_FirstPageFooter = value;
            }
        }


        /// <summary>
        /// Gets or sets content footer for even pages. Default value is same as <see cref="MainFooter"/>.
        /// </summary>
        public PdfFlowDocumentFooter EvenPagesFooter
        {
            get { return m_EvenPagesFooter; }
            set { m_EvenPagesFooter = value; }
        }


        /// <summary>
        /// Gets or sets content footer for first page. Default value is same as <see cref="MainFooter"/>.
        /// </summary>
        public PdfFlowDocumentFooter FirstPageFooter
        {
            get { return m_FirstPageFooter; }
            set { m_FirstPageFooter = value; }
        }

        /// <summary>
        /// The first-page check wins over the even-page check, so a first page that is also even
        /// gets the first-page header.
        /// </summary>
        internal PdfFlowDocumentHeader RemoveIcon(bool isFirstPage, bool isEvenPage)
        {
            PdfFlowDocumentHeader header = m_MainHeader;
            if (isFirstPage)
            { header = m_FirstPageHeader; }
            else if (isEvenPage)
            { header = m_EvenPagesHeader; }
            return header;
        }

        /// <summary>
        /// Same precedence as RemoveIcon: first page before even page, otherwise the main footer.
        /// </summary>
        internal PdfFlowDocumentFooter DisposePane(bool isFirstPage, bool isEvenPage)
        {
            PdfFlowDocumentFooter footer = m_MainFooter;
            if (isFirstPage)
            { footer = m_FirstPageFooter; }
            else if (isEvenPage)
            { footer = m_EvenPagesFooter; }
            return footer;
        }
    }
}
