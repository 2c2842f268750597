/*
 * Keeps a list of outline items and mirrors every change into the PDF objects behind them. Each
 * insert, replace or remove updates the items' /Prev and /Next links and the parent dictionary's
 * /First and /Last entries. Inserts and removals also update the parent's /Count. The parent
 * dictionary is the owner item's dictionary or, when there is no owner, the /Outlines entry of the
 * document catalog. The base Collection change runs before the linking code, so that code sees the
 * list as it is after the change.
 */
namespace Mivoza.Pdf
{
	using System;
	using System.Collections.ObjectModel;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	
	/// <summary>
	/// Represents outline item collection.
	/// </summary>
	public class PdfOutlineItemCollection : Collection<PdfOutlineItem>
	{
		#region Private fields

		/// <summary>
		/// Item whose children this collection holds; null marks the top level, whose parent
		/// dictionary is read from the catalog of document.
		/// </summary>
		private PdfOutlineItem owner;
		/// <summary>
		/// Dereferenced only when owner is null, to reach the catalog, so a top-level collection
		/// needs it assigned before it is changed.
		/// </summary>
		private PdfFixedDocument document;
		/// <summary>
		/// When true, InsertItem leaves the parent's /Count untouched; RemoveItem changes it
		/// regardless.
		/// </summary>
		private bool skipCountUpdate;

		#endregion
		
		#region  Constructors and Destructors
		
		/// <summary>
		/// Initialize an instance of a <see cref="PdfOutlineItemCollection"/> class.
		/// </summary>
		/// <param name="handler">
		/// Outline item owner.
		/// </param>
		internal PdfOutlineItemCollection(PdfOutlineItem handler)
		{
			this.owner = handler;
			this.skipCountUpdate = false;
		}
		
		#endregion
		
		#region Internal properties

		internal PdfOutlineItem BatchBuildConnection
		{
			get { return owner; }
			set { owner = value; }
		}

		internal PdfFixedDocument SearchBuilder
		{
			get { return document; }
			set { document = value; }
		}

		internal bool SplitMenu
		{
			get { return skipCountUpdate; }
			set { skipCountUpdate = value; }
		}

		#endregion
		
		#region Protected methods
		
		/// <summary>
		/// Insert outline item in collection.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which item should be inserted.
		/// </param>
		/// <param name="newItem">
		/// Item that should be inserted.
		/// </param>
		/// <exception cref="System.ArgumentNullException"><paramref name="newItem"/> is <see langword="null"/>.</exception>
		protected override void InsertItem(int index, PdfOutlineItem newItem)
		{
			if (newItem == null)
				throw new ArgumentNullException("outline");
			
			base.InsertItem(index, newItem);

			newItem.Parent = this.owner;
			// At the top level, the new item's own dictionary gets /Parent pointing to the
			// outlines dictionary, but only if the catalog holds that entry as a dictionary.
			if (this.owner == null)
			{
				PdfCosDictionary outlineDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;

				if (outlineDictionary != null)
					newItem.SplitMenu[PdfNames.Parent] = outlineDictionary;
			}

			this.LinkItem(index, newItem);
			
			PdfCosDictionary parentDictionary = null;
			
			if (this.owner != null)
				parentDictionary = this.owner.SplitMenu;
			else
				parentDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
			
			// /Count moves away from zero, so its sign is kept: 3 becomes 4, while 0 becomes -1
			// and -2 becomes -3.
			if (this.skipCountUpdate == false)
			{
				int count = parentDictionary.AttachControl("/Count", 0);

				if (count > 0)
					count += 1;
				else
					count -= 1;

				parentDictionary[PdfNames.Count] = new PdfCosNumber(count);
			}
		}
		
		/// <summary>
		/// Replace outline item.
		/// </summary>
		/// <param name="index">The zero-based index of item to replace.</param>
		/// <param name="newItem">Item that should be inserted.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="newItem"/> is <see langword="null"/>.</exception>
		protected override void SetItem(int index, PdfOutlineItem newItem)
		{
			if (newItem == null)
				throw new ArgumentNullException("outline");

			// The replaced item is unlinked and orphaned before the swap; /Count is left alone
			// because the number of items stays the same.
			PdfOutlineItem oldItem = this[index];

			oldItem.SplitMenu[PdfNames.Prev] = null;
			oldItem.SplitMenu[PdfNames.Next] = null;
			oldItem.Parent = null;
			
			base.SetItem(index, newItem);

			newItem.Parent = this.owner;
			this.LinkItem(index, newItem);
		}
		
		/// <summary>
		/// Remove item from collection.
		/// </summary>
		/// <param name="index">The zero-based index of item to remove.</param>
		protected override void RemoveItem(int index)
		{
			PdfOutlineItem item = this[index];

			base.RemoveItem(index);

			// The neighbours are read from the removed item's links, which still point at them.
			// Each neighbour drops its link to the item, and when both exist they are joined to
			// each other.
			PdfCosDictionary prevItem = item.SplitMenu[PdfNames.Prev] as PdfCosDictionary;

			if (prevItem != null)
				prevItem[PdfNames.Next] = null;

			PdfCosDictionary nextItem = item.SplitMenu[PdfNames.Next] as PdfCosDictionary;

			if (nextItem != null)
				nextItem[PdfNames.Prev] = null;

			if (prevItem != null && nextItem != null)
			{
				prevItem[PdfNames.Next] = item.SplitMenu[PdfNames.Next];
				nextItem[PdfNames.Prev] = item.SplitMenu[PdfNames.Prev];
			}

			item.SplitMenu[PdfNames.Prev] = null;
			item.SplitMenu[PdfNames.Next] = null;

			PdfCosDictionary parentDictionary = null;
			
			if (this.owner != null)
				parentDictionary = this.owner.SplitMenu;
			else
				parentDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
			
			// Count has already dropped, so index == Count means the removed item was last.
			// Removing index 2 of [A, B, C] leaves Count 2, so /Last becomes B, while removing
			// index 1 leaves /First and /Last as they were.
			if (index == 0)
			{
				parentDictionary[PdfNames.First] = null;

				if (this.Count > 0)
					parentDictionary[PdfNames.First] = this.Items[0].SplitMenu;
			}

			if (index == this.Count)
			{
				parentDictionary[PdfNames.Last] = null;

				if (this.Count > 0)
					parentDictionary[PdfNames.Last] = this.Items[this.Count - 1].SplitMenu;
			}

			// The insert rule in reverse: 3 becomes 2 and -1 becomes 0.
			int count = parentDictionary.AttachControl("/Count", 0);

			if (count > 0)
				count -= 1;
			else
				count += 1;

			parentDictionary[PdfNames.Count] = new PdfCosNumber(count);

			item.Parent = null;
		}
		
		/// <summary>
		/// Remove all item from collection.
		/// </summary>
		protected override void ClearItems()
		{
			PdfCosDictionary parentDictionary = null;
			
			if (this.owner != null)
				parentDictionary = this.owner.SplitMenu;
			else
				parentDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
			
			parentDictionary[PdfNames.First] = null;
			parentDictionary[PdfNames.Last] = null;
			parentDictionary[PdfNames.Count] = new PdfCosNumber(0);
			
			// Each child's own Items are cleared before this list is emptied.
			foreach (PdfOutlineItem item in this.Items)
				item.Items.Clear();
			
			base.ClearItems();
		}
		
		#endregion
		
		#region Private methods

		/// <summary>
		/// Runs after the base insert or set, so Count already includes the item. Index 0 makes it
		/// /First and links it to Items[1], and the last index makes it /Last and links it to the
		/// item before it. A lone item (Count 1) passes both of these branches, ending with null
		/// /Prev and /Next and serving as both /First and /Last.
		/// </summary>
		private void LinkItem(int index, PdfOutlineItem item)
		{
			if (index == 0)
			{
				item.SplitMenu[PdfNames.Prev] = null;

				if (this.Count > 1)
				{
					item.SplitMenu[PdfNames.Next] = this.Items[1].SplitMenu;
					this.Items[1].SplitMenu[PdfNames.Prev] = item.SplitMenu;
					this.Items[1].SplitMenu.ViewMemory = false;
				}
				else
					item.SplitMenu[PdfNames.Next] = null;
				
				PdfCosDictionary parentDictionary = null;
			
				if (this.owner != null)
					parentDictionary = this.owner.SplitMenu;
				else
					parentDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
				
				parentDictionary[PdfNames.First] = item.SplitMenu;
			}

			if (index == this.Count - 1)
			{
				item.SplitMenu[PdfNames.Next] = null;

				if (this.Count > 1)
				{
					item.SplitMenu[PdfNames.Prev] = this.Items[index - 1].SplitMenu;
					this.Items[index - 1].SplitMenu[PdfNames.Next] = item.SplitMenu;
					this.Items[index - 1].SplitMenu.ViewMemory = false;
				}
				else
					item.SplitMenu[PdfNames.Prev] = null;
				
				PdfCosDictionary parentDictionary = null;
			
				if (this.owner != null)
					parentDictionary = this.owner.SplitMenu;
				else
					parentDictionary = this.document.CloseFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
				
				parentDictionary[PdfNames.Last] = item.SplitMenu;
			}
			
			// Middle positions link both neighbours. Inserting B at 1 into [A, C] gives Count 3,
			// so B gets /Prev A and /Next C, and both neighbours point back to B.
			if (index > 0)
			{
				if (index < this.Count - 1)
				{
					item.SplitMenu[PdfNames.Prev] = this.Items[index - 1].SplitMenu;
					this.Items[index - 1].SplitMenu[PdfNames.Next] = item.SplitMenu;
					this.Items[index - 1].SplitMenu.ViewMemory = false;
					
					item.SplitMenu[PdfNames.Next] = this.Items[index + 1].SplitMenu;
					this.Items[index + 1].SplitMenu[PdfNames.Prev] = item.SplitMenu;
					this.Items[index + 1].SplitMenu.ViewMemory = false;
				}
			}
		}
		
		#endregion
	}
}
