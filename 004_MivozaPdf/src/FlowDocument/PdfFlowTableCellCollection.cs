using System.Collections.ObjectModel;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the collection of the <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTableCell"/> objects.
	/// </summary>
	public class PdfFlowTableCellCollection : Collection<PdfFlowTableCell>
	{
		/// <summary>
		/// Owning row assigned to every cell added or replaced.
		/// </summary>
		PdfFlowTableRow row;

		internal PdfFlowTableCellCollection(PdfFlowTableRow row)
		{
			this.row = row;
		}

		/// <summary>
		/// Inserts an element into the Collection at the specified index. This method is overriden to set the parent row of the cell.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfFlowTableCell newItem)
		{
			// Null items are allowed in; only non-null cells get their Row set.
			if (newItem != null)
				newItem.Row = row;

			base.InsertItem(index, newItem);
		}

		/// <summary>
		/// Replaces the element at the specified index. This method is overriden to set the parent row of the cell.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="newItem">The new value for the element at the specified index.</param>
		protected override void SetItem(int index, PdfFlowTableCell newItem)
		{
			// Unlike InsertItem, a null newItem throws here.
			newItem.Row = row;
			base.SetItem(index, newItem);
		}

		/// <summary>
		/// Removes the element at the specified index of the Collection. This method is overriden to clear the parent row of the cell.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			// Detach before removal so the cell no longer resolves table borders or backgrounds.
			this[index].Row = null;
			base.RemoveItem(index);
		}

		/// <summary>
		/// Removes all elements from the Collection.
		/// </summary>
		protected override void ClearItems()
		{
			// Cells removed here keep their Row, unlike RemoveItem.
			base.ClearItems();
		}
	}
}
