using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Represents mark information dictionary.
    /// </summary>
    public class PdfMarkInformation
    {
        /// <summary>
        /// Each flag reads false when absent, and setters always write an explicit boolean, even
        /// for false.
        /// </summary>
        PdfCosDictionary handler;

        /// <summary>
        /// Initializes a new instance of the PdfMarkInformation class.
        /// </summary>
        public PdfMarkInformation()
        {
            // An empty dictionary reads as untagged, with no user properties and no suspects.
            this.handler = new PdfCosDictionary();
        }

        internal PdfMarkInformation(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        internal PdfCosDictionary CheckActivator
        {
            get
            {
                return this.handler;
            }
        }

        /// <summary>
        /// Indicates whether the document conforms to Tagged PDF conventions.
        /// </summary>
        public bool IsTaggedPdf
        {
            get
            {
                return this.handler.GetKeyValueAsBool(PdfNames.Marked, false);
            }
            set
            {
                this.handler[PdfNames.Marked] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Indicates whether the structure tree contains structure
        /// element dictionaries with user properties.
        /// </summary>
        public bool HasUserProperties
        {
            get
            {
                return this.handler.GetKeyValueAsBool(PdfNames.UserProperties, false);
            }
            set
            {
                this.handler[PdfNames.UserProperties] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Indicates the presence of structure elements that contain
        /// tag suspects (see PdfStructureElement.HasTagSuspect property).
        /// </summary>
        public bool HasTagSuspects
        {
            get
            {
                return this.handler.GetKeyValueAsBool(PdfNames.Suspects, false);
            }
            set
            {
                this.handler[PdfNames.Suspects] = new PdfCosBoolean(value);
            }
        }
    }
}
