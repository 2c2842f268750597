// Missing from the tree; written from its caller (PdfScreenAnnotation): the embedded file stream of
// a media clip, holding the movie bytes and their MIME type.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Wraps an embedded file stream.
    /// </summary>
    internal class PackageConverter
    {
        PdfCosStream stream;

        internal PackageConverter()
        {
            this.stream = new PdfCosStream();
            this.stream[PdfNames.Type] = PdfNames.GetMatchingName("/EmbeddedFile");
        }

        internal PackageConverter(PdfCosStream stream)
        {
            this.stream = stream;
        }

        internal PdfCosStream DisposePane
        {
            get
            {
                return this.stream;
            }
        }

        /// <summary>
        /// The file's bytes; null while nothing is stored.
        /// </summary>
        internal byte[] ReduceTreeNode
        {
            get
            {
                return (this.stream.InternalStream != null) ? this.stream.Stream : null;
            }
            set
            {
                this.stream.Stream = value;
            }
        }

        /// <summary>
        /// The MIME type, kept in /Subtype as a name.
        /// </summary>
        internal string BatchBuildConnection
        {
            get
            {
                PdfCosName subtype = this.stream[PdfNames.Subtype] as PdfCosName;
                return (subtype != null) ? subtype.Value.Substring(1) : null;
            }
            set
            {
                // The name writer escapes the "/" inside a MIME type.
                this.stream[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }
    }
}
