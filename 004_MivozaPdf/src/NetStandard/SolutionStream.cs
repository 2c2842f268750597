// The document catalog object; missing from the tree, written from its callers (the parser, the
// file and the page-by-page save).
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class SolutionStream : PdfCosDictionaryContainer
	{
		/// <summary>
		/// An empty catalog (/Type /Catalog).
		/// </summary>
		internal SolutionStream()
		{
			this[PdfNames.Type] = PdfNames.GetMatchingName("/Catalog");
		}

		/// <summary>
		/// The catalog of a loaded file.
		/// </summary>
		internal SolutionStream(PdfCosDictionary catalog) : base(catalog)
		{
		}

		/// <summary>
		/// The indirect objects that root uses (root included when it is one), in the order met.
		/// The walk does not go up to a /Parent nor into page tree nodes, so saving a page does not
		/// pull in the rest of the document.
		/// </summary>
		internal Dictionary<DomainTable, bool> CopyMethod(PdfCosObject root)
		{
			return CopyMethod(root, false);
		}

		/// <summary>
		/// The indirect objects that root uses; with wholeTree the walk also follows /Parent and
		/// page tree nodes (for writing the whole document).
		/// </summary>
		internal Dictionary<DomainTable, bool> CopyMethod(PdfCosObject root, bool wholeTree)
		{
			Dictionary<DomainTable, bool> result = new Dictionary<DomainTable, bool>();
			HashSet<PdfCosObject> visited = new HashSet<PdfCosObject>(ReferenceEqualityComparer.Instance);
			Collect(root, result, visited, wholeTree);
			return result;
		}

		private static void Collect(PdfCosObject item, Dictionary<DomainTable, bool> result, HashSet<PdfCosObject> visited, bool wholeTree)
		{
			if (item == null || !visited.Add(item))
				return;

			DomainTable indirect = item as DomainTable;
			if (indirect != null)
				result[indirect] = true;

			ProcessInvoker wrapper = item as ProcessInvoker;
			if (wrapper != null)
			{
				Collect(wrapper.CloseFile, result, visited, wholeTree);
				return;
			}

			PdfCosDictionary dictionary = item as PdfCosDictionary;
			if (dictionary != null)
			{
				if (!wholeTree && dictionary[PdfNames.Type] is PdfCosName && (dictionary[PdfNames.Type] as PdfCosName).Value == "/Pages")
					return;
				foreach (var entry in dictionary.RebuildMenuItem)
				{
					if (!wholeTree && entry.Key.Equals(PdfNames.Parent))
						continue;
					Collect(entry.Value, result, visited, wholeTree);
				}
				return;
			}

			PdfCosArray array = item as PdfCosArray;
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
					Collect(array[i], result, visited, wholeTree);
			}
		}
	}
}
