// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Standard 14 font faces used.
	/// </summary>
	public enum PdfStandardFontFace
	{
		Helvetica,
		HelveticaBold,
		HelveticaItalic,
		HelveticaBoldItalic,
		Courier,
		TimesRoman,
		ZapfDingbats,
	}
}
