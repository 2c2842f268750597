/*
 * Keeps the document's page list in step with the PDF page tree, which is the catalog's Pages
 * dictionary with its Kids array and Count entry. The constructor loads existing pages without
 * touching the tree. The insert, set, remove and clear overrides then edit Kids and Count, and set
 * each page's Document owner. Inserting also merges the page's form fields and optional content
 * groups into the document's collections. Removing a page unsets top-level outline destinations
 * that point at it.
 */
namespace Mivoza.Pdf
{
	using Forms;
	using System;
	using System.Collections.ObjectModel;
	using System.Collections.Generic;
	using Actions;
	using Core;
	using Core.Cos;
	using Destinations;
	using Graphics.OptionalContent;

	/// <summary>
	/// Represents a collection of one or more PdfPage instances.
	/// </summary>
	public class PdfPageCollection : Collection<PdfPage>
	{
		private PdfFixedDocument document;
		/// <summary>
		/// The root Pages node. Inserts into an empty list, SetItem and ClearItems edit its Kids
		/// and Count directly.
		/// </summary>
		private PdfCosDictionaryContainer pagesDictionary;

		internal PdfPageCollection(PdfFixedDocument document, bool extendedLoading, bool pageFlag, bool pageOption)
		{
		    this.document = document;
		    this.pagesDictionary = document.CloseFile.Catalog[PdfNames.Pages] as PdfCosDictionaryContainer;
		    var num = this.pagesDictionary.AttachControl("/Count", 0);
		    var pdfCosArray = this.pagesDictionary[PdfNames.Kids] as PdfCosArray;
		    // A missing Kids array is replaced by an empty one with Count 0, so InsertItem can
		    // later cast Kids without a null check.
		    if (pdfCosArray == null)
		    {
		        pdfCosArray = new PdfCosArray();
		        this.pagesDictionary[PdfNames.Kids] = pdfCosArray;
		        this.pagesDictionary[PdfNames.Count] = new PdfCosNumber(0);
		    }
		    if (document.CloseFile.SelectMenuItem != null)
		    {
		        num = document.CloseFile.SelectMenuItem.DisposeSymbol.Count;
		    }
		    for(var i = 0;i < num;i++)
			{
				var pageDictionary = document.CloseFile.SelectMenuItem.DisposeSymbol[i] as PdfCosDictionaryContainer;

				// With extendedLoading the page is built at level 3, otherwise at level 0.
				var level = extendedLoading ? 3 : 0;

				var page = new PdfPage(pageDictionary, level, pageFlag, pageOption)
				           {
					           Document = document
				           };

				page.ContentStreamContainer.ViewMemory = false;

				// This calls the base method because the page's Document is already set, so the
				// override would throw. The page's dictionary is also already in the tree.
				base.InsertItem(i, page);
			}
		}

		protected override void InsertItem(int index, PdfPage newItem)
		{
			if (newItem.Document != null)
				throw new InvalidOperationException("Page already belongs to a document.");

			var kids = (PdfCosArray)pagesDictionary[PdfNames.Kids];
			// If the page's dictionary is already in the root Kids, nothing is added, not even to
			// the list.
			if(kids.IndexOf(newItem.ContentStreamContainer) == -1)
			{
				// The page enters the list before InsertIntoPageTree runs, because that method
				// finds its tree neighbour through this[index - 1] or this[index + 1].
				base.InsertItem(index, newItem);
				if(kids.Length == 0)
				{
					kids.Insert(index, newItem.ContentStreamContainer);
					newItem.ContentStreamContainer[PdfNames.Parent] = pagesDictionary;
					pagesDictionary[PdfNames.Count] = new PdfCosNumber(kids.Length);
				}
				else
					InsertIntoPageTree(index, newItem.CosDictionary);
			    newItem.Document = document;

			    for(int i = 0;i < newItem.Fields.Count;i++)
				{
					// If the form already has a field with this name, the page's field at position
					// i is replaced by that existing form field.
					var field = document.Form.Fields[newItem.Fields[i].Name];
					document.Form.Fields.SplitMenu(newItem.Fields[i]);
					if(field != null)
					{
						newItem.Fields.RemoveIcon(newItem.Fields[i]);
						newItem.Fields.IncreaseDrive(i, field);
					}
				}
				if(newItem.OptionalContentGroups.Count > 0)
				{
					if(document.OptionalContentProperties == null)
						document.OptionalContentProperties = new PdfOptionalContentProperties();
					for(int i = 0;i < newItem.OptionalContentGroups.Count;i++)
					{
						// A group whose COS dictionary the document already knows is swapped for
						// the document's instance, so both refer to one object. AllowInsert is
						// opened only around that assignment.
						var group = document.OptionalContentProperties.Groups.GetOptionalContentGroupForCosObject(newItem.OptionalContentGroups[i].CosDictionary);
						if(group == null)
							document.OptionalContentProperties.Groups.Add(newItem.OptionalContentGroups[i]);
						else
						{
							newItem.OptionalContentGroups.AllowInsert = true;
							newItem.OptionalContentGroups[i] = group;
							newItem.OptionalContentGroups.AllowInsert = false;
						}
					}
				}
			}
		}
		protected override void SetItem(int index, PdfPage newItem)
		{
			if (newItem.Document != null) throw new InvalidOperationException("Page already belongs to a document.");
			base.SetItem(index, newItem);
			var kids = (PdfCosArray)pagesDictionary[PdfNames.Kids];
			// Writes at the same position in the root Kids, then sets Parent to the root and Count
			// to the Kids length.
			kids[index] = newItem.ContentStreamContainer;
			newItem.ContentStreamContainer[PdfNames.Parent] = pagesDictionary;
			pagesDictionary[PdfNames.Count] = new PdfCosNumber(kids.Length);
			newItem.Document = document;
        }
		protected override void RemoveItem(int index)
		{
			// Fields and Document are cleared before the page leaves the list. The page is
			// captured first so the tree and the outline can still be updated.
			this[index].Fields.Clear();
			this[index].Document = null;
			var pdfPage = this[index];
			base.RemoveItem(index);
			this.RemoveFromPageTree(pdfPage);
			ClearOutlineDestinations(document.Outline, pdfPage);
		}
		protected override void ClearItems()
		{
			// Only the root Kids and Count are reset. Nodes below the root are not visited.
			base.ClearItems();
			((PdfCosArray)pagesDictionary[PdfNames.Kids]).Clear();
			pagesDictionary[PdfNames.Count] = new PdfCosNumber(0);
		}

		internal int ReduceTreeNode(PdfCosDictionary pageDictionary)
		{
			for(int i = 0;i < Count;i++)
			{
				// The object casts make this a reference comparison; the method returns -1 when no
				// page matches.
				if((object)this[i].ContentStreamContainer == (object)pageDictionary)
					return i;
			}
			return -1;
		}

		public PdfPage Add()
		{
			PdfPage page = new PdfPage();
			base.Add(page);
			return page;
		}

		/// <summary>
		/// Places the new dictionary next to a neighbour page, then increments Count on every
		/// ancestor of the neighbour's parent. For example, inserting at index 0 uses the next page
		/// with offset -1; when that page is kid 0, the offset becomes 0 and the new page is
		/// inserted at 0. If the neighbour has no Parent, the tree is left unchanged.
		/// </summary>
		private void InsertIntoPageTree(int index, PdfCosDictionary pageDictionary)
		{
			PdfPage page = null;
			int offset = 1;
			if(index > 0)
			{
				page = this[index - 1];
				offset = 1;
			}
			else
			{
				page = this[index + 1];
				offset = -1;
			}

			PdfCosDictionary parent = page.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
			if(parent != null)
			{
				PdfCosArray kids = parent[PdfNames.Kids] as PdfCosArray;
				if(kids != null)
				{
					int kidIndex = kids.IndexOf(page.CosDictionary);
					if(kidIndex == 0 && offset == -1)
						offset = 0;
					kids.Insert(kidIndex + offset, pageDictionary);
					pageDictionary[PdfNames.Parent] = parent;
				}
				while(parent != null)
				{
					PdfCosNumber count = parent[PdfNames.Count] as PdfCosNumber;
					if(count != null)
						parent[PdfNames.Count] = new PdfCosNumber(count.Value + 1);
					parent = parent[PdfNames.Parent] as PdfCosDictionary;
				}
			}
		}
		/// <summary>
		/// Walks up from the page's parent and decrements each Count. A node whose Count reaches 0
		/// is removed from its own parent's Kids on the next pass. For example, a page that is the
		/// only kid of node A under the root leaves A with Count 0, and A is then dropped from the
		/// root's Kids.
		/// </summary>
		private void RemoveFromPageTree(PdfPage page)
		{
			PdfCosDictionary current = null;
			PdfCosDictionary parentRef = page.CosDictionary;

			PdfCosDictionary curParentRef = parentRef[PdfNames.Parent] as PdfCosDictionary;

			while(curParentRef != null)
			{
				current = null;

				PdfCosNumber countRef = curParentRef[PdfNames.Count] as PdfCosNumber;
				if(countRef != null)
				{
					double newCount = countRef.Value - 1;
					curParentRef[PdfNames.Count] = new PdfCosNumber(newCount);
					current = newCount == 0 ? curParentRef : null;
				}

				PdfCosArray kidsRef = curParentRef[PdfNames.Kids] as PdfCosArray;
				if(kidsRef != null && parentRef != null)
				{
					kidsRef.Remove(parentRef);
					parentRef[PdfNames.Parent] = null;
				}
				parentRef = current;
				curParentRef = curParentRef[PdfNames.Parent] as PdfCosDictionary;
			}
		}

		private void ClearOutlineDestinations(PdfOutlineItemCollection outline, PdfPage page)
		{
			// Only top-level outline items are checked. A GoTo action's destination is used in
			// place of the item's own Destination.
			for(int i = 0;i < outline.Count;i++)
			{
				PdfPageDirectDestination destination = null;
				PdfGoToAction action = outline[i].Action as PdfGoToAction;
				if(action != null)
					destination = action.Destination as PdfPageDirectDestination;
				else
					destination = outline[i].Destination as PdfPageDirectDestination;

				if(destination != null)
				{
					if(destination.Page == page)
						destination.Page = null;
				}
			}
		}
	}
}
