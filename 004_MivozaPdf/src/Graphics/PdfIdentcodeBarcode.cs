/*
 * An interleaved 2-of-5 variant requiring 11 digits. The check digit weights the digits 4, 9, 4, …
 * from the first, then takes (10 − sum mod 10) mod 10. The text is reformatted as "NN.NNN NNN.NNN
 * N", which needs at least 12 characters.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfIdentcodeBarcode : PdfCode25InterleavedBarcode
	{
		public PdfIdentcodeBarcode() { }
		public PdfIdentcodeBarcode(string data) : base(data) { }
		protected override void Initialize()
		{
			base.Initialize();
			requiredLength = new int[] { 11 };
			showCheckSum = true;
		}
		protected internal override char[] GetCheckSumSymbols()
		{
			char[] checkcode = new char[1];
			//determine check digit value
			int sum = 0;
			int[] weightage = { 4, 9 };
			for (int i = 0; i < data.Length; i++)
			{
				sum += ((data[i] - 48) * weightage[i % 2]);
			}
			sum = sum % 10;
			//subtract this from 10 to get the check digit
			sum = (10 - sum) % 10;
			checkcode[0] = (char)(48 + sum);
			return checkcode;
		}

		protected override string GetBarcodeText()
		{
			string ctext = base.GetBarcodeText();
			ctext = ctext.Substring(0, 2) + "." + ctext.Substring(2, 3) + " " + ctext.Substring(5, 3) + "." + ctext.Substring(8, 3) + " " + ctext.Substring(11, 1);
			return ctext;
		}
	}
}
