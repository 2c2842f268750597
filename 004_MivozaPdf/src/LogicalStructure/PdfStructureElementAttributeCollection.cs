/*
 * Keeps a list of attributes and a PdfCosArray of their dictionaries in step, mirroring each
 * insert, replace, remove and clear at the same index.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	public class PdfStructureElementAttributeCollection : Collection<PdfStructureElementAttribute>
	{
		private PdfCosArray array;

		public PdfStructureElementAttributeCollection()
		{
			array = new PdfCosArray();
		}

		internal PdfStructureElementAttributeCollection(PdfCosArray array)
		{
			this.array = array;
		}

		/// <summary>
		/// Exposes the backing array, which PdfStructureElement.Attributes stores under its A key.
		/// </summary>
		internal PdfCosObject CheckActivator
		{
			get
			{
				return array;
			}
		}

		protected override void InsertItem(int index, PdfStructureElementAttribute newItem)
		{
			// The base call runs first, so an index outside the list throws before the array is
			// changed.
			base.InsertItem(index, newItem);
			array.Insert(index, newItem.CosDictionary);
		}

		protected override void SetItem(int index, PdfStructureElementAttribute newItem)
		{
			base.SetItem(index, newItem);
			array[index] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			array.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			array.Clear();
		}
	}
}
