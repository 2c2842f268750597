using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Page content which contains Optional Content Groups (OCG) with visibility states.
	/// </summary>
	public class PdfPageOptionalContent : PdfPageContent
	{
		/// <summary>
		/// Only passes the page dictionary to the base class.
		/// </summary>
		internal PdfPageOptionalContent(PdfCosDictionary context)
			: base(context)
		{
		}
	}
}
