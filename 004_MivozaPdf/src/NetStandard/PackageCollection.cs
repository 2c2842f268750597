/*
 * Wraps a media clip data dictionary (/S /MCD), which ClientStream links under its /C entry. A new
 * instance also gets a /P dictionary with a /TF string. The properties read and write /N, /CT and
 * /D directly in the current dictionary.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class PackageCollection
    {
        PdfCosDictionaryContainer handler;
        SelectionDesigner metrics;

        internal PackageCollection()
        {
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.S] = PdfNames.MCD;
            var p = new PdfCosDictionary();
            p[PdfNames.TF] = new PdfCosString("TEMPACCESS");
            this.handler[PdfNames.P] = p;
        }

        internal PdfCosDictionaryContainer ReduceTreeNode
        {
            get
            {
                return this.handler;
            }

            // Replacing the dictionary sends every later read and write to the new one; the field
            // behind SplitMenu is not refreshed.
            set
            {
                this.handler = value;
            }
        }

        internal string BatchBuildConnection
        {
            get
            {
                return this.handler.ExtractRegistry("/N", "");
            }
            set
            {
                this.handler[PdfNames.N] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets name of content type for resource.
        /// </summary>
        public string SearchBuilder
        {
            get
            {
                // Returns an empty string when /CT is absent.
                return this.handler.ExtractRegistry("/CT", "");
            }
            set
            {
                this.handler[PdfNames.CT] = new PdfCosString(value);
            }
        }

        internal SelectionDesigner SplitMenu
        {
            get
            {
                return this.metrics;
            }

            set
            {
                // Stores the wrapper and links its ReduceTreeNode under /D; null assigns null to
                // /D.
                this.metrics = value;
                if (this.metrics != null)
                {
                    this.handler[PdfNames.D] = this.metrics.ReduceTreeNode;
                }
                else
                {
                    this.handler[PdfNames.D] = null;
                }
            }
        }
    }
}
