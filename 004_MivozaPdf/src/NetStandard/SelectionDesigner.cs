// Missing from the tree; written from its callers (PackageCollection.SplitMenu, PdfScreenAnnotation):
// the file specification /D of a media clip.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Wraps the file specification of a media clip: its file name and its embedded files.
    /// </summary>
    internal class SelectionDesigner
    {
        PdfCosDictionary handler;
        ProjectType embeddedFiles;

        internal SelectionDesigner()
        {
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.Filespec;
        }

        internal SelectionDesigner(PdfCosDictionary handler)
        {
            this.handler = handler;
            PdfCosDictionary embeddedFiles = handler[PdfNames.EF] as PdfCosDictionary;
            if (embeddedFiles != null)
            {
                this.embeddedFiles = new ProjectType(embeddedFiles);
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
        /// The file name; /F and /UF receive the same value.
        /// </summary>
        internal string BatchBuildConnection
        {
            get
            {
                return this.handler.ExtractRegistry("/F", "");
            }
            set
            {
                this.handler[PdfNames.F] = new PdfCosString(value);
                this.handler[PdfNames.UF] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Keeps the wrapper and the EF entry together; setting null removes EF.
        /// </summary>
        internal ProjectType SplitMenu
        {
            get
            {
                return this.embeddedFiles;
            }

            set
            {
                this.embeddedFiles = value;
                this.handler[PdfNames.EF] = (value != null) ? value.ReduceTreeNode : null;
            }
        }
    }
}
