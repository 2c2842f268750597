/*
 * Wraps a rich media content dictionary that holds the asset collection under /Assets, plus a
 * configuration collection built against those same assets. Both constructors make sure an asset
 * collection exists before the configurations are created. PdfRichMediaConfigurationCollection
 * receives that collection directly from the field.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
    // ___________________________________________________________________________
    public class PdfRichMediaContent
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
        private PdfRichMediaConfigurationCollection configurations;
        // -----------------------------------------------------------------------
        public PdfRichMediaContent()
        {
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.RichMediaContent;
            // Going through the property also writes the collection's dictionary into /Assets.
            // This must come before the configurations line below, which reads the field.
            this.Assets = new PdfRichMediaAssetCollection();

            this.configurations = new PdfRichMediaConfigurationCollection(this, this.assetCollection);
        }
        // -----------------------------------------------------------------------
        internal PdfRichMediaContent(PdfCosDictionary handler)
        {
            this.handler = handler;

            // An existing /Assets dictionary is wrapped through the field, so /Assets keeps its
            // dictionary, although the asset constructor may add /Names to it.
            PdfCosDictionary assets = this.handler[PdfNames.Assets] as PdfCosDictionary;
            if (assets != null)
            {
                this.assetCollection = new PdfRichMediaAssetCollection(assets);
            }
            else
            {
                // Uses the property so the new collection's dictionary is also written into
                // /Assets.
                this.Assets = new PdfRichMediaAssetCollection();
            }

            this.configurations = new PdfRichMediaConfigurationCollection(this, this.assetCollection);
        }
        // -----------------------------------------------------------------------
        internal PdfCosDictionary BatchBuildConnection
        {
            get { return (this.handler); }
            // Replaces only the wrapped dictionary, while the asset and configuration collections
            // stay as they are.
            set { this.handler = value; }
        }
        // -----------------------------------------------------------------------
        public PdfRichMediaConfigurationCollection Configurations
        {
            get { return this.configurations; }
        }
        // -----------------------------------------------------------------------
        private PdfRichMediaAssetCollection assetCollection;
        public PdfRichMediaAssetCollection Assets
        {
            get { return this.assetCollection; }
            internal set
            {
                this.assetCollection = value;
                if (this.assetCollection != null)
                {
                    // The collection's dictionary itself is placed under /Assets, so later changes
                    // to the collection show up there.
                    this.handler[PdfNames.Assets] = this.assetCollection.CheckActivator;
                }
                else
                {
                    // null assigns null to /Assets.
                    this.handler[PdfNames.Assets] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
