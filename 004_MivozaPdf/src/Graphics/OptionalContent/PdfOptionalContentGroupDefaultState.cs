// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Initial state of optional content groups.
	/// </summary>
	public enum PdfOptionalContentGroupDefaultState
	{
		None,
		On,
		Off,
	}
}
