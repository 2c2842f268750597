// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Format a submit-form action sends the data in.
	/// </summary>
	public enum PdfSubmitDataFormat
	{
		FDF,
		HTML,
		XFDF,
		Pdf,
	}
}
