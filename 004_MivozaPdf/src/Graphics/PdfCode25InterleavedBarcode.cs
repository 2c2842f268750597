/*
 * Turns a string of decimal digits into barcode symbols by packing each pair of digits into one
 * character. Initialize fills inherited configuration fields and a descriptor table with one entry
 * per pair value 0 to 99, plus one start entry and one stop entry. GetBarcodeSymbols appends any
 * checksum characters from the base class to the data and passes the result to GetDataToEncode.
 * GetDataToEncode pads the string to an even length and turns each pair into a character code.
 * Those codes are exactly the keys of the table, and the start and stop characters are added
 * around the result afterwards.
 */
namespace Mivoza.Pdf.Graphics
{
	public class PdfCode25InterleavedBarcode : PdfCode25Barcode
	{
		public PdfCode25InterleavedBarcode()
		{ }

		/// <summary>
		/// Hands the data to the base constructor. The parameterless constructor above leaves it
		/// unset.
		/// </summary>
		public PdfCode25InterleavedBarcode(string data)
			: base(data)
		{ }

		/// <summary>
		/// An override, so the base class decides when this runs. The table keys set here must
		/// match the characters GetDataToEncode and GetBarcodeSymbols produce.
		/// </summary>
		protected override void Initialize()
		{
			// 0xFE and 0xFF lie above 99, the largest value a digit pair can produce, so neither
			// can collide with a data pair. They key the start and stop entries at the end of this
			// method.
			startSymbol = (char)0xFE;
			stopSymbol = (char)0xFF;
			// Only digits are allowed because GetDataToEncode parses each pair with int.Parse. A
			// pair holding any other character would raise a FormatException there.
			allowedSymbols = "0123456789";
			intercharacterGapSize = 0;
			wideToNarrowRatio = 3.0;

			// Keys '\x00' through '\x63' cover every value 0 to 99 that a two-digit pair can parse
			// to. The second argument repeats the same number, and the trailing comment gives it
			// in decimal. Every data entry carries ten width values, while the start and stop
			// entries below carry fewer.
			symbolDescriptors['\x00'] = new NetStandard.BarcodeSymbolDescriptor('\x00', 0, new byte[] { 1, 1, 1, 1, 2, 2, 2, 2, 1, 1 }); // 0
			symbolDescriptors['\x01'] = new NetStandard.BarcodeSymbolDescriptor('\x01', 0x1, new byte[] { 1, 2, 1, 1, 2, 1, 2, 1, 1, 2 }); // 1
			symbolDescriptors['\x02'] = new NetStandard.BarcodeSymbolDescriptor('\x02', 0x2, new byte[] { 1, 1, 1, 2, 2, 1, 2, 1, 1, 2 }); // 2
			symbolDescriptors['\x03'] = new NetStandard.BarcodeSymbolDescriptor('\x03', 0x3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1, 1, 1 }); // 3
			symbolDescriptors['\x04'] = new NetStandard.BarcodeSymbolDescriptor('\x04', 0x4, new byte[] { 1, 1, 1, 1, 2, 2, 2, 1, 1, 2 }); // 4
			symbolDescriptors['\x05'] = new NetStandard.BarcodeSymbolDescriptor('\x05', 0x5, new byte[] { 1, 2, 1, 1, 2, 2, 2, 1, 1, 1 }); // 5
			symbolDescriptors['\x06'] = new NetStandard.BarcodeSymbolDescriptor('\x06', 0x6, new byte[] { 1, 1, 1, 2, 2, 2, 2, 1, 1, 1 }); // 6
			symbolDescriptors['\x07'] = new NetStandard.BarcodeSymbolDescriptor('\x07', 0x7, new byte[] { 1, 1, 1, 1, 2, 1, 2, 2, 1, 2 }); // 7
			symbolDescriptors['\x08'] = new NetStandard.BarcodeSymbolDescriptor('\x08', 0x8, new byte[] { 1, 2, 1, 1, 2, 1, 2, 2, 1, 1 }); // 8
			symbolDescriptors['\x09'] = new NetStandard.BarcodeSymbolDescriptor('\x09', 0x9, new byte[] { 1, 1, 1, 2, 2, 1, 2, 2, 1, 1 }); // 9
			symbolDescriptors['\x0a'] = new NetStandard.BarcodeSymbolDescriptor('\x0a', 0xa, new byte[] { 2, 1, 1, 1, 1, 2, 1, 2, 2, 1 }); // 10
			symbolDescriptors['\x0b'] = new NetStandard.BarcodeSymbolDescriptor('\x0b', 0xb, new byte[] { 2, 2, 1, 1, 1, 1, 1, 1, 2, 2 }); // 11
			symbolDescriptors['\x0c'] = new NetStandard.BarcodeSymbolDescriptor('\x0c', 0xc, new byte[] { 2, 1, 1, 2, 1, 1, 1, 1, 2, 2 }); // 12
			symbolDescriptors['\x0d'] = new NetStandard.BarcodeSymbolDescriptor('\x0d', 0xd, new byte[] { 2, 2, 1, 2, 1, 1, 1, 1, 2, 1 }); // 13
			symbolDescriptors['\x0e'] = new NetStandard.BarcodeSymbolDescriptor('\x0e', 0xe, new byte[] { 2, 1, 1, 1, 1, 2, 1, 1, 2, 2 }); // 14
			symbolDescriptors['\x0f'] = new NetStandard.BarcodeSymbolDescriptor('\x0f', 0xf, new byte[] { 2, 2, 1, 1, 1, 2, 1, 1, 2, 1 }); // 15
			symbolDescriptors['\x10'] = new NetStandard.BarcodeSymbolDescriptor('\x10', 0x10, new byte[] { 2, 1, 1, 2, 1, 2, 1, 1, 2, 1 }); // 16
			symbolDescriptors['\x11'] = new NetStandard.BarcodeSymbolDescriptor('\x11', 0x11, new byte[] { 2, 1, 1, 1, 1, 1, 1, 2, 2, 2 }); // 17
			symbolDescriptors['\x12'] = new NetStandard.BarcodeSymbolDescriptor('\x12', 0x12, new byte[] { 2, 2, 1, 1, 1, 1, 1, 2, 2, 1 }); // 18
			symbolDescriptors['\x13'] = new NetStandard.BarcodeSymbolDescriptor('\x13', 0x13, new byte[] { 2, 1, 1, 2, 1, 1, 1, 2, 2, 1 }); // 19
			symbolDescriptors['\x14'] = new NetStandard.BarcodeSymbolDescriptor('\x14', 0x14, new byte[] { 1, 1, 2, 1, 1, 2, 1, 2, 2, 1 }); // 20
			symbolDescriptors['\x15'] = new NetStandard.BarcodeSymbolDescriptor('\x15', 0x15, new byte[] { 1, 2, 2, 1, 1, 1, 1, 1, 2, 2 }); // 21
			symbolDescriptors['\x16'] = new NetStandard.BarcodeSymbolDescriptor('\x16', 0x16, new byte[] { 1, 1, 2, 2, 1, 1, 1, 1, 2, 2 }); // 22
			symbolDescriptors['\x17'] = new NetStandard.BarcodeSymbolDescriptor('\x17', 0x17, new byte[] { 1, 2, 2, 2, 1, 1, 1, 1, 2, 1 }); // 23
			symbolDescriptors['\x18'] = new NetStandard.BarcodeSymbolDescriptor('\x18', 0x18, new byte[] { 1, 1, 2, 1, 1, 2, 1, 1, 2, 2 }); // 24
			symbolDescriptors['\x19'] = new NetStandard.BarcodeSymbolDescriptor('\x19', 0x19, new byte[] { 1, 2, 2, 1, 1, 2, 1, 1, 2, 1 }); // 25
			symbolDescriptors['\x1a'] = new NetStandard.BarcodeSymbolDescriptor('\x1a', 0x1a, new byte[] { 1, 1, 2, 2, 1, 2, 1, 1, 2, 1 }); // 26
			symbolDescriptors['\x1b'] = new NetStandard.BarcodeSymbolDescriptor('\x1b', 0x1b, new byte[] { 1, 1, 2, 1, 1, 1, 1, 2, 2, 2 }); // 27
			symbolDescriptors['\x1c'] = new NetStandard.BarcodeSymbolDescriptor('\x1c', 0x1c, new byte[] { 1, 2, 2, 1, 1, 1, 1, 2, 2, 1 }); // 28
			symbolDescriptors['\x1d'] = new NetStandard.BarcodeSymbolDescriptor('\x1d', 0x1d, new byte[] { 1, 1, 2, 2, 1, 1, 1, 2, 2, 1 }); // 29
			symbolDescriptors['\x1e'] = new NetStandard.BarcodeSymbolDescriptor('\x1e', 0x1e, new byte[] { 2, 1, 2, 1, 1, 2, 1, 2, 1, 1 }); // 30
			symbolDescriptors['\x1f'] = new NetStandard.BarcodeSymbolDescriptor('\x1f', 0x1f, new byte[] { 2, 2, 2, 1, 1, 1, 1, 1, 1, 2 }); // 31
			symbolDescriptors['\x20'] = new NetStandard.BarcodeSymbolDescriptor('\x20', 0x20, new byte[] { 2, 1, 2, 2, 1, 1, 1, 1, 1, 2 }); // 32
			symbolDescriptors['\x21'] = new NetStandard.BarcodeSymbolDescriptor('\x21', 0x21, new byte[] { 2, 2, 2, 2, 1, 1, 1, 1, 1, 1 }); // 33
			symbolDescriptors['\x22'] = new NetStandard.BarcodeSymbolDescriptor('\x22', 0x22, new byte[] { 2, 1, 2, 1, 1, 2, 1, 1, 1, 2 }); // 34
			symbolDescriptors['\x23'] = new NetStandard.BarcodeSymbolDescriptor('\x23', 0x23, new byte[] { 2, 2, 2, 1, 1, 2, 1, 1, 1, 1 }); // 35
			symbolDescriptors['\x24'] = new NetStandard.BarcodeSymbolDescriptor('\x24', 0x24, new byte[] { 2, 1, 2, 2, 1, 2, 1, 1, 1, 1 }); // 36
			symbolDescriptors['\x25'] = new NetStandard.BarcodeSymbolDescriptor('\x25', 0x25, new byte[] { 2, 1, 2, 1, 1, 1, 1, 2, 1, 2 }); // 37
			symbolDescriptors['\x26'] = new NetStandard.BarcodeSymbolDescriptor('\x26', 0x26, new byte[] { 2, 2, 2, 1, 1, 1, 1, 2, 1, 1 }); // 38
			symbolDescriptors['\x27'] = new NetStandard.BarcodeSymbolDescriptor('\x27', 0x27, new byte[] { 2, 1, 2, 2, 1, 1, 1, 2, 1, 1 }); // 39
			symbolDescriptors['\x28'] = new NetStandard.BarcodeSymbolDescriptor('\x28', 0x28, new byte[] { 1, 1, 1, 1, 2, 2, 1, 2, 2, 1 }); // 40
			symbolDescriptors['\x29'] = new NetStandard.BarcodeSymbolDescriptor('\x29', 0x29, new byte[] { 1, 2, 1, 1, 2, 1, 1, 1, 2, 2 }); // 41
			symbolDescriptors['\x2a'] = new NetStandard.BarcodeSymbolDescriptor('\x2a', 0x2a, new byte[] { 1, 1, 1, 2, 2, 1, 1, 1, 2, 2 }); // 42
			symbolDescriptors['\x2b'] = new NetStandard.BarcodeSymbolDescriptor('\x2b', 0x2b, new byte[] { 1, 2, 1, 2, 2, 1, 1, 1, 2, 1 }); // 43
			symbolDescriptors['\x2c'] = new NetStandard.BarcodeSymbolDescriptor('\x2c', 0x2c, new byte[] { 1, 1, 1, 1, 2, 2, 1, 1, 2, 2 }); // 44
			symbolDescriptors['\x2d'] = new NetStandard.BarcodeSymbolDescriptor('\x2d', 0x2d, new byte[] { 1, 2, 1, 1, 2, 2, 1, 1, 2, 1 }); // 45
			symbolDescriptors['\x2e'] = new NetStandard.BarcodeSymbolDescriptor('\x2e', 0x2e, new byte[] { 1, 1, 1, 2, 2, 2, 1, 1, 2, 1 }); // 46
			symbolDescriptors['\x2f'] = new NetStandard.BarcodeSymbolDescriptor('\x2f', 0x2f, new byte[] { 1, 1, 1, 1, 2, 1, 1, 2, 2, 2 }); // 47
			symbolDescriptors['\x30'] = new NetStandard.BarcodeSymbolDescriptor('\x30', 0x30, new byte[] { 1, 2, 1, 1, 2, 1, 1, 2, 2, 1 }); // 48
			symbolDescriptors['\x31'] = new NetStandard.BarcodeSymbolDescriptor('\x31', 0x31, new byte[] { 1, 1, 1, 2, 2, 1, 1, 2, 2, 1 }); // 49
			symbolDescriptors['\x32'] = new NetStandard.BarcodeSymbolDescriptor('\x32', 0x32, new byte[] { 2, 1, 1, 1, 2, 2, 1, 2, 1, 1 }); // 50
			symbolDescriptors['\x33'] = new NetStandard.BarcodeSymbolDescriptor('\x33', 0x33, new byte[] { 2, 2, 1, 1, 2, 1, 1, 1, 1, 2 }); // 51
			symbolDescriptors['\x34'] = new NetStandard.BarcodeSymbolDescriptor('\x34', 0x34, new byte[] { 2, 1, 1, 2, 2, 1, 1, 1, 1, 2 }); // 52
			symbolDescriptors['\x35'] = new NetStandard.BarcodeSymbolDescriptor('\x35', 0x35, new byte[] { 2, 2, 1, 2, 2, 1, 1, 1, 1, 1 }); // 53
			symbolDescriptors['\x36'] = new NetStandard.BarcodeSymbolDescriptor('\x36', 0x36, new byte[] { 2, 1, 1, 1, 2, 2, 1, 1, 1, 2 }); // 54
			symbolDescriptors['\x37'] = new NetStandard.BarcodeSymbolDescriptor('\x37', 0x37, new byte[] { 2, 2, 1, 1, 2, 2, 1, 1, 1, 1 }); // 55
			symbolDescriptors['\x38'] = new NetStandard.BarcodeSymbolDescriptor('\x38', 0x38, new byte[] { 2, 1, 1, 2, 2, 2, 1, 1, 1, 1 }); // 56
			symbolDescriptors['\x39'] = new NetStandard.BarcodeSymbolDescriptor('\x39', 0x39, new byte[] { 2, 1, 1, 1, 2, 1, 1, 2, 1, 2 }); // 57
			symbolDescriptors['\x3a'] = new NetStandard.BarcodeSymbolDescriptor('\x3a', 0x3a, new byte[] { 2, 2, 1, 1, 2, 1, 1, 2, 1, 1 }); // 58
			symbolDescriptors['\x3b'] = new NetStandard.BarcodeSymbolDescriptor('\x3b', 0x3b, new byte[] { 2, 1, 1, 2, 2, 1, 1, 2, 1, 1 }); // 59
			symbolDescriptors['\x3c'] = new NetStandard.BarcodeSymbolDescriptor('\x3c', 0x3c, new byte[] { 1, 1, 2, 1, 2, 2, 1, 2, 1, 1 }); // 60
			symbolDescriptors['\x3d'] = new NetStandard.BarcodeSymbolDescriptor('\x3d', 0x3d, new byte[] { 1, 2, 2, 1, 2, 1, 1, 1, 1, 2 }); // 61
			symbolDescriptors['\x3e'] = new NetStandard.BarcodeSymbolDescriptor('\x3e', 0x3e, new byte[] { 1, 1, 2, 2, 2, 1, 1, 1, 1, 2 }); // 62
			symbolDescriptors['\x3f'] = new NetStandard.BarcodeSymbolDescriptor('\x3f', 0x3f, new byte[] { 1, 2, 2, 2, 2, 1, 1, 1, 1, 1 }); // 63
			symbolDescriptors['\x40'] = new NetStandard.BarcodeSymbolDescriptor('\x40', 0x40, new byte[] { 1, 1, 2, 1, 2, 2, 1, 1, 1, 2 }); // 64
			symbolDescriptors['\x41'] = new NetStandard.BarcodeSymbolDescriptor('\x41', 0x41, new byte[] { 1, 2, 2, 1, 2, 2, 1, 1, 1, 1 }); // 65
			symbolDescriptors['\x42'] = new NetStandard.BarcodeSymbolDescriptor('\x42', 0x42, new byte[] { 1, 1, 2, 2, 2, 2, 1, 1, 1, 1 }); // 66
			symbolDescriptors['\x43'] = new NetStandard.BarcodeSymbolDescriptor('\x43', 0x43, new byte[] { 1, 1, 2, 1, 2, 1, 1, 2, 1, 2 }); // 67
			symbolDescriptors['\x44'] = new NetStandard.BarcodeSymbolDescriptor('\x44', 0x44, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2, 1, 1 }); // 68
			symbolDescriptors['\x45'] = new NetStandard.BarcodeSymbolDescriptor('\x45', 0x45, new byte[] { 1, 1, 2, 2, 2, 1, 1, 2, 1, 1 }); // 69
			symbolDescriptors['\x46'] = new NetStandard.BarcodeSymbolDescriptor('\x46', 0x46, new byte[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 1 }); // 70
			symbolDescriptors['\x47'] = new NetStandard.BarcodeSymbolDescriptor('\x47', 0x47, new byte[] { 1, 2, 1, 1, 1, 1, 2, 1, 2, 2 }); // 71
			symbolDescriptors['\x48'] = new NetStandard.BarcodeSymbolDescriptor('\x48', 0x48, new byte[] { 1, 1, 1, 2, 1, 1, 2, 1, 2, 2 }); // 72
			symbolDescriptors['\x49'] = new NetStandard.BarcodeSymbolDescriptor('\x49', 0x49, new byte[] { 1, 2, 1, 2, 1, 1, 2, 1, 2, 1 }); // 73
			symbolDescriptors['\x4a'] = new NetStandard.BarcodeSymbolDescriptor('\x4a', 0x4a, new byte[] { 1, 1, 1, 1, 1, 2, 2, 1, 2, 2 }); // 74
			symbolDescriptors['\x4b'] = new NetStandard.BarcodeSymbolDescriptor('\x4b', 0x4b, new byte[] { 1, 2, 1, 1, 1, 2, 2, 1, 2, 1 }); // 75
			symbolDescriptors['\x4c'] = new NetStandard.BarcodeSymbolDescriptor('\x4c', 0x4c, new byte[] { 1, 1, 1, 2, 1, 2, 2, 1, 2, 1 }); // 76
			symbolDescriptors['\x4d'] = new NetStandard.BarcodeSymbolDescriptor('\x4d', 0x4d, new byte[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 }); // 77
			symbolDescriptors['\x4e'] = new NetStandard.BarcodeSymbolDescriptor('\x4e', 0x4e, new byte[] { 1, 2, 1, 1, 1, 1, 2, 2, 2, 1 }); // 78
			symbolDescriptors['\x4f'] = new NetStandard.BarcodeSymbolDescriptor('\x4f', 0x4f, new byte[] { 1, 1, 1, 2, 1, 1, 2, 2, 2, 1 }); // 79
			symbolDescriptors['\x50'] = new NetStandard.BarcodeSymbolDescriptor('\x50', 0x50, new byte[] { 2, 1, 1, 1, 1, 2, 2, 2, 1, 1 }); // 80
			symbolDescriptors['\x51'] = new NetStandard.BarcodeSymbolDescriptor('\x51', 0x51, new byte[] { 2, 2, 1, 1, 1, 1, 2, 1, 1, 2 }); // 81
			symbolDescriptors['\x52'] = new NetStandard.BarcodeSymbolDescriptor('\x52', 0x52, new byte[] { 2, 1, 1, 2, 1, 1, 2, 1, 1, 2 }); // 82
			symbolDescriptors['\x53'] = new NetStandard.BarcodeSymbolDescriptor('\x53', 0x53, new byte[] { 2, 2, 1, 2, 1, 1, 2, 1, 1, 1 }); // 83
			symbolDescriptors['\x54'] = new NetStandard.BarcodeSymbolDescriptor('\x54', 0x54, new byte[] { 2, 1, 1, 1, 1, 2, 2, 1, 1, 2 }); // 84
			symbolDescriptors['\x55'] = new NetStandard.BarcodeSymbolDescriptor('\x55', 0x55, new byte[] { 2, 2, 1, 1, 1, 2, 2, 1, 1, 1 }); // 85
			symbolDescriptors['\x56'] = new NetStandard.BarcodeSymbolDescriptor('\x56', 0x56, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1, 1, 1 }); // 86
			symbolDescriptors['\x57'] = new NetStandard.BarcodeSymbolDescriptor('\x57', 0x57, new byte[] { 2, 1, 1, 1, 1, 1, 2, 2, 1, 2 }); // 87
			symbolDescriptors['\x58'] = new NetStandard.BarcodeSymbolDescriptor('\x58', 0x58, new byte[] { 2, 2, 1, 1, 1, 1, 2, 2, 1, 1 }); // 88
			symbolDescriptors['\x59'] = new NetStandard.BarcodeSymbolDescriptor('\x59', 0x59, new byte[] { 2, 1, 1, 2, 1, 1, 2, 2, 1, 1 }); // 89
			symbolDescriptors['\x5a'] = new NetStandard.BarcodeSymbolDescriptor('\x5a', 0x5a, new byte[] { 1, 1, 2, 1, 1, 2, 2, 2, 1, 1 }); // 90
			symbolDescriptors['\x5b'] = new NetStandard.BarcodeSymbolDescriptor('\x5b', 0x5b, new byte[] { 1, 2, 2, 1, 1, 1, 2, 1, 1, 2 }); // 91
			symbolDescriptors['\x5c'] = new NetStandard.BarcodeSymbolDescriptor('\x5c', 0x5c, new byte[] { 1, 1, 2, 2, 1, 1, 2, 1, 1, 2 }); // 92
			symbolDescriptors['\x5d'] = new NetStandard.BarcodeSymbolDescriptor('\x5d', 0x5d, new byte[] { 1, 2, 2, 2, 1, 1, 2, 1, 1, 1 }); // 93
			symbolDescriptors['\x5e'] = new NetStandard.BarcodeSymbolDescriptor('\x5e', 0x5e, new byte[] { 1, 1, 2, 1, 1, 2, 2, 1, 1, 2 }); // 94
			symbolDescriptors['\x5f'] = new NetStandard.BarcodeSymbolDescriptor('\x5f', 0x5f, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1, 1, 1 }); // 95
			symbolDescriptors['\x60'] = new NetStandard.BarcodeSymbolDescriptor('\x60', 0x60, new byte[] { 1, 1, 2, 2, 1, 2, 2, 1, 1, 1 }); // 96
			symbolDescriptors['\x61'] = new NetStandard.BarcodeSymbolDescriptor('\x61', 0x61, new byte[] { 1, 1, 2, 1, 1, 1, 2, 2, 1, 2 }); // 97
			symbolDescriptors['\x62'] = new NetStandard.BarcodeSymbolDescriptor('\x62', 0x62, new byte[] { 1, 2, 2, 1, 1, 1, 2, 2, 1, 1 }); // 98
			// The table stops at 99, which is the value of the pair "99". No pair of digits can
			// produce a code without an entry here.
			symbolDescriptors['\x63'] = new NetStandard.BarcodeSymbolDescriptor('\x63', 0x63, new byte[] { 1, 1, 2, 2, 1, 1, 2, 2, 1, 1 }); // 99

			// Start/ stop
			symbolDescriptors['\xFE'] = new NetStandard.BarcodeSymbolDescriptor('\xFE', '\x00', new byte[] { 1, 1, 1, 1 });
			// Keyed by the same 0xFF character assigned to stopSymbol. Both the start and stop
			// entries pass zero as their value, and their width arrays are shorter: four values
			// for start and three for stop.
			symbolDescriptors['\xFF'] = new NetStandard.BarcodeSymbolDescriptor('\xFF', '\x00', new byte[] { 2, 1, 1 });
		}

		/// <summary>
		/// Builds the full symbol string in this order: optional start character, packed data plus
		/// checksum, optional stop character. Only the middle part goes through GetDataToEncode, so
		/// the start and stop characters are never parsed as digits.
		/// </summary>
		protected override string GetBarcodeSymbols()
		{
			// The start character is used only when startSymbol is not '\0' and
			// showStartStopCharacters is set. Otherwise the prefix is empty. Initialize sets
			// startSymbol to 0xFE, so in practice the flag alone decides.
			string startSymbols = (startSymbol != '\0') && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stopSymbols = (stopSymbol != '\0') && showStartStopCharacters ? new string(stopSymbol, 1) : "";
			char[] checkSumSymbols = null;
			string totalCheckSumSymbols = "";
			// The checksum characters come from the base implementation. A null result is handled
			// like an empty array, so no checksum digits are added.
			checkSumSymbols = this.GetCheckSumSymbols();
			if (checkSumSymbols != null)
			{
				for (int i = 0; i < checkSumSymbols.Length; i++)
				{
					totalCheckSumSymbols = totalCheckSumSymbols + checkSumSymbols[i];
				}
			}
			// The checksum is appended before pairing, so it is padded and packed together with
			// the data. For example, data "1234" with a checksum "5" becomes "12345", is padded to
			// "012345", and packs to the codes 1, 23 and 45. A null data field concatenates as an
			// empty string in C#.
			return startSymbols + this.GetDataToEncode(data + totalCheckSumSymbols) + stopSymbols;
		}

		/// <summary>
		/// Packs a digit string two characters at a time, producing one character per pair whose
		/// code equals the pair's numeric value.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string temp = originalData;
			// A string of odd length gets a leading "0" so that every digit falls into a pair
			// without changing the number. For example, "123" becomes "0123" and packs to codes 1
			// and 23. An empty string has even length, the loop never runs, and the method returns
			// "".
			if ((temp.Length % 2) == 1)
			{
				temp = "0" + temp;
			}
			int i = 0;
			while (i < temp.Length)
			{
				// Substring(i, 2) always has two characters available because the length is now
				// even. int.Parse("07") gives 7, which is cast to '\x07'. A non-digit pair throws
				// a FormatException.
				char c = (char)int.Parse(temp.Substring(i, 2));
				sb.Append(c);
				i = i + 2;
			}
			// The result is half the padded length. For example, "012345" has six characters and
			// packs to three.
			return sb.ToString();
		}
	}
}
