namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Interleaved two-of-five barcode that encodes digits two at a time. The first digit of each
	/// pair sets the bars and the second sets the spaces of one ten-element pattern, so only digits
	/// are accepted.
	/// </summary>
	public class PdfCode25InterleavedBarcode : PdfCode25Barcode
	{
		public PdfCode25InterleavedBarcode()
		{ }

		public PdfCode25InterleavedBarcode(string data)
			: base(data)
		{ }

		/// <summary>
		/// Builds the symbol table, keyed by a digit pair's numeric value (0-99) rather than by a
		/// printable character.
		/// </summary>
		protected override void Initialize()
		{
			// Start and stop sit at 0xFE and 0xFF, outside the pair range 0-99, so they never
			// collide with a data key.
			startSymbol = (char)0xFE;
			stopSymbol = (char)0xFF;
			allowedSymbols = "0123456789";
			// Pair patterns are drawn back to back with no gap between them.
			intercharacterGapSize = 0;
			wideToNarrowRatio = 3.0;

			// Key and value are the pair's number, so '\x17' is the pair "23". The ten widths
			// interleave the two digits: positions 0,2,4,6,8 belong to the first digit and
			// 1,3,5,7,9 to the second. Each half has exactly two wide (2) elements. For example,
			// '\x00' and '\x01' share the same even positions 1,1,2,2,1 because both pairs begin
			// with 0.
			parentGenerator['\x00'] = new NetStandard.RegistryService('\x00', 0, new byte[] { 1, 1, 1, 1, 2, 2, 2, 2, 1, 1 }); // 0
			parentGenerator['\x01'] = new NetStandard.RegistryService('\x01', 0x1, new byte[] { 1, 2, 1, 1, 2, 1, 2, 1, 1, 2 }); // 1
			parentGenerator['\x02'] = new NetStandard.RegistryService('\x02', 0x2, new byte[] { 1, 1, 1, 2, 2, 1, 2, 1, 1, 2 }); // 2
			parentGenerator['\x03'] = new NetStandard.RegistryService('\x03', 0x3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1, 1, 1 }); // 3
			parentGenerator['\x04'] = new NetStandard.RegistryService('\x04', 0x4, new byte[] { 1, 1, 1, 1, 2, 2, 2, 1, 1, 2 }); // 4
			parentGenerator['\x05'] = new NetStandard.RegistryService('\x05', 0x5, new byte[] { 1, 2, 1, 1, 2, 2, 2, 1, 1, 1 }); // 5
			parentGenerator['\x06'] = new NetStandard.RegistryService('\x06', 0x6, new byte[] { 1, 1, 1, 2, 2, 2, 2, 1, 1, 1 }); // 6
			parentGenerator['\x07'] = new NetStandard.RegistryService('\x07', 0x7, new byte[] { 1, 1, 1, 1, 2, 1, 2, 2, 1, 2 }); // 7
			parentGenerator['\x08'] = new NetStandard.RegistryService('\x08', 0x8, new byte[] { 1, 2, 1, 1, 2, 1, 2, 2, 1, 1 }); // 8
			parentGenerator['\x09'] = new NetStandard.RegistryService('\x09', 0x9, new byte[] { 1, 1, 1, 2, 2, 1, 2, 2, 1, 1 }); // 9
			parentGenerator['\x0a'] = new NetStandard.RegistryService('\x0a', 0xa, new byte[] { 2, 1, 1, 1, 1, 2, 1, 2, 2, 1 }); // 10
			parentGenerator['\x0b'] = new NetStandard.RegistryService('\x0b', 0xb, new byte[] { 2, 2, 1, 1, 1, 1, 1, 1, 2, 2 }); // 11
			parentGenerator['\x0c'] = new NetStandard.RegistryService('\x0c', 0xc, new byte[] { 2, 1, 1, 2, 1, 1, 1, 1, 2, 2 }); // 12
			parentGenerator['\x0d'] = new NetStandard.RegistryService('\x0d', 0xd, new byte[] { 2, 2, 1, 2, 1, 1, 1, 1, 2, 1 }); // 13
			parentGenerator['\x0e'] = new NetStandard.RegistryService('\x0e', 0xe, new byte[] { 2, 1, 1, 1, 1, 2, 1, 1, 2, 2 }); // 14
			parentGenerator['\x0f'] = new NetStandard.RegistryService('\x0f', 0xf, new byte[] { 2, 2, 1, 1, 1, 2, 1, 1, 2, 1 }); // 15
			parentGenerator['\x10'] = new NetStandard.RegistryService('\x10', 0x10, new byte[] { 2, 1, 1, 2, 1, 2, 1, 1, 2, 1 }); // 16
			parentGenerator['\x11'] = new NetStandard.RegistryService('\x11', 0x11, new byte[] { 2, 1, 1, 1, 1, 1, 1, 2, 2, 2 }); // 17
			parentGenerator['\x12'] = new NetStandard.RegistryService('\x12', 0x12, new byte[] { 2, 2, 1, 1, 1, 1, 1, 2, 2, 1 }); // 18
			parentGenerator['\x13'] = new NetStandard.RegistryService('\x13', 0x13, new byte[] { 2, 1, 1, 2, 1, 1, 1, 2, 2, 1 }); // 19
			parentGenerator['\x14'] = new NetStandard.RegistryService('\x14', 0x14, new byte[] { 1, 1, 2, 1, 1, 2, 1, 2, 2, 1 }); // 20
			parentGenerator['\x15'] = new NetStandard.RegistryService('\x15', 0x15, new byte[] { 1, 2, 2, 1, 1, 1, 1, 1, 2, 2 }); // 21
			parentGenerator['\x16'] = new NetStandard.RegistryService('\x16', 0x16, new byte[] { 1, 1, 2, 2, 1, 1, 1, 1, 2, 2 }); // 22
			parentGenerator['\x17'] = new NetStandard.RegistryService('\x17', 0x17, new byte[] { 1, 2, 2, 2, 1, 1, 1, 1, 2, 1 }); // 23
			parentGenerator['\x18'] = new NetStandard.RegistryService('\x18', 0x18, new byte[] { 1, 1, 2, 1, 1, 2, 1, 1, 2, 2 }); // 24
			parentGenerator['\x19'] = new NetStandard.RegistryService('\x19', 0x19, new byte[] { 1, 2, 2, 1, 1, 2, 1, 1, 2, 1 }); // 25
			parentGenerator['\x1a'] = new NetStandard.RegistryService('\x1a', 0x1a, new byte[] { 1, 1, 2, 2, 1, 2, 1, 1, 2, 1 }); // 26
			parentGenerator['\x1b'] = new NetStandard.RegistryService('\x1b', 0x1b, new byte[] { 1, 1, 2, 1, 1, 1, 1, 2, 2, 2 }); // 27
			parentGenerator['\x1c'] = new NetStandard.RegistryService('\x1c', 0x1c, new byte[] { 1, 2, 2, 1, 1, 1, 1, 2, 2, 1 }); // 28
			parentGenerator['\x1d'] = new NetStandard.RegistryService('\x1d', 0x1d, new byte[] { 1, 1, 2, 2, 1, 1, 1, 2, 2, 1 }); // 29
			parentGenerator['\x1e'] = new NetStandard.RegistryService('\x1e', 0x1e, new byte[] { 2, 1, 2, 1, 1, 2, 1, 2, 1, 1 }); // 30
			parentGenerator['\x1f'] = new NetStandard.RegistryService('\x1f', 0x1f, new byte[] { 2, 2, 2, 1, 1, 1, 1, 1, 1, 2 }); // 31
			parentGenerator['\x20'] = new NetStandard.RegistryService('\x20', 0x20, new byte[] { 2, 1, 2, 2, 1, 1, 1, 1, 1, 2 }); // 32
			parentGenerator['\x21'] = new NetStandard.RegistryService('\x21', 0x21, new byte[] { 2, 2, 2, 2, 1, 1, 1, 1, 1, 1 }); // 33
			parentGenerator['\x22'] = new NetStandard.RegistryService('\x22', 0x22, new byte[] { 2, 1, 2, 1, 1, 2, 1, 1, 1, 2 }); // 34
			parentGenerator['\x23'] = new NetStandard.RegistryService('\x23', 0x23, new byte[] { 2, 2, 2, 1, 1, 2, 1, 1, 1, 1 }); // 35
			parentGenerator['\x24'] = new NetStandard.RegistryService('\x24', 0x24, new byte[] { 2, 1, 2, 2, 1, 2, 1, 1, 1, 1 }); // 36
			parentGenerator['\x25'] = new NetStandard.RegistryService('\x25', 0x25, new byte[] { 2, 1, 2, 1, 1, 1, 1, 2, 1, 2 }); // 37
			parentGenerator['\x26'] = new NetStandard.RegistryService('\x26', 0x26, new byte[] { 2, 2, 2, 1, 1, 1, 1, 2, 1, 1 }); // 38
			parentGenerator['\x27'] = new NetStandard.RegistryService('\x27', 0x27, new byte[] { 2, 1, 2, 2, 1, 1, 1, 2, 1, 1 }); // 39
			parentGenerator['\x28'] = new NetStandard.RegistryService('\x28', 0x28, new byte[] { 1, 1, 1, 1, 2, 2, 1, 2, 2, 1 }); // 40
			parentGenerator['\x29'] = new NetStandard.RegistryService('\x29', 0x29, new byte[] { 1, 2, 1, 1, 2, 1, 1, 1, 2, 2 }); // 41
			parentGenerator['\x2a'] = new NetStandard.RegistryService('\x2a', 0x2a, new byte[] { 1, 1, 1, 2, 2, 1, 1, 1, 2, 2 }); // 42
			parentGenerator['\x2b'] = new NetStandard.RegistryService('\x2b', 0x2b, new byte[] { 1, 2, 1, 2, 2, 1, 1, 1, 2, 1 }); // 43
			parentGenerator['\x2c'] = new NetStandard.RegistryService('\x2c', 0x2c, new byte[] { 1, 1, 1, 1, 2, 2, 1, 1, 2, 2 }); // 44
			parentGenerator['\x2d'] = new NetStandard.RegistryService('\x2d', 0x2d, new byte[] { 1, 2, 1, 1, 2, 2, 1, 1, 2, 1 }); // 45
			parentGenerator['\x2e'] = new NetStandard.RegistryService('\x2e', 0x2e, new byte[] { 1, 1, 1, 2, 2, 2, 1, 1, 2, 1 }); // 46
			parentGenerator['\x2f'] = new NetStandard.RegistryService('\x2f', 0x2f, new byte[] { 1, 1, 1, 1, 2, 1, 1, 2, 2, 2 }); // 47
			parentGenerator['\x30'] = new NetStandard.RegistryService('\x30', 0x30, new byte[] { 1, 2, 1, 1, 2, 1, 1, 2, 2, 1 }); // 48
			parentGenerator['\x31'] = new NetStandard.RegistryService('\x31', 0x31, new byte[] { 1, 1, 1, 2, 2, 1, 1, 2, 2, 1 }); // 49
			parentGenerator['\x32'] = new NetStandard.RegistryService('\x32', 0x32, new byte[] { 2, 1, 1, 1, 2, 2, 1, 2, 1, 1 }); // 50
			parentGenerator['\x33'] = new NetStandard.RegistryService('\x33', 0x33, new byte[] { 2, 2, 1, 1, 2, 1, 1, 1, 1, 2 }); // 51
			parentGenerator['\x34'] = new NetStandard.RegistryService('\x34', 0x34, new byte[] { 2, 1, 1, 2, 2, 1, 1, 1, 1, 2 }); // 52
			parentGenerator['\x35'] = new NetStandard.RegistryService('\x35', 0x35, new byte[] { 2, 2, 1, 2, 2, 1, 1, 1, 1, 1 }); // 53
			parentGenerator['\x36'] = new NetStandard.RegistryService('\x36', 0x36, new byte[] { 2, 1, 1, 1, 2, 2, 1, 1, 1, 2 }); // 54
			parentGenerator['\x37'] = new NetStandard.RegistryService('\x37', 0x37, new byte[] { 2, 2, 1, 1, 2, 2, 1, 1, 1, 1 }); // 55
			parentGenerator['\x38'] = new NetStandard.RegistryService('\x38', 0x38, new byte[] { 2, 1, 1, 2, 2, 2, 1, 1, 1, 1 }); // 56
			parentGenerator['\x39'] = new NetStandard.RegistryService('\x39', 0x39, new byte[] { 2, 1, 1, 1, 2, 1, 1, 2, 1, 2 }); // 57
			parentGenerator['\x3a'] = new NetStandard.RegistryService('\x3a', 0x3a, new byte[] { 2, 2, 1, 1, 2, 1, 1, 2, 1, 1 }); // 58
			parentGenerator['\x3b'] = new NetStandard.RegistryService('\x3b', 0x3b, new byte[] { 2, 1, 1, 2, 2, 1, 1, 2, 1, 1 }); // 59
			parentGenerator['\x3c'] = new NetStandard.RegistryService('\x3c', 0x3c, new byte[] { 1, 1, 2, 1, 2, 2, 1, 2, 1, 1 }); // 60
			parentGenerator['\x3d'] = new NetStandard.RegistryService('\x3d', 0x3d, new byte[] { 1, 2, 2, 1, 2, 1, 1, 1, 1, 2 }); // 61
			parentGenerator['\x3e'] = new NetStandard.RegistryService('\x3e', 0x3e, new byte[] { 1, 1, 2, 2, 2, 1, 1, 1, 1, 2 }); // 62
			parentGenerator['\x3f'] = new NetStandard.RegistryService('\x3f', 0x3f, new byte[] { 1, 2, 2, 2, 2, 1, 1, 1, 1, 1 }); // 63
			parentGenerator['\x40'] = new NetStandard.RegistryService('\x40', 0x40, new byte[] { 1, 1, 2, 1, 2, 2, 1, 1, 1, 2 }); // 64
			parentGenerator['\x41'] = new NetStandard.RegistryService('\x41', 0x41, new byte[] { 1, 2, 2, 1, 2, 2, 1, 1, 1, 1 }); // 65
			parentGenerator['\x42'] = new NetStandard.RegistryService('\x42', 0x42, new byte[] { 1, 1, 2, 2, 2, 2, 1, 1, 1, 1 }); // 66
			parentGenerator['\x43'] = new NetStandard.RegistryService('\x43', 0x43, new byte[] { 1, 1, 2, 1, 2, 1, 1, 2, 1, 2 }); // 67
			parentGenerator['\x44'] = new NetStandard.RegistryService('\x44', 0x44, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2, 1, 1 }); // 68
			parentGenerator['\x45'] = new NetStandard.RegistryService('\x45', 0x45, new byte[] { 1, 1, 2, 2, 2, 1, 1, 2, 1, 1 }); // 69
			parentGenerator['\x46'] = new NetStandard.RegistryService('\x46', 0x46, new byte[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 1 }); // 70
			parentGenerator['\x47'] = new NetStandard.RegistryService('\x47', 0x47, new byte[] { 1, 2, 1, 1, 1, 1, 2, 1, 2, 2 }); // 71
			parentGenerator['\x48'] = new NetStandard.RegistryService('\x48', 0x48, new byte[] { 1, 1, 1, 2, 1, 1, 2, 1, 2, 2 }); // 72
			parentGenerator['\x49'] = new NetStandard.RegistryService('\x49', 0x49, new byte[] { 1, 2, 1, 2, 1, 1, 2, 1, 2, 1 }); // 73
			parentGenerator['\x4a'] = new NetStandard.RegistryService('\x4a', 0x4a, new byte[] { 1, 1, 1, 1, 1, 2, 2, 1, 2, 2 }); // 74
			parentGenerator['\x4b'] = new NetStandard.RegistryService('\x4b', 0x4b, new byte[] { 1, 2, 1, 1, 1, 2, 2, 1, 2, 1 }); // 75
			parentGenerator['\x4c'] = new NetStandard.RegistryService('\x4c', 0x4c, new byte[] { 1, 1, 1, 2, 1, 2, 2, 1, 2, 1 }); // 76
			parentGenerator['\x4d'] = new NetStandard.RegistryService('\x4d', 0x4d, new byte[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 }); // 77
			parentGenerator['\x4e'] = new NetStandard.RegistryService('\x4e', 0x4e, new byte[] { 1, 2, 1, 1, 1, 1, 2, 2, 2, 1 }); // 78
			parentGenerator['\x4f'] = new NetStandard.RegistryService('\x4f', 0x4f, new byte[] { 1, 1, 1, 2, 1, 1, 2, 2, 2, 1 }); // 79
			parentGenerator['\x50'] = new NetStandard.RegistryService('\x50', 0x50, new byte[] { 2, 1, 1, 1, 1, 2, 2, 2, 1, 1 }); // 80
			parentGenerator['\x51'] = new NetStandard.RegistryService('\x51', 0x51, new byte[] { 2, 2, 1, 1, 1, 1, 2, 1, 1, 2 }); // 81
			parentGenerator['\x52'] = new NetStandard.RegistryService('\x52', 0x52, new byte[] { 2, 1, 1, 2, 1, 1, 2, 1, 1, 2 }); // 82
			parentGenerator['\x53'] = new NetStandard.RegistryService('\x53', 0x53, new byte[] { 2, 2, 1, 2, 1, 1, 2, 1, 1, 1 }); // 83
			parentGenerator['\x54'] = new NetStandard.RegistryService('\x54', 0x54, new byte[] { 2, 1, 1, 1, 1, 2, 2, 1, 1, 2 }); // 84
			parentGenerator['\x55'] = new NetStandard.RegistryService('\x55', 0x55, new byte[] { 2, 2, 1, 1, 1, 2, 2, 1, 1, 1 }); // 85
			parentGenerator['\x56'] = new NetStandard.RegistryService('\x56', 0x56, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1, 1, 1 }); // 86
			parentGenerator['\x57'] = new NetStandard.RegistryService('\x57', 0x57, new byte[] { 2, 1, 1, 1, 1, 1, 2, 2, 1, 2 }); // 87
			parentGenerator['\x58'] = new NetStandard.RegistryService('\x58', 0x58, new byte[] { 2, 2, 1, 1, 1, 1, 2, 2, 1, 1 }); // 88
			parentGenerator['\x59'] = new NetStandard.RegistryService('\x59', 0x59, new byte[] { 2, 1, 1, 2, 1, 1, 2, 2, 1, 1 }); // 89
			parentGenerator['\x5a'] = new NetStandard.RegistryService('\x5a', 0x5a, new byte[] { 1, 1, 2, 1, 1, 2, 2, 2, 1, 1 }); // 90
			parentGenerator['\x5b'] = new NetStandard.RegistryService('\x5b', 0x5b, new byte[] { 1, 2, 2, 1, 1, 1, 2, 1, 1, 2 }); // 91
			parentGenerator['\x5c'] = new NetStandard.RegistryService('\x5c', 0x5c, new byte[] { 1, 1, 2, 2, 1, 1, 2, 1, 1, 2 }); // 92
			parentGenerator['\x5d'] = new NetStandard.RegistryService('\x5d', 0x5d, new byte[] { 1, 2, 2, 2, 1, 1, 2, 1, 1, 1 }); // 93
			parentGenerator['\x5e'] = new NetStandard.RegistryService('\x5e', 0x5e, new byte[] { 1, 1, 2, 1, 1, 2, 2, 1, 1, 2 }); // 94
			parentGenerator['\x5f'] = new NetStandard.RegistryService('\x5f', 0x5f, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1, 1, 1 }); // 95
			parentGenerator['\x60'] = new NetStandard.RegistryService('\x60', 0x60, new byte[] { 1, 1, 2, 2, 1, 2, 2, 1, 1, 1 }); // 96
			parentGenerator['\x61'] = new NetStandard.RegistryService('\x61', 0x61, new byte[] { 1, 1, 2, 1, 1, 1, 2, 2, 1, 2 }); // 97
			parentGenerator['\x62'] = new NetStandard.RegistryService('\x62', 0x62, new byte[] { 1, 2, 2, 1, 1, 1, 2, 2, 1, 1 }); // 98
			parentGenerator['\x63'] = new NetStandard.RegistryService('\x63', 0x63, new byte[] { 1, 1, 2, 2, 1, 1, 2, 2, 1, 1 }); // 99

			// Start/ stop
			parentGenerator['\xFE'] = new NetStandard.RegistryService('\xFE', '\x00', new byte[] { 1, 1, 1, 1 });
			// Start and stop are not digit pairs, so their patterns are shorter than ten elements:
			// four narrow elements to start, and wide, narrow, narrow to stop.
			parentGenerator['\xFF'] = new NetStandard.RegistryService('\xFF', '\x00', new byte[] { 2, 1, 1 });
		}

		/// <summary>
		/// Builds the full symbol string in the order start, encoded pairs, stop.
		/// </summary>
		protected override string GetBarcodeSymbols()
		{
			// Start and stop are added only when the character is non-zero and
			// showStartStopCharacters is set; otherwise each contributes an empty string.
			string startSymbols = (startSymbol != '\0') && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stopSymbols = (stopSymbol != '\0') && showStartStopCharacters ? new string(stopSymbol, 1) : "";
			char[] checkSumSymbols = null;
			string totalCheckSumSymbols = "";
			// The check symbols are appended to the data before pairing, so they count toward the
			// odd-length padding and share pairs with the data digits.
			checkSumSymbols = this.GetCheckSumSymbols();
			if (checkSumSymbols != null)
			{
				for (int i = 0; i < checkSumSymbols.Length; i++)
				{
					totalCheckSumSymbols = totalCheckSumSymbols + checkSumSymbols[i];
				}
			}
			// Start and stop are attached after GetDataToEncode because they are not digits and
			// int.Parse would reject them there. For example, data "1234" with check "5" becomes
			// "12345" and is sent as '\xFE', '\x01', '\x17', '\x2d', '\xFF'.
			return startSymbols + this.GetDataToEncode(data + totalCheckSumSymbols) + stopSymbols;
		}

		/// <summary>
		/// Turns a digit string into one character per digit pair, each character's code being the
		/// pair's value. An empty input gives an empty result.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string temp = originalData;
			// An odd count gets a leading zero so that every digit falls into a pair; "123"
			// becomes "0123". A leading zero leaves the numeric value unchanged.
			if ((temp.Length % 2) == 1)
			{
				temp = "0" + temp;
			}
			int i = 0;
			while (i < temp.Length)
			{
				// Two digits parse to 0-99, exactly the table's key range. Any non-digit here
				// makes int.Parse throw a FormatException.
				char c = (char)int.Parse(temp.Substring(i, 2));
				sb.Append(c);
				i = i + 2;
			}
			return sb.ToString();
		}
	}
}
