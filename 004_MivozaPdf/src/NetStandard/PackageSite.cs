/*
 * Holds the redaction areas for one page or form, with a redaction type and an include-partial
 * flag for each area, in three lists read by the same index.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Redaction;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Represents context for redaction of page content.
    /// Internally used by framework.
    /// </summary>
    internal class PackageSite : TreeNodeHelper
    {


        /// <summary>
        /// Parallel to redactTypes and includePartial; all three are appended together, as
        /// RedactForm does when it copies them.
        /// </summary>
        private List<PdfStandardRectangle> redactionAreas;
        private List<PdfContentRedactType> redactTypes;
        private List<bool> includePartial;


        internal PackageSite(PdfCosDictionary owner) : base(owner)
        {
            this.redactionAreas = new List<PdfStandardRectangle>();
            this.SaveStore = new PdfEncodingCollection();
            redactTypes = new List<PdfContentRedactType>();
            includePartial = new List<bool>();
        }

        internal List<PdfStandardRectangle> SplitPackage
        {
            get { return redactionAreas; }
        }

        internal List<PdfContentRedactType> SplitProject
        {
            get { return redactTypes; }
        }

        internal List<bool> IncreasePath
        {
            get { return includePartial; }
        }


    }

}
