namespace Mivoza.Pdf.Forms
{
	using System;
	using System.Collections.ObjectModel;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Mirrors the form's CO array, the calculation order. Each change to the collection is applied
	/// to that array at the same index.
	/// </summary>
	public class PdfCalculatedFieldCollection : Collection<PdfField>
	{
		PdfForm form;

		internal PdfCalculatedFieldCollection(PdfForm form)
		{
			this.form = form;

			if (form != null)
			{
				var array = this.form.CosDictionary[PdfNames.CO] as PdfCosArray;
				if (array == null)
				{
					array = new PdfCosArray();
					this.form.CosDictionary[PdfNames.CO] = array;
				}
			}
		}

		/// <summary>
		/// Inserts an element into the System.Collections.ObjectModel.Collection`1 at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfField newItem)
		{
			// Duplicates are silently ignored, which keeps both lists the same length.
			if (this.IndexOf(newItem) == -1) //item with same name does not exist yet
			{
				var clist = this.form.CosDictionary[PdfNames.CO] as PdfCosArray;
				if (clist == null)
				{
					clist = new PdfCosArray();
					this.form.CosDictionary[PdfNames.CO] = clist;
				}

				base.InsertItem(index, newItem);
				clist.Insert(index, newItem.CopyResource);
			}
		}

		protected override void SetItem(int index, PdfField newItem)
		{
			base.SetItem(index, newItem);
			var clist = this.form.CosDictionary[PdfNames.CO] as PdfCosArray;
			if (clist == null)
			{
				clist = new PdfCosArray();
				this.form.CosDictionary[PdfNames.CO] = clist;
			}

			clist[index] = newItem.CopyResource;
		}

		/// <summary>
		/// Removes the element at the specified index of the System.Collections.ObjectModel.Collection`1
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			var clist = this.form.CosDictionary[PdfNames.CO] as PdfCosArray;
			clist.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			// The CO entry is removed entirely, and it is recreated on the next insert.
			this.form.CosDictionary[PdfNames.CO] = null;
			base.ClearItems();
		}
	}
}
