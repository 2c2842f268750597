// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Role of a form field in the logical structure.
	/// </summary>
	public enum PdfStandardPrintFieldRole
	{
		NotSet,
		Radiobutton,
		Checkbox,
		Pushbutton,
		Textbox,
		Listbox,
	}
}
