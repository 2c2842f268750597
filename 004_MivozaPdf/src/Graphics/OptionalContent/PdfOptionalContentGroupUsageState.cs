// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Usage state of an optional content group.
	/// </summary>
	public enum PdfOptionalContentGroupUsageState
	{
		Undefined,
	}
}
