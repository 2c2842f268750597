// The array of number formats of a measure (ISO 32000 12.9). Missing from the tree; written from
// its caller (PdfRectilinearMeasure), after PdfViewportCollection.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents a chain of number formats.
	/// </summary>
	public class PdfNumberFormatCollection : System.Collections.ObjectModel.Collection<PdfNumberFormat>
	{
		private PdfCosArray handler = new PdfCosArray();

		/// <summary>
		/// Returns the number format array.
		/// </summary>
		internal PdfCosArray CheckActivator
		{
			get { return handler; }
		}

		protected override void InsertItem(int index, PdfNumberFormat format)
		{
			base.InsertItem(index, format);
			handler.Insert(index, format.handler);
		}

		protected override void RemoveItem(int index)
		{
			PdfNumberFormat removed = this[index];
			base.RemoveItem(index);
			handler.Remove(removed.handler);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			handler.Clear();
		}
	}
}
