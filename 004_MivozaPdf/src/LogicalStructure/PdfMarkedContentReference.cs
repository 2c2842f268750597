using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Specifies marked-content reference.
    /// </summary>
    public class PdfMarkedContentReference : IPdfStructureElementContent
    {
        /// <summary>
        /// The Page and Stream wrappers are cached separately and are not rebuilt from a loaded
        /// dictionary.
        /// </summary>
        PdfCosDictionary handler;
        PdfPage page;
        PdfFormXObject stream;

        /// <summary>
        /// Initializes a new instance of the PdfMarkedContentReference class.
        /// </summary>
        public PdfMarkedContentReference()
        {
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.MCR;
        }

        internal PdfMarkedContentReference(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Gets underlying cos object.
        /// </summary>
        public PdfCosObject CosContent
        {
            get
            {
                return this.handler;
            }
        }

        /// <summary>
        /// Gets or sets references to the page containing the marked-content sequence
        /// regardless of whether the content stream in which it lies is.
        /// </summary>
        public PdfPage Page
        {
            get
            {
                return this.page;
            }
            // Setting null clears the Pg entry.
            set
            {
                this.page = value;
                this.handler[PdfNames.Pg] = this.page != null ? this.page.CosDictionary : null;
            }
        }

        /// <summary>
        /// Gets or sets the form XObject in which the marked-content sequence resides
        /// if it is not a content stream.
        /// </summary>
        public PdfFormXObject Stream
        {
            get
            {
                return this.stream;
            }
            // Setting null clears Stm, which then leaves the reference to point at the page
            // content.
            set
            {
                this.stream = value;
                this.handler[PdfNames.Stm] = this.stream != null ? this.stream.CosDictionary : null;
            }
        }

        /// <summary>
        /// Gets or sets the page-level marked-content sequence identifier
        /// for the marked-content sequence being referenced.
        /// </summary>
        public int Identifier
        {
            get
            {
                // A missing MCID reads as 0.
                return this.handler.AttachControl(PdfNames.MCID, 0);
            }
            set
            {
                this.handler[PdfNames.MCID] = new PdfCosNumber(value);
            }
        }
    }
}
