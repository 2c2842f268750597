// Missing from the tree; written from its caller (PdfComboBoxWidget reads SelectedItem.Name).
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// An item of a choice field, shown by its name.
	/// </summary>
	public class PdfListItem
	{
		internal PdfListItem(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Gets the text shown for the item.
		/// </summary>
		public string Name { get; private set; }
	}
}
