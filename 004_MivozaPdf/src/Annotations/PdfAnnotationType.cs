// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Annotation kind.
	/// </summary>
	public enum PdfAnnotationType
	{
		Unknown,
		Text,
		Link,
		FreeText,
		Line,
		Square,
		Circle,
		Polygon,
		Polyline,
		Ink,
		Popup,
		RubberStamp,
		Sound,
		Screen,
		Widget,
		Redaction,
		RichMedia,
		FileAttachment,
		TextMarkup,
		ThreeD,
	}
}
