/*
 * EAN configuration with the fixed prefix "978" and 9 data digits, shown as two 6-digit halves
 * with the check digit kept inline.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfIsbnBarcode : PdfEanBarcode
	{
		public PdfIsbnBarcode() { }

		public PdfIsbnBarcode(string data) : base(data) { }

		protected override void Initialize()
		{
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			requiredLength = new int[] { 9 };
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}

		protected override string GetDataPrefix()
		{
			return "978";
		}
	}
}
