/*
 * Check-box widget adding nothing to PdfCheckWidget; both constructors pass straight through.
 */
namespace Mivoza.Pdf.Forms
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;

	public class PdfCheckBoxWidget : PdfCheckWidget
	{
		public PdfCheckBoxWidget()
			: base()
		{
		}

		internal PdfCheckBoxWidget(PdfCosDictionary dictionary)
			: base(dictionary)
		{
		}
	}
}
