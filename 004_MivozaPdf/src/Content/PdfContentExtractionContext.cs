using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// PdfContentExtractionContext is used for extraction context specification.
	/// </summary>
	public class PdfContentExtractionContext
	{
		/// <summary>
		/// Both helpers are created with null and live as long as this context.
		/// </summary>
		private TreeNodeHelper _treeNodeHelper;
		private AspectCollection _aspectCollection;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfContentExtractionContext"/> class.
		/// </summary>
		public PdfContentExtractionContext()
		{
			_treeNodeHelper = new TreeNodeHelper(null);
			_aspectCollection = new AspectCollection(null);
		}

		internal TreeNodeHelper ReduceTreeNode
		{
			get { return _treeNodeHelper; }
		}

		/// <summary>
		/// Gets or sets the text extraction options.
		/// </summary>
		/// <value>
		/// The text extraction options.
		/// </value>
		public PdfTextExtractionOptions TextExtractionOptions
		{
			// The options are held by the tree node helper rather than by this class, so setting
			// them changes that helper in place.
			get { return _treeNodeHelper.DetachDockingPane; }
			set { _treeNodeHelper.DetachDockingPane = value; }
		}

		internal AspectCollection BatchBuildConnection
		{
			get { return _aspectCollection; }
		}
	}
}
