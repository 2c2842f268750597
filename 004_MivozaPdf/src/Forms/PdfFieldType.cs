// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Form field kind.
	/// </summary>
	public enum PdfFieldType
	{
		Unknown,
		TextBox,
		CheckBox,
		RadioButton,
		PushButton,
		ComboBox,
		ListBox,
		Signature,
	}
}
