using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Specifies marked-content identifier.
    /// </summary>
    public class PdfMarkedContentSequenceIdentifier : IPdfStructureElementContent
    {
        /// <summary>
        /// Marked-content ids are stored as a bare number object rather than a dictionary.
        /// </summary>
        PdfCosNumber handler;

        /// <summary>
        /// Initializes a new instance of the PdfMarkedContentSequenceIdentifier class.
        /// </summary>
        public PdfMarkedContentSequenceIdentifier()
        {
            this.handler = new PdfCosNumber();
        }

        /// <summary>
        /// Initializes a new instance of the PdfMarkedContentSequenceIdentifier class.
        /// </summary>
        /// <param name="id">Identifier of a marked-content sequence.</param>
        public PdfMarkedContentSequenceIdentifier(int id)
        {
            this.handler = new PdfCosNumber(id);
        }

        internal PdfMarkedContentSequenceIdentifier(PdfCosNumber handler)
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
        /// Gets or sets marked-content identifier that denotes marked-content sequence on the current page.
        /// </summary>
        public int Identifier
        {
            get
            {
                // The stored value is cast to int; any fractional part is truncated.
                return (int)this.handler.Value;
            }
            set
            {
                this.handler.Value = value;
            }
        }
    }
}
