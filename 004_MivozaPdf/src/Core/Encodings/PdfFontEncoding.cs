// Missing from the tree; written from its callers (the cmap table reader).
namespace Mivoza.Pdf.Core.Encodings
{
	/// <summary>
	/// Character encoding of a font's character map.
	/// </summary>
	public enum PdfFontEncoding
	{
		None,
		Unicode,
		MacRoman,
		MicrosoftSymbol,
		ShiftJis,
		GB2312,
		Big5,
		Wansung,
		Johab,
	}
}
