/*
 * Maintains a PDF name tree made of dictionaries with Names, Kids and Limits entries, which maps
 * string keys to objects. Every operation starts at the root m_Node. If the root carries a Names
 * array, it is treated as one flat list of key/value pairs; otherwise the code walks Kids by
 * comparing the key with each child's Limits. Keys are compared ordinally throughout. IncreasePath
 * flattens the tree into the root's Names, SplitMenu merges another root's Names in, CopyResource
 * sorts the pairs, and SaveStore rebuilds a balanced tree and replaces the root that
 * CheckActivator returns.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class DriveSet
	{
		/// <summary>
		/// Root node of the tree; SaveStore replaces it with a new root.
		/// </summary>
		private PdfCosDictionary m_Node;
		/// <summary>
		/// Builds a root whose Kids hold one empty leaf with Limits ("", ""), so an insert always
		/// has a leaf to descend into.
		/// </summary>
		internal DriveSet()
		{
			PdfCosDictionaryContainer container = new PdfCosDictionaryContainer();
			container[PdfNames.Names] = new PdfCosArray();
			container[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { new PdfCosString(""), new PdfCosString("") });
			PdfCosArray secondNameDictionaries = new PdfCosArray();
			secondNameDictionaries.Add(container);
			m_Node = new PdfCosDictionaryContainer();
			m_Node[PdfNames.Kids] = secondNameDictionaries;
		}

		internal DriveSet(PdfCosDictionary node)
		{
			m_Node = node;
		}

		internal PdfCosDictionary CheckActivator
		{
			get
			{
				return m_Node;
			}
		}

		/// <summary>
		/// Inserts a key/value pair. With the default tree, inserting "x" picks the only leaf
		/// because it is the last kid. UpdateLimits then raises that leaf's upper limit from "" to
		/// "x", the lower limit stays "", and the pair goes into the leaf's Names.
		/// </summary>
		internal void ReduceTreeNode(string name, PdfCosObject value)
		{
			if (m_Node[PdfNames.Names] != null)
			{
				InsertName(m_Node[PdfNames.Names] as PdfCosArray, name, value);
				return;
			}

			PdfCosArray kids = m_Node[PdfNames.Kids] as PdfCosArray;
			List<PdfCosDictionary> destination = FindInsertPath(kids, name);
			// Limits along the path are widened before the insert, so later lookups through
			// FindLeafPath, which require lower <= key <= upper, can reach the new key.
			UpdateLimits(destination, name);
			PdfCosDictionary possibleLeaf = destination[destination.Count - 1];
			PdfCosArray leafNames = possibleLeaf[PdfNames.Names] as PdfCosArray;
			// The chosen path can end at a node without Names, so an empty array is created there
			// first.
			if (leafNames == null)
			{
				leafNames = new PdfCosArray();
				possibleLeaf[PdfNames.Names] = leafNames;
			}

			InsertName(leafNames, name, value);
		}

		/// <summary>
		/// Removes the first pair with the given key. If no child's Limits cover the key, the path
		/// ends in null and nothing is removed. Limits are not narrowed after a removal.
		/// </summary>
		internal void BatchBuildConnection(string name)
		{
			if (m_Node[PdfNames.Names] != null)
			{
				RemoveName(m_Node[PdfNames.Names] as PdfCosArray, name);
				return;
			}

			PdfCosArray kids = m_Node[PdfNames.Kids] as PdfCosArray;
			List<PdfCosDictionary> destination = FindLeafPath(kids, name);
			PdfCosDictionary possibleLeaf = destination[destination.Count - 1];
			if (possibleLeaf != null)
			{
				PdfCosArray leafNames = possibleLeaf[PdfNames.Names] as PdfCosArray;
				RemoveName(leafNames, name);
			}
		}

		/// <summary>
		/// Returns the value stored for name, or null when the key is absent or no child's Limits
		/// contain it.
		/// </summary>
		internal PdfCosObject SearchBuilder(string name)
		{
			PdfCosObject result = null;
			if (m_Node[PdfNames.Names] != null)
			{
				result = FindValue(m_Node[PdfNames.Names] as PdfCosArray, name);
			}
			else
			{
				PdfCosArray kids = m_Node[PdfNames.Kids] as PdfCosArray;
				List<PdfCosDictionary> destination = FindLeafPath(kids, name);
				PdfCosDictionary possibleLeaf = destination[destination.Count - 1];
				if (possibleLeaf != null)
				{
					PdfCosArray leafNames = possibleLeaf[PdfNames.Names] as PdfCosArray;
					result = FindValue(leafNames, name);
				}
			}

			return result;
		}

		/// <summary>
		/// Merges only the Names array of the other root; its Kids are ignored. When this root has
		/// no Names, it takes the other array object itself. The combined pairs are not re-sorted
		/// here; CopyResource does the sorting.
		/// </summary>
		internal void SplitMenu(DriveSet other)
		{
			PdfCosArray names = m_Node[PdfNames.Names] as PdfCosArray;
			PdfCosArray otherNames = other.CheckActivator[PdfNames.Names] as PdfCosArray;
			if (otherNames != null)
			{
				if (names == null)
				{
					m_Node[PdfNames.Names] = otherNames;
				}
				else
				{
					names.AddRange(otherNames);
				}
			}
		}

		/// <summary>
		/// Inserts the pair before the first key that is ordinally greater, which keeps a sorted
		/// array sorted. An equal key goes after the existing one, so duplicates are kept. For keys
		/// a and c, inserting b stops at index 2 and gives a, b, c, each with its value.
		/// </summary>
		private void InsertName(PdfCosArray names, string name, PdfCosObject value)
		{
			int index = 0;
			for (index = 0; index < names.Length; index += 2)
			{
				if (string.CompareOrdinal((names[index] as PdfCosString).Value, name) > 0)
				{
					break;
				}
			}

			names.Insert(index, new PdfCosString(name));
			names.Insert(index + 1, value);
		}

		private void RemoveName(PdfCosArray names, string name)
		{
			int index = 0;
			for (index = 0; index < names.Length; index += 2)
			{
				if (string.CompareOrdinal((names[index] as PdfCosString).Value, name) == 0)
				{
					// The value is removed before the key, so index still points at the key for
					// the second removal.
					names.RemoveAt(index + 1);
					names.RemoveAt(index);
					break;
				}
			}
		}

		/// <summary>
		/// Scans the keys at even positions and returns the value of the first match, or null. It
		/// does not depend on the array being sorted.
		/// </summary>
		private PdfCosObject FindValue(PdfCosArray names, string name)
		{
			PdfCosObject result = null;
			for (int i = 0; i < names.Length; i += 2)
			{
				if (string.CompareOrdinal((names[i] as PdfCosString).Value, name) == 0)
				{
					result = names[i + 1];
					break;
				}
			}

			return result;
		}

		private List<PdfCosDictionary> FindInsertPath(PdfCosArray kids, string name)
		{
			List<PdfCosDictionary> list = new List<PdfCosDictionary>();
			FindInsertPath(kids, name, list);
			return list;
		}

		/// <summary>
		/// Picks the first kid whose upper limit is &gt;= name, or the last kid if name is above
		/// every range, appends it to path and descends until a node has no Kids. Lower limits are
		/// not checked here. A name below every range therefore goes to the first kid, and
		/// UpdateLimits then lowers that kid's lower limit.
		/// </summary>
		private void FindInsertPath(PdfCosArray kids, string name, List<PdfCosDictionary> path)
		{
			PdfCosDictionary candidate = null;
			for (int i = 0; i < kids.Length; i++)
			{
				candidate = null;
				PdfCosDictionary node = kids[i] as PdfCosDictionary;
				PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;
				string lowerLimit = (limits[0] as PdfCosString).Value;
				string upperLimit = (limits[1] as PdfCosString).Value;
				if (string.CompareOrdinal(name, upperLimit) <= 0)
				{
					candidate = node;
				}
				else if (i == kids.Length - 1)
				{
					candidate = node;
				}

				if (candidate != null)
				{
					path.Add(candidate);
					PdfCosArray childKids = candidate[PdfNames.Kids] as PdfCosArray;
					if (childKids == null)
					{
						break;
					}

					FindInsertPath(childKids, name, path);
					break;
				}
			}
		}

		/// <summary>
		/// Widens each node's lower or upper limit in place through the string's Value setter and
		/// sets ViewMemory on every Limits array it changes.
		/// </summary>
		private void UpdateLimits(List<PdfCosDictionary> path, string name)
		{
			for (int i = 0; i < path.Count; i++)
			{
				PdfCosArray limits = path[i][PdfNames.Limits] as PdfCosArray;
				string lowerLimit = (limits[0] as PdfCosString).Value;
				string upperLimit = (limits[1] as PdfCosString).Value;
				if (string.CompareOrdinal(name, lowerLimit) < 0)
				{
					(limits[0] as PdfCosString).Value = name;
					limits.ViewMemory = true;
				}

				if (string.CompareOrdinal(name, upperLimit) > 0)
				{
					(limits[1] as PdfCosString).Value = name;
					limits.ViewMemory = true;
				}
			}
		}

		private List<PdfCosDictionary> FindLeafPath(PdfCosArray kids, string name)
		{
			List<PdfCosDictionary> list = new List<PdfCosDictionary>();
			FindLeafPath(kids, name, list);
			return list;
		}

		/// <summary>
		/// At each level, appends the first kid whose Limits contain name, both ends included, and
		/// descends into its Kids. Where no kid matches, it appends null, so callers inspect the
		/// last element to detect a miss.
		/// </summary>
		private void FindLeafPath(PdfCosArray kids, string name, List<PdfCosDictionary> path)
		{
			bool found = false;
			for (int i = 0; i < kids.Length; i++)
			{
				PdfCosDictionary node = kids[i] as PdfCosDictionary;
				PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;
				string lowerLimit = (limits[0] as PdfCosString).Value;
				string upperLimit = (limits[1] as PdfCosString).Value;
				if (string.CompareOrdinal(name, lowerLimit) >= 0)
				{
					if (string.CompareOrdinal(name, upperLimit) <= 0)
					{
						path.Add(node);
						PdfCosArray childKids = node[PdfNames.Kids] as PdfCosArray;
						if (childKids != null)
						{
							FindLeafPath(childKids, name, path);
						}

						found = true;
						break;
					}
				}
			}

			if (!found)
			{
				path.Add(null);
			}
		}

		/// <summary>
		/// Collects pairs depth first from the whole tree, the root's own Names included, into a
		/// new array stored as the root's Names. The root's Kids stay in place, but the lookups and
		/// inserts above now take the flat path.
		/// </summary>
		internal void IncreasePath()
		{
			PdfCosArray allNames = new PdfCosArray();
			CollectNames(allNames, m_Node);
			m_Node[PdfNames.Names] = allNames;
		}

		private void CollectNames(PdfCosArray target, PdfCosDictionary node)
		{
			PdfCosArray names = node[PdfNames.Names] as PdfCosArray;
			if (names != null)
			{
				int pairCount = names.Length / 2;
				for (int i = 0; i < pairCount; i++)
				{
					PdfCosString key = names[2 * i] as PdfCosString;
					PdfCosDictionary entry = names[2 * i + 1] as PdfCosDictionary;
					// Only pairs whose key is a string and whose value is a dictionary are copied;
					// all other pairs are dropped.
					if (key != null && entry != null)
					{
						target.Add(key);
						target.Add(entry);
					}
				}
			}

			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids != null)
			{
				for (int j = 0; j < kids.Length; j++)
				{
					PdfCosDictionary child = kids[j] as PdfCosDictionary;
					CollectNames(target, child);
				}
			}
		}

		/// <summary>
		/// True when the root's Names array has at least one entry; it expects the root to have a
		/// Names array.
		/// </summary>
		internal bool SelectMenuItem()
		{
			return (m_Node[PdfNames.Names] as PdfCosArray).Length > 0;
		}

		/// <summary>
		/// Bubble sort over the pairs by key, which moves each key together with its value and
		/// repeats until a pass makes no swap. For c, a, b, the first pass swaps c with a and then
		/// c with b, giving a, b, c, and the second pass confirms the order.
		/// </summary>
		internal void CopyResource()
		{
			PdfCosArray names = m_Node[PdfNames.Names] as PdfCosArray;
			bool sorted = false;
			while (!sorted)
			{
				sorted = true;
				for (int i = 2; i < names.Length; i += 2)
				{
					if (string.CompareOrdinal((names[i - 2] as PdfCosString).Value, (names[i] as PdfCosString).Value) > 0)
					{
						PdfCosObject temp = names[i - 2];
						names[i - 2] = names[i];
						names[i] = temp;
						temp = names[i - 1];
						names[i - 1] = names[i + 1];
						names[i + 1] = temp;
						sorted = false;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the tree from the root's flat Names, in their current order, with at most
		/// maxItems pairs per leaf and maxItems kids per parent. maxItems must be positive once
		/// there are two or more pairs, because of i % maxItems. With 5 pairs and maxItems 2, this
		/// gives leaves of 2, 2 and 1 pairs, then parents with 2 and 1 kids, then one root over
		/// both.
		/// </summary>
		internal void SaveStore(int maxItems)
		{
			PdfCosArray names = m_Node[PdfNames.Names] as PdfCosArray;
			int pairCount = names.Length / 2;
			List<PdfCosDictionaryContainer> nodes = new List<PdfCosDictionaryContainer>();
			List<PdfCosDictionaryContainer> parentNodes = new List<PdfCosDictionaryContainer>();
			PdfCosArray leafNames = new PdfCosArray();
			PdfCosDictionaryContainer node = new PdfCosDictionaryContainer(PdfNames.Names, leafNames);
			for (int i = 0; i < pairCount; i++)
			{
				if (i != 0 && i % maxItems == 0)
				{
					// A leaf's Limits are its first key and leafNames[Length - 2], which is its
					// last key.
					node[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { leafNames[0], leafNames[leafNames.Length - 2] });
					nodes.Add(node);
					node = null;
					if (i < pairCount)
					{
						leafNames = new PdfCosArray();
						node = new PdfCosDictionaryContainer(PdfNames.Names, leafNames);
					}
				}

				leafNames.Add(names[2 * i]);
				leafNames.Add(names[2 * i + 1]);
			}

			if (node != null)
			{
				// When everything fits in one leaf, that leaf becomes the root and gets no Limits.
				if (nodes.Count > 0)
				{
					node[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { leafNames[0], leafNames[leafNames.Length - 2] });
				}

				nodes.Add(node);
			}

			// Each pass groups the current level into parents. A parent's Limits take the lower
			// limit of its first child and the upper limit of its last child.
			while (nodes.Count > 1)
			{
				PdfCosArray kidsArray = new PdfCosArray();
				node = new PdfCosDictionaryContainer(PdfNames.Kids, kidsArray);
				for (int j = 0; j < nodes.Count; j++)
				{
					if (j != 0 && j % maxItems == 0)
					{
						PdfCosString first = ((kidsArray[0] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray)[0] as PdfCosString;
						PdfCosString last = ((kidsArray[kidsArray.Length - 1] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray)[1] as PdfCosString;
						node[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { first, last });
						parentNodes.Add(node);
						node = null;
						if (j < nodes.Count)
						{
							kidsArray = new PdfCosArray();
							node = new PdfCosDictionaryContainer(PdfNames.Kids, kidsArray);
						}
					}

					kidsArray.Add(nodes[j]);
				}

				if (node != null)
				{
					PdfCosString first = ((kidsArray[0] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray)[0] as PdfCosString;
					PdfCosString last = ((kidsArray[kidsArray.Length - 1] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray)[1] as PdfCosString;
					node[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { first, last });
					parentNodes.Add(node);
				}

				nodes = parentNodes;
				parentNodes = new List<PdfCosDictionaryContainer>();
			}

			// With no pairs, nodes holds one leaf with an empty Names array, and that leaf becomes
			// the root.
			m_Node = nodes[0];
		}
	}
}
