// One entry of a loaded file's cross-reference table; missing from the tree, written from its
// callers (the parser).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class PdfXrefEntry
	{
		/// <summary>
		/// An entry: offset of the object (or number of its object stream), generation (or index
		/// in the object stream) and type ('n' in use, 'f' free, 'o' in an object stream).
		/// </summary>
		internal PdfXrefEntry(long offset, int generation, char type)
		{
			Offset = offset;
			Generation = generation;
			Type = type;
		}

		/// <summary>
		/// A copy of another entry (the loaded object is not copied).
		/// </summary>
		internal PdfXrefEntry(PdfXrefEntry entry) : this(entry.Offset, entry.Generation, entry.Type)
		{
		}

		/// <summary>Offset of the object in the file, or number of its object stream.</summary>
		internal long Offset { get; set; }

		/// <summary>Generation, or index in the object stream.</summary>
		internal int Generation { get; set; }

		/// <summary>'n', 'f' or 'o'.</summary>
		internal char Type { get; set; }

		/// <summary>The object once loaded.</summary>
		internal PdfCosObject ReferencedObject { get; set; }
	}
}
