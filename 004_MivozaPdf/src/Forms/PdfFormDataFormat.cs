// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Format of imported or exported form data.
	/// </summary>
	public enum PdfFormDataFormat
	{
		FDF,
		XFDF,
		XML,
	}
}
