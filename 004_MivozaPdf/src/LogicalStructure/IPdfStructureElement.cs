// Marks what can stand in a structure tree (an element or a list of elements); missing from the
// tree, written from its implementers.
namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// A structure element or a collection of them.
	/// </summary>
	public interface IPdfStructureElement
	{
	}
}
