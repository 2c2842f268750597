// The document's structure tree (catalog /StructTreeRoot) with its parent tree, which maps marked
// content and annotations back to their structure elements. Missing from the tree; written from
// its callers.
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// The logical structure of a tagged document.
	/// </summary>
	public class PdfStructureTree
	{
		private PdfCosDictionaryContainer cosObject;
		private PageContext parentTree;
		private IPdfStructureElementContent structureElements;
		private int nextKey;

		/// <summary>
		/// An empty structure tree.
		/// </summary>
		public PdfStructureTree()
		{
			cosObject = new PdfCosDictionaryContainer();
			cosObject[PdfNames.Type] = PdfNames.StructTreeRoot;
			parentTree = new PageContext();
			cosObject[PdfNames.GetMatchingName("/ParentTree")] = parentTree.CheckActivator;
		}

		/// <summary>
		/// The /StructTreeRoot dictionary.
		/// </summary>
		internal PdfCosDictionaryContainer CosObject
		{
			get { return cosObject; }
		}

		/// <summary>
		/// The document the tree belongs to.
		/// </summary>
		internal PdfFixedDocument CosDocument { get; set; }

		/// <summary>
		/// The parent tree (number tree from /StructParents keys to structure elements).
		/// </summary>
		internal PageContext StructParentPage
		{
			get { return parentTree; }
		}

		/// <summary>
		/// The top of the structure (usually one Document element).
		/// </summary>
		public IPdfStructureElementContent StructureElements
		{
			get { return structureElements; }
			set
			{
				structureElements = value;
				cosObject[PdfNames.K] = value == null ? null : value.CosContent;
				// The top element's parent is the structure tree root.
				PdfStructureElement element = value as PdfStructureElement;
				if (element != null)
					element.CopyResource = cosObject;
			}
		}

		/// <summary>
		/// Maps an annotation to its structure element (/StructParent of the annotation).
		/// </summary>
		internal void MapObjectReference(PdfAnnotation annotation, PdfStructureElement structureElement)
		{
			annotation.CosDictionary[PdfNames.StructParent] = new PdfCosNumber(nextKey);
			parentTree.ReduceTreeNode(nextKey++, structureElement.CosContent);
		}

		/// <summary>
		/// Maps an image to its structure element (/StructParent of the image XObject).
		/// </summary>
		internal void MapObjectReference(PdfImage image, PdfStructureElement structureElement)
		{
			image.SplitProject[PdfNames.StructParent] = new PdfCosNumber(nextKey);
			parentTree.ReduceTreeNode(nextKey++, structureElement.CosContent);
		}

		/// <summary>
		/// Before saving: turns each page's list of marked content identifiers into a parent tree
		/// entry (an array indexed by MCID) under a new /StructParents key of the page.
		/// </summary>
		internal void IncreasePath()
		{
			if (CosDocument != null)
			{
				for (int i = 0; i < CosDocument.Pages.Count; i++)
				{
					PdfCosDictionary page = CosDocument.Pages[i].ContentStreamContainer;
					PdfCosArray pairs = page[StubQueue.handler] as PdfCosArray;
					if (pairs == null)
						continue;
					SortedDictionary<int, PdfCosObject> byIdentifier = new SortedDictionary<int, PdfCosObject>();
					for (int j = 0; j + 1 < pairs.Length; j += 2)
						byIdentifier[(int)pairs.GetElementAsNumber(j)] = pairs[j + 1];
					PdfCosArray entry = new PdfCosArray();
					foreach (var item in byIdentifier)
					{
						while (entry.Length < item.Key)
							entry.Add(PdfCosNull.Instance);
						entry.Add(item.Value);
					}
					page[PdfNames.StructParents] = new PdfCosNumber(nextKey);
					parentTree.ReduceTreeNode(nextKey++, entry);
					page[StubQueue.handler] = null;
				}
			}
			cosObject[PdfNames.GetMatchingName("/ParentTreeNextKey")] = new PdfCosNumber(nextKey);
		}
	}
}
