// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Review state of a text annotation.
	/// </summary>
	public enum PdfTextAnnotationState
	{
		None,
		NoState,
		Marked,
		Unmarked,
		Accepted,
		Rejected,
		Cancelled,
		Completed,
	}
}
