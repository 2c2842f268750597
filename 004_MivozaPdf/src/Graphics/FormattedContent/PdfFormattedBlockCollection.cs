// The blocks of a formatted paragraph; missing from the tree, written from its callers.
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Collection of formatted blocks.
	/// </summary>
	public class PdfFormattedBlockCollection : Collection<PdfFormattedBlock>
	{
		/// <summary>
		/// An empty collection.
		/// </summary>
		public PdfFormattedBlockCollection()
		{
		}
	}
}
