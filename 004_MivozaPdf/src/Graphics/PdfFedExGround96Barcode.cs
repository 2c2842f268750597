using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfFedExGround96Barcode : PdfCode128CBarcode
	{
		public PdfFedExGround96Barcode() { }
		public PdfFedExGround96Barcode(string data) : base(data) { }

		protected override void Initialize()
		{
			base.Initialize();
			allowedSymbols = "0123456789";
			requiredLength = new int[] { 21 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		protected override string GetBarcodeText()
		{
			string barcodedata = GetDataForChecksum();
			return "(" + barcodedata.Substring(0, 7) + ") " + barcodedata.Substring(7, 7) + " " + barcodedata.Substring(14);
		}

		protected internal override string GetDataForChecksum()
		{
			string inputData = data.Substring(7, 14);//this will return string of 14 characters
			int conditionalSum = 0;
			int oddSum = 0;
			for (int i = 0; i < inputData.Length; i++)
			{
				if (i % 2 == 0)
				{
					conditionalSum += inputData[i] - 48;
				}
				else
				{
					oddSum += (3 * (inputData[i] - 48));
				}
			}
			int cdigit = (conditionalSum + oddSum) % 10;
			// Example: a weighted sum of 57 gives 7 and then 3; a sum of 60 gives 0, and the outer
			// mod keeps it 0 instead of 10.
			cdigit = (10 - cdigit) % 10;
			return data + ((char)(cdigit + 48)).ToString();
		}

		protected override string GetBarcodeSymbols()
		{
			//pre-process info
			string barocdestartsymbol = (startSymbol != '\0') ? ((showStartStopCharacters) ? startSymbol.ToString() : "") : "";
			string barocdestopsymbol = (stopSymbol != '\0') ? ((showStartStopCharacters) ? stopSymbol.ToString() : "") : "";
			string barcoderegularSymbol = new string('\u00f0', 1);

			char[] checksumsymbol = GetCheckSumSymbols();
			string dataToEncode = GetDataForChecksum();

			//encode data with appropriate characters for this type of barcode
			dataToEncode = barocdestartsymbol + barcoderegularSymbol + GetDataToEncode(dataToEncode) + checksumsymbol[0] + barocdestopsymbol;
			return dataToEncode;
		}
	}
}
