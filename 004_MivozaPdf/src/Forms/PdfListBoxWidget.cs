// Missing from the tree; written from its caller (PdfField builds one for each /Ch list box widget).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a widget of a list box field.
	/// </summary>
	public class PdfListBoxWidget : PdfFieldWidget
	{
		internal PdfListBoxWidget(PdfCosDictionary handler)
			: base(handler)
		{

		}
	}
}
