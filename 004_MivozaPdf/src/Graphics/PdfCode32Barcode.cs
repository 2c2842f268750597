/*
 * Computes a check digit for an eight-digit number, rewrites the nine resulting digits in base 32,
 * and draws them with the machinery of PdfCode39Barcode. Initialize sets the fields and a table of
 * 32 base-32 characters plus '*'. GetBarcodeSymbols calls GetCheckSumSymbols, appends the digit,
 * and converts the result through GetDataToEncode. The display text gets an "A" prefix, but the
 * bars do not.
 */
namespace Mivoza.Pdf.Graphics
{
	public class PdfCode32Barcode : PdfCode39Barcode
	{
		string filterCollection = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

		public PdfCode32Barcode()
		{ }

		public PdfCode32Barcode(string data)
		{
			Data = data;
		}

		protected override void Initialize()
		{
			startSymbol = '*';
			stopSymbol = '*';
			wideToNarrowRatio = 3;
			allowedSymbols = "0123456789";
			// GetCheckSumSymbols reads data[0] through data[7] directly. Data shorter than eight
			// characters throws an IndexOutOfRangeException there.
			requiredLength = new int[] { 8 };
			showCheckSum = true;

			// The keys are exactly the characters of filterCollection, in the same order, and each
			// second argument equals that character's index. allowedSymbols stays digits-only
			// because letters appear only after the base-32 conversion.
			symbolDescriptors['0'] = new NetStandard.BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 }); // 0
			symbolDescriptors['1'] = new NetStandard.BarcodeSymbolDescriptor('1', 0x01, new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 }); // 1
			symbolDescriptors['2'] = new NetStandard.BarcodeSymbolDescriptor('2', 0x02, new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 }); // 2
			symbolDescriptors['3'] = new NetStandard.BarcodeSymbolDescriptor('3', 0x03, new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 }); // 3
			symbolDescriptors['4'] = new NetStandard.BarcodeSymbolDescriptor('4', 0x04, new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 }); // 4
			symbolDescriptors['5'] = new NetStandard.BarcodeSymbolDescriptor('5', 0x05, new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 }); // 5
			symbolDescriptors['6'] = new NetStandard.BarcodeSymbolDescriptor('6', 0x06, new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 }); // 6
			symbolDescriptors['7'] = new NetStandard.BarcodeSymbolDescriptor('7', 0x07, new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 }); // 7
			symbolDescriptors['8'] = new NetStandard.BarcodeSymbolDescriptor('8', 0x08, new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 }); // 8
			symbolDescriptors['9'] = new NetStandard.BarcodeSymbolDescriptor('9', 0x09, new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 }); // 9
			symbolDescriptors['B'] = new NetStandard.BarcodeSymbolDescriptor('B', 0x0A, new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 }); // 10
			symbolDescriptors['C'] = new NetStandard.BarcodeSymbolDescriptor('C', 0x0B, new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 }); // 11
			symbolDescriptors['D'] = new NetStandard.BarcodeSymbolDescriptor('D', 0x0C, new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 }); // 12
			symbolDescriptors['F'] = new NetStandard.BarcodeSymbolDescriptor('F', 0x0D, new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 }); // 13
			symbolDescriptors['G'] = new NetStandard.BarcodeSymbolDescriptor('G', 0x0E, new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 }); // 14
			symbolDescriptors['H'] = new NetStandard.BarcodeSymbolDescriptor('H', 0x0F, new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 }); // 15
			symbolDescriptors['J'] = new NetStandard.BarcodeSymbolDescriptor('J', 0x10, new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 }); // 16
			symbolDescriptors['K'] = new NetStandard.BarcodeSymbolDescriptor('K', 0x11, new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 }); // 17
			symbolDescriptors['L'] = new NetStandard.BarcodeSymbolDescriptor('L', 0x12, new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 }); // 18
			symbolDescriptors['M'] = new NetStandard.BarcodeSymbolDescriptor('M', 0x13, new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 }); // 19
			symbolDescriptors['N'] = new NetStandard.BarcodeSymbolDescriptor('N', 0x14, new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 }); // 20
			symbolDescriptors['P'] = new NetStandard.BarcodeSymbolDescriptor('P', 0x15, new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 }); // 21
			symbolDescriptors['Q'] = new NetStandard.BarcodeSymbolDescriptor('Q', 0x16, new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 }); // 22
			symbolDescriptors['R'] = new NetStandard.BarcodeSymbolDescriptor('R', 0x17, new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 }); // 23
			symbolDescriptors['S'] = new NetStandard.BarcodeSymbolDescriptor('S', 0x18, new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 }); // 24
			symbolDescriptors['T'] = new NetStandard.BarcodeSymbolDescriptor('T', 0x19, new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 }); // 25
			symbolDescriptors['U'] = new NetStandard.BarcodeSymbolDescriptor('U', 0x1A, new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 }); // 26
			symbolDescriptors['V'] = new NetStandard.BarcodeSymbolDescriptor('V', 0x1B, new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 }); // 27
			symbolDescriptors['W'] = new NetStandard.BarcodeSymbolDescriptor('W', 0x1C, new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 }); // 28
			symbolDescriptors['X'] = new NetStandard.BarcodeSymbolDescriptor('X', 0x1D, new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 }); // 29
			symbolDescriptors['Y'] = new NetStandard.BarcodeSymbolDescriptor('Y', 0x1E, new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 }); // 30
			symbolDescriptors['Z'] = new NetStandard.BarcodeSymbolDescriptor('Z', 0x1F, new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 }); // 31
			// The same '*' entry serves as both startSymbol and stopSymbol.
			symbolDescriptors['*'] = new NetStandard.BarcodeSymbolDescriptor('*', 0, new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 }); // start/ stop
		}

		/// <summary>
		/// Digits at one-based positions 1, 3, 5 and 7 are summed as they are. Digits at positions
		/// 2, 4, 6 and 8 are doubled and their digit sums are added. The total modulo 10 is the
		/// check digit.
		/// </summary>
		protected internal override char[] GetCheckSumSymbols()
		{
			int zero = (int)'0';
			int digit1 = data[0] - zero;
			int doubled2 = (int)(2 * (data[1] - zero));
			int digit3 = data[2] - zero;
			int doubled4 = (int)(2 * (data[3] - zero));
			int digit5 = data[4] - zero;
			int doubled6 = (int)(2 * (data[5] - zero));
			int digit7 = data[6] - zero;
			int doubled8 = (int)(2 * (data[7] - zero));

			// A doubled digit is at most 18, so tens plus units gives its digit sum. For example,
			// 16 contributes 1 + 6 = 7.
			int evenSum = (doubled2 / 10) + (doubled4 / 10) + (doubled6 / 10) + (doubled8 / 10) + (doubled2 % 10) + (doubled4 % 10) + (doubled6 % 10) + (doubled8 % 10);
			int oddSum = digit1 + digit3 + digit5 + digit7;
			// For "12345678": oddSum = 1 + 3 + 5 + 7 = 16. The doubled values are 4, 8, 12 and 16,
			// giving evenSum = 22. The total 38 % 10 gives the check digit '8'.
			int checkDigit = (evenSum + oddSum) % 10;
			return new char[] { ((char)(checkDigit + (int)'0')) };
		}

		protected override string GetBarcodeSymbols()
		{
			string startSymbols = (startSymbol != '\0') && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stopSymbols = (stopSymbol != '\0') && showStartStopCharacters ? new string(stopSymbol, 1) : "";
			char[] checkSumSymbols = null;
			string totalCheckSumSymbols = "";
			checkSumSymbols = this.GetCheckSumSymbols();
			if (checkSumSymbols != null)
			{
				for (int i = 0; i < checkSumSymbols.Length; i++)
				{
					totalCheckSumSymbols = totalCheckSumSymbols + checkSumSymbols[i];
				}
			}
			// Eight digits plus the check digit make at most 999999999, which fits in an int for
			// the int.Parse in GetDataToEncode.
			return startSymbols + this.GetDataToEncode(data + totalCheckSumSymbols) + stopSymbols;
		}

		// converting to base 32 procedure
		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int num = int.Parse(originalData);

			// Input 0 skips the loop entirely and returns just "0".
			while (num != 0)
			{
				int rem = num % 32;
				num /= 32;

				// Remainders come out least significant first, and inserting each at the front
				// reverses them into order. For example, 123456788 yields 3, 21, 23, 19, 8, 20,
				// which gives "3PRM8N".
				sb.Insert(0, filterCollection[rem]);
			}

			// A "0" is always prefixed. For the example above the result is "03PRM8N".
			return "0" + sb.ToString();
		}

		protected override string GetBarcodeText()
		{
			// The "A" goes only into the text returned here. GetBarcodeSymbols never adds it, so
			// it is not encoded in the bars.
			return "A" + base.GetBarcodeText();
		}
	}
}
