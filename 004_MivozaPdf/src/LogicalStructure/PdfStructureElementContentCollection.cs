// The children of a structure element when there are several (a /K array); missing from the tree,
// written from its callers.
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Collection of the contents of a structure element.
	/// </summary>
	public class PdfStructureElementContentCollection : Collection<IPdfStructureElementContent>, IPdfStructureElementContent
	{
		private PdfCosArray cosArray;

		/// <summary>
		/// An empty collection.
		/// </summary>
		public PdfStructureElementContentCollection()
		{
			cosArray = new PdfCosArray();
		}

		/// <summary>
		/// The contents listed in a loaded /K array.
		/// </summary>
		internal PdfStructureElementContentCollection(PdfStructureElement parent, PdfCosArray array, PdfFixedDocument document)
		{
			cosArray = array;
			ShowBitmap = parent;
			for (int i = 0; i < array.Length; i++)
			{
				IPdfStructureElementContent content = PdfStructureElement.DetachDockingPane(parent, array[i], document);
				if (content != null)
					base.InsertItem(Count, content);
			}
		}

		/// <summary>
		/// The element that owns the collection.
		/// </summary>
		internal PdfStructureElement ShowBitmap { get; set; }

		/// <summary>
		/// The /K array.
		/// </summary>
		public PdfCosObject CosContent
		{
			get { return cosArray; }
		}

		protected override void InsertItem(int index, IPdfStructureElementContent item)
		{
			base.InsertItem(index, item);
			cosArray.Insert(index, item.CosContent);
			// An element added to a collection that already has its owner gets it as parent, as
			// the owner's Children setter gives the elements already in it.
			PdfStructureElement element = item as PdfStructureElement;
			if (element != null && ShowBitmap != null)
				element.Parent = ShowBitmap;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			cosArray.RemoveAt(index);
		}

		protected override void SetItem(int index, IPdfStructureElementContent item)
		{
			base.SetItem(index, item);
			cosArray[index] = item.CosContent;
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			cosArray.Clear();
		}
	}
}
