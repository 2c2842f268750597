// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// When an optional content group is printed.
	/// </summary>
	public enum PdfOptionalContentGroupPrintState
	{
		PrintWhenVisible,
		AlwaysPrint,
		NeverPrint,
	}
}
