// Missing from the tree; written from its callers (PdfRichMediaAssetCollection, PdfRichMediaInstance,
// PdfRichMediaAnnotation).
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// A named rich media asset: a file specification, with the file embedded when built from bytes.
	/// </summary>
	public class PdfRichMediaAsset
	{
		private string assetName;
		private SelectionDesigner fileSpecification;

		public PdfRichMediaAsset(string assetName, byte[] data)
		{
			this.assetName = assetName;
			this.fileSpecification = new SelectionDesigner();
			this.fileSpecification.BatchBuildConnection = assetName;
			this.fileSpecification.SplitMenu = new ProjectType();
			this.fileSpecification.SplitMenu.BatchBuildConnection = new PackageConverter();
			this.fileSpecification.SplitMenu.BatchBuildConnection.ReduceTreeNode = data;
		}

		internal PdfRichMediaAsset(string assetName, PdfCosDictionary fileSpecification)
		{
			this.assetName = assetName;
			this.fileSpecification = new SelectionDesigner(fileSpecification);
		}

		/// <summary>
		/// Gets or sets the name the asset is listed under.
		/// </summary>
		public string AssetName
		{
			get { return (this.assetName); }
			set { this.assetName = value; }
		}

		internal SelectionDesigner CheckActivator
		{
			get { return (this.fileSpecification); }
		}
	}
}
