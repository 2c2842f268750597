// Missing from the tree; written from its caller (PdfScreenAnnotation): the /EF dictionary of a
// media clip's file specification.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Wraps an embedded-files dictionary whose /F entry is the embedded file stream.
    /// </summary>
    internal class ProjectType
    {
        PdfCosDictionary handler;
        PackageConverter file;

        internal ProjectType()
        {
            this.handler = new PdfCosDictionary();
        }

        internal ProjectType(PdfCosDictionary handler)
        {
            this.handler = handler;
            PdfCosStream stream = handler[PdfNames.F] as PdfCosStream;
            if (stream != null)
            {
                this.file = new PackageConverter(stream);
            }
        }

        internal PdfCosDictionary ReduceTreeNode
        {
            get
            {
                return this.handler;
            }
        }

        /// <summary>
        /// Keeps the wrapper and the F entry together; setting null removes F.
        /// </summary>
        internal PackageConverter BatchBuildConnection
        {
            get
            {
                return this.file;
            }

            set
            {
                this.file = value;
                this.handler[PdfNames.F] = (value != null) ? value.DisposePane : null;
            }
        }
    }
}
