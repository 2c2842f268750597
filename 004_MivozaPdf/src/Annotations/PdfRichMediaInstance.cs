/*
 * Wraps a rich media instance dictionary and links it to typed parameters under /Params and an
 * asset under /Asset. When loaded, the asset is resolved against the asset collection passed in by
 * comparing dictionaries by reference. A separate asset is created when no collection entry
 * matches. The Parameters and Asset setters keep each field and its dictionary entry in step, and
 * MediaType maps /Subtype to PdfRichMediaType in both directions.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
    // ___________________________________________________________________________
    public class PdfRichMediaInstance
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
		/// <summary>
		/// Null on a loaded instance without a /Params dictionary, while the default constructor
		/// always creates one.
		/// </summary>
		private PdfRichMediaParameters mediaParameters;
		/// <summary>
		/// Either an entry of the asset collection passed to the constructor or an asset built only
		/// for this instance.
		/// </summary>
		private PdfRichMediaAsset mediaAsset;
		// -----------------------------------------------------------------------
		public PdfRichMediaInstance()
		{
			this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.RichMediaInstance;
            this.handler[PdfNames.Subtype] = PdfNames.Flash;
            
            // Set through the property so the new parameters dictionary is stored under /Params.
            this.Parameters = new PdfRichMediaParameters();
		}
		// -----------------------------------------------------------------------
		internal PdfRichMediaInstance(PdfCosDictionary handler, PdfRichMediaAssetCollection assets)
		{
			// assets must not be null, because its Count is read even when there is no /Asset
			// entry.
			this.handler = handler;

            PdfCosDictionary parameters = this.handler[PdfNames.Params] as PdfCosDictionary;
            if (parameters != null)
            {
                this.mediaParameters = new PdfRichMediaParameters(parameters);
            }

            PdfCosDictionary asset = this.handler[PdfNames.Asset] as PdfCosDictionary;
            for (int i = 0; i < assets.Count; i++)
            {
                // Matches by object identity, not by content, so an equal but separate dictionary
                // does not count. The loop does not stop at a match, so the last matching entry
                // wins.
                if (object.ReferenceEquals(assets[i].CheckActivator.ReduceTreeNode, asset))
                {
                    this.mediaAsset = assets[i];
                }
            }
            if (this.mediaAsset == null && asset != null)
            {
                // Built with the fixed name "RichMediaAsset" and not added to assets, so it does
                // not appear in the content's asset list.
                this.mediaAsset = new PdfRichMediaAsset("RichMediaAsset", asset);
            }
		}
		// -----------------------------------------------------------------------
		internal PdfCosDictionary BatchBuildConnection
		{
			get { return (this.handler); }
			// Replaces only the wrapped dictionary, and the parameters and asset fields keep
			// pointing at their objects.
			set { this.handler = value; }
		}
		// -----------------------------------------------------------------------
		public PdfRichMediaType MediaType
		{
			get
			{
                // Same mapping as in PdfRichMediaConfiguration: a missing, non-name or unlisted
                // /Subtype gives Unknown.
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
                // Unknown assigns null to /Subtype, and enum values not listed leave it unchanged.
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
		public PdfRichMediaParameters Parameters
		{
			get { return (this.mediaParameters); }
			set
			{
				this.mediaParameters = value;

                if (this.mediaParameters != null)
                {
                    // Stores the parameters' own dictionary, so later edits to Variables show in
                    // /Params.
                    this.handler[PdfNames.Params] = this.mediaParameters.CheckActivator;
                }
                else
                {
                    this.handler[PdfNames.Params] = null;
                }
			}
		}
		// -----------------------------------------------------------------------
		public PdfRichMediaAsset Asset
		{
			get { return (this.mediaAsset); }
			set
			{
				this.mediaAsset = value;
                
                if (this.mediaAsset != null) 
                {
                    // Only the asset's ReduceTreeNode dictionary is written under /Asset, and the
                    // asset is not added to any asset collection here.
                    this.handler[PdfNames.Asset] = this.mediaAsset.CheckActivator.ReduceTreeNode;
                }
				else
                {
                    this.handler[PdfNames.Asset] = null;
				}
			}
		}
		// -----------------------------------------------------------------------
	}
	// ___________________________________________________________________________
}
