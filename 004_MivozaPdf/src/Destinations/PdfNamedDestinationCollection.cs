// The document's named destinations (catalog /Dests or the /Names /Dests name tree); missing
// from the tree, written from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Collection of named destinations.
	/// </summary>
	public class PdfNamedDestinationCollection : Collection<PdfNamedDestination>
	{
		private PdfCosArray names = new PdfCosArray();

		/// <summary>
		/// An empty collection.
		/// </summary>
		public PdfNamedDestinationCollection()
		{
		}

		/// <summary>
		/// The named destinations of a catalog.
		/// </summary>
		internal PdfNamedDestinationCollection(PdfCosDictionary catalog, bool resolve)
		{
			List<KeyValuePair<string, PdfCosObject>> entries = new List<KeyValuePair<string, PdfCosObject>>();
			PdfCosDictionary dests = catalog[PdfNames.Dests] as PdfCosDictionary;
			if (dests != null)
			{
				foreach (string key in dests.Keys)
					entries.Add(new KeyValuePair<string, PdfCosObject>(key.Substring(1), dests[key]));
			}
			PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;
			if (namesDictionary != null)
				ReadNameTree(namesDictionary[PdfNames.Dests] as PdfCosDictionary, entries);

			foreach (var entry in entries)
			{
				PdfCosObject value = entry.Value;
				PdfCosDictionary dictionary = value as PdfCosDictionary;
				if (dictionary != null)
					value = dictionary[PdfNames.D];
				PdfCosArray array = value as PdfCosArray;
				if (array == null || array.Length == 0)
					continue;
				PdfNamedDestination destination = new PdfNamedDestination();
				destination.Name = entry.Key;
				if (array[0] is PdfCosNumber)
					destination.Destination = new PdfPageNumberDestination(array);
				else
					destination.Destination = new PdfPageDirectDestination(array);
				Add(destination);
			}
		}

		/// <summary>
		/// Adds the name/value pairs of a name tree (its /Names arrays, through its /Kids).
		/// </summary>
		internal static void ReadNameTree(PdfCosDictionary node, List<KeyValuePair<string, PdfCosObject>> entries)
		{
			if (node == null)
				return;
			PdfCosArray names = node[PdfNames.Names] as PdfCosArray;
			if (names != null)
			{
				for (int i = 0; i + 1 < names.Length; i += 2)
				{
					PdfCosString name = names[i] as PdfCosString;
					string text = name != null ? name.Value ?? NetStandard.EditorTable.CheckActivator(name.BinaryValue, 0, name.BinaryValue.Length) : names[i].ToString();
					entries.Add(new KeyValuePair<string, PdfCosObject>(text, names[i + 1]));
				}
			}
			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids != null)
				for (int i = 0; i < kids.Length; i++)
					ReadNameTree(kids[i] as PdfCosDictionary, entries);
		}

		/// <summary>
		/// The destination with the given name; null when there is none.
		/// </summary>
		public PdfNamedDestination this[string name]
		{
			get
			{
				foreach (PdfNamedDestination item in this)
					if (item.Name == name)
						return item;
				return null;
			}
		}

		/// <summary>
		/// Builds the name tree's /Names array, sorted by name.
		/// </summary>
		internal void SplitMenu()
		{
			List<PdfNamedDestination> sorted = new List<PdfNamedDestination>(this);
			sorted.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
			names = new PdfCosArray();
			foreach (PdfNamedDestination item in sorted)
			{
				if (item.Destination == null)
					continue;
				names.Add(new PdfCosString(item.Name));
				names.Add(item.Destination.SplitMenu);
			}
		}

		/// <summary>
		/// The /Names array built by SplitMenu.
		/// </summary>
		internal PdfCosArray ReduceTreeNode
		{
			get { return names; }
		}
	}
}
