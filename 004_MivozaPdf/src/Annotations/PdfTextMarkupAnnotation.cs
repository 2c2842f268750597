// Missing from the tree; written from its caller (PdfAnnotation.AddControl: /Highlight, /Underline, /StrikeOut, /Squiggly).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// A text markup annotation (highlight, underline, strikeout or squiggly) loaded from a page.
	/// </summary>
	public class PdfTextMarkupAnnotation : PdfMarkupAnnotation
	{
		internal PdfTextMarkupAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.TextMarkup;
		}
	}
}
