using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents method options for extracting or searching text in the PDF file.
    /// </summary>
    public class PdfTextExtractionOptions
    {
        /// <overloads>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Content.PdfTextExtractionOptions"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Content.PdfTextExtractionOptions"/> class. 
        /// </summary>
        public PdfTextExtractionOptions()
        {
            // Partial matches are on by default; callers must opt out to get whole-word search
            // only.
            this._includePartialMatches = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Content.PdfTextExtractionOptions"/> class.
        /// Text extraction limited by the specified visual extraction bounds. 
        /// </summary>
        /// <param name="visualExtractionBounds">
        /// The <see cref="Mivoza.Pdf.Content.PdfTextExtractionOptions.VisualExtractionBounds"/>.
        /// </param>
        public PdfTextExtractionOptions(PdfVisualRectangle visualExtractionBounds)
            : this()
        {
            // Chains to the default constructor first so partial matching stays enabled when
            // bounds are given.
            this._visualExtractionBounds = visualExtractionBounds;
        }

        private PdfVisualRectangle _visualExtractionBounds;
        /// <summary>
        /// Gets or sets visual bounds to limit text extraction.
        /// </summary>
        public PdfVisualRectangle VisualExtractionBounds
        {
            get
            {
                return this._visualExtractionBounds;
            }
            set
            {
                this._visualExtractionBounds = value;
            }
        }

        /// <summary>
        /// Internal counterpart of the visual bounds, kept in standard page coordinates; nothing
        /// here keeps the two in sync.
        /// </summary>
        private PdfStandardRectangle _standardExtractionBounds;
        internal PdfStandardRectangle StandardExtractionBounds
        {
            get
            {
                return this._standardExtractionBounds;
            }
            set
            {
                this._standardExtractionBounds = value;
            }
        }

        private bool _includePartialMatches;
        /// <summary>
        /// Gets or sets whether text search should include partial matches.
        /// </summary>
        public bool IncludePartialMatches
        {
            get
            {
                return this._includePartialMatches;
            }
            set
            {
                this._includePartialMatches = value;
            }
        }
    }
}
