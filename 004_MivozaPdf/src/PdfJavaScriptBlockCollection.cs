// The document-level JavaScript blocks; missing from the tree, written from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Collection of document-level JavaScript blocks.
	/// </summary>
	public class PdfJavaScriptBlockCollection : Collection<PdfJavaScriptBlock>
	{
		private PdfCosArray names = new PdfCosArray();

		/// <summary>
		/// The blocks of a catalog's /Names /JavaScript tree.
		/// </summary>
		internal PdfJavaScriptBlockCollection(PdfCosDictionary catalog)
		{
			PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;
			if (namesDictionary == null)
				return;
			List<KeyValuePair<string, PdfCosObject>> entries = new List<KeyValuePair<string, PdfCosObject>>();
			PdfNamedDestinationCollection.ReadNameTree(namesDictionary[PdfNames.JavaScript] as PdfCosDictionary, entries);
			foreach (var entry in entries)
			{
				PdfCosDictionary action = entry.Value as PdfCosDictionary;
				if (action != null)
					Add(new PdfJavaScriptBlock(entry.Key, new PdfJavaScriptAction(action)));
			}
		}

		/// <summary>
		/// The block with the given name; null when there is none.
		/// </summary>
		public PdfJavaScriptBlock this[string name]
		{
			get
			{
				foreach (PdfJavaScriptBlock item in this)
					if (item.Name == name)
						return item;
				return null;
			}
		}

		/// <summary>
		/// Builds the name tree's /Names array, sorted by name.
		/// </summary>
		internal void SearchBuilder()
		{
			List<PdfJavaScriptBlock> sorted = new List<PdfJavaScriptBlock>(this);
			sorted.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
			names = new PdfCosArray();
			foreach (PdfJavaScriptBlock item in sorted)
			{
				names.Add(new PdfCosString(item.Name));
				names.Add(item.Action.CosAction);
			}
		}

		/// <summary>
		/// The /Names array built by SearchBuilder.
		/// </summary>
		internal PdfCosArray CheckActivator
		{
			get { return names; }
		}
	}
}
