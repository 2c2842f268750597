// The kinds of COS objects; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Type of a COS object.
	/// </summary>
	public enum PdfCosObjectType
	{
		Null,
		Bool,
		Number,
		String,
		Name,
		Array,
		Dictionary,
		Stream,
		IndirectReference,
		/// <summary>Indirect dictionary (dictionary container).</summary>
		Cos,
		/// <summary>Indirect object wrapping another value.</summary>
		CosContainer
	}
}
