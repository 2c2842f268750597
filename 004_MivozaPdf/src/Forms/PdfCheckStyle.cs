// Missing from the tree; written from its callers. The mark drawn in a checked box or radio
// button (the ZapfDingbats glyph of the widget's /MK /CA).
namespace Mivoza.Pdf.Forms
{
	public enum PdfCheckStyle
	{
		Check,
		Circle,
		Cross,
		Diamond,
		Square,
		Star,
	}
}
