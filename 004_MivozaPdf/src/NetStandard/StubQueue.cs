// The library's private dictionary keys (markers it puts on objects while building or saving a
// document). Missing from the tree; written from their callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal static class StubQueue
	{
		/// <summary>
		/// Key of the marked-content list of a page: pairs of MCID and structure element.
		/// </summary>
		internal static readonly PdfCosName handler = PdfNames.GetMatchingName("/MivozaMarkedContent");

		/// <summary>
		/// Key under which a font dictionary keeps its font holder until the font is written.
		/// </summary>
		internal static readonly PdfCosName firstName = PdfNames.GetMatchingName("/MivozaFontHolder");

		/// <summary>
		/// Key marking a content stream added by the library.
		/// </summary>
		internal static readonly PdfCosName syncObjectLength = PdfNames.GetMatchingName("/MivozaContentRole");

		/// <summary>
		/// Marker value: stream holding flattened annotations.
		/// </summary>
		internal static readonly PdfCosName uriCollection = PdfNames.GetMatchingName("/FlattenedAnnotations");

		/// <summary>
		/// Marker value: stream holding flattened form fields.
		/// </summary>
		internal static readonly PdfCosName containerAvailable = PdfNames.GetMatchingName("/FlattenedFields");
	}
}
