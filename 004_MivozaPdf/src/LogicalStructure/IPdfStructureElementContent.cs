// Content of a structure element (a child element, marked content or an object reference);
// missing from the tree, written from its implementers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Content of a structure element.
	/// </summary>
	public interface IPdfStructureElementContent
	{
		/// <summary>
		/// The content as it is written in the element's /K entry.
		/// </summary>
		PdfCosObject CosContent { get; }
	}
}
