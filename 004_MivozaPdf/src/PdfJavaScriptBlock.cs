// A document-level JavaScript (an entry of the /Names /JavaScript name tree); missing from the
// tree, written from its callers.
using Mivoza.Pdf.Actions;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Document-level JavaScript, run when the document opens.
	/// </summary>
	public class PdfJavaScriptBlock
	{
		/// <summary>
		/// A block with a name and its action.
		/// </summary>
		public PdfJavaScriptBlock(string name, PdfJavaScriptAction action)
		{
			Name = name;
			Action = action;
		}

		/// <summary>
		/// The block's name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The JavaScript action.
		/// </summary>
		public PdfJavaScriptAction Action { get; set; }
	}
}
