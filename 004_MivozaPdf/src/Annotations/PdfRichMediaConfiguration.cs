/*
 * Wraps a rich media configuration dictionary and exposes its /Subtype as a PdfRichMediaType and
 * its instances as a collection. The instance collection is built from this configuration and an
 * asset collection. Through the internal constructor that asset collection comes from the caller,
 * so instances can resolve their /Asset entries against the shared assets. A new configuration
 * starts as /Flash with its own empty asset collection.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
    // _______________________________________________________________________
    public class PdfRichMediaConfiguration
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
        /// <summary>
        /// Created once in each constructor and never replaced, so setting ReduceTreeNode swaps the
        /// dictionary without rebuilding this collection.
        /// </summary>
        private PdfRichMediaInstanceCollection instances;
        // -----------------------------------------------------------------------
        public PdfRichMediaConfiguration()
        {
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.RichMediaConfiguration;
            this.handler[PdfNames.Subtype] = PdfNames.Flash;
                        
            // This asset collection is separate from any PdfRichMediaContent's assets.
            this.instances = new PdfRichMediaInstanceCollection(this, new PdfRichMediaAssetCollection());
        }
        // -----------------------------------------------------------------------
        internal PdfRichMediaConfiguration(PdfCosDictionary handler, PdfRichMediaAssetCollection assets)
        {
            this.handler = handler;
            // The caller's asset collection is passed on unchanged to the instance collection.
            this.instances = new PdfRichMediaInstanceCollection(this, assets);
        }
        // -----------------------------------------------------------------------
        internal PdfCosDictionary ReduceTreeNode
        {
            get { return (this.handler); }
            set { this.handler = value; }
        }
        // -----------------------------------------------------------------------
        public PdfRichMediaType MediaType
        {
            get
            {
                // A missing /Subtype, a non-name value or an unlisted name all give Unknown.
                // Example: /Subtype /Video gives Video, and /Subtype /Audio gives Unknown.
                PdfRichMediaType result = PdfRichMediaType.Unknown;

                PdfCosName name = this.handler[PdfNames.Subtype] as PdfCosName;
                if (name != null)
                {
                    switch (name.Value)
                    {
                        case "/3D":
                            result = PdfRichMediaType.ThreeD;
                            break;
                        case "/Flash":
                            result = PdfRichMediaType.Flash;
                            break;
                        case "/Sound":
                            result = PdfRichMediaType.Sound;
                            break;
                        case "/Video":
                            result = PdfRichMediaType.Video;
                            break;
                    }
                }

                return (result);
            }
            set
            {
                // Unknown assigns null to /Subtype, and enum values outside these cases leave the
                // entry as it is.
                switch (value)
                {
                    case PdfRichMediaType.Unknown:
                        this.handler[PdfNames.Subtype] = null;
                        break;
                    case PdfRichMediaType.ThreeD:
                        this.handler[PdfNames.Subtype] = PdfNames._3D;
                        break;
                    case PdfRichMediaType.Flash:
                        this.handler[PdfNames.Subtype] = PdfNames.Flash;
                        break;
                    case PdfRichMediaType.Sound:
                        this.handler[PdfNames.Subtype] = PdfNames.Sound;
                        break;
                    case PdfRichMediaType.Video:
                        this.handler[PdfNames.Subtype] = PdfNames.Video;
                        break;
                }
            }
        }
        // -----------------------------------------------------------------------
        public PdfRichMediaInstanceCollection Instances
        {
            // The same collection is returned for the object's whole lifetime.
            get { return this.instances; }
        }
        // -----------------------------------------------------------------------
    }
    // _______________________________________________________________________
}
