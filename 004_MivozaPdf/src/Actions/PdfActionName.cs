// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Predefined viewer actions.
	/// </summary>
	public enum PdfActionName
	{
		NextPage,
		PrevPage,
		FirstPage,
		LastPage,
		Print,
	}
}
