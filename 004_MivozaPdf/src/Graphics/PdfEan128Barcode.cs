using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Primitives;
using Mivoza.Pdf.Resources;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF EAN 128 Barcode instruction.
	/// </summary>
	public class PdfEan128Barcode : PdfCode128Barcode
	{
		/// <summary>
		/// Holds the application identifier. It is put at the front of the encoded data and shown
		/// in parentheses in the human-readable text.
		/// </summary>
		private string parentSyncObject;
		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class.
		/// </summary>
		public PdfEan128Barcode()
		{
			// The barcode is kept in a single code set rather than mixing sets.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class with the specified barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfEan128Barcode(string data) : base(data)
		{
			// Set the same way as in the default constructor, so both ways of creating the barcode
			// behave alike.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Gets or sets the application identifier of the barcode.
		/// </summary>
		public string ApplicationIdentifier
		{
			get
			{
				return parentSyncObject;
			}
			set
			{
				parentSyncObject = value;
			}
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// The base tables are loaded first, then the start symbol, the allowed characters and
			// the patterns below replace or add to them.
			base.Initialize();

			// 'ý' is the start symbol, and its entry below has the value 104.
			startSymbol = 'ý';
			// Besides printable ASCII, the allowed characters include 'ð' to 'ô', which act as
			// function symbols. 'ð' is the one put in front of the data by GetDataToEncode.
			allowedSymbols = " !\"#$%&\'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";

			// Each pattern has six bar and space widths, given in modules, and the second argument
			// is the value used to compute the checksum. The printable characters take values 0 to
			// 95 in ASCII order, starting from space.
			parentGenerator[' '] = new RegistryService(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			parentGenerator['!'] = new RegistryService('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			parentGenerator['"'] = new RegistryService('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			parentGenerator['#'] = new RegistryService('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			parentGenerator['$'] = new RegistryService('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			parentGenerator['%'] = new RegistryService('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			parentGenerator['&'] = new RegistryService('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			parentGenerator['\''] = new RegistryService('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			parentGenerator['('] = new RegistryService('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			parentGenerator[')'] = new RegistryService(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			parentGenerator['*'] = new RegistryService('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			parentGenerator['+'] = new RegistryService('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			parentGenerator[','] = new RegistryService(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			parentGenerator['-'] = new RegistryService('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			parentGenerator['.'] = new RegistryService('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			parentGenerator['/'] = new RegistryService('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			parentGenerator['0'] = new RegistryService('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			parentGenerator['1'] = new RegistryService('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			parentGenerator['2'] = new RegistryService('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			parentGenerator['3'] = new RegistryService('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			parentGenerator['4'] = new RegistryService('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			parentGenerator['5'] = new RegistryService('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			parentGenerator['6'] = new RegistryService('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			parentGenerator['7'] = new RegistryService('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			parentGenerator['8'] = new RegistryService('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			parentGenerator['9'] = new RegistryService('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			parentGenerator[':'] = new RegistryService(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			parentGenerator[';'] = new RegistryService(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			parentGenerator['<'] = new RegistryService('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			parentGenerator['='] = new RegistryService('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			parentGenerator['>'] = new RegistryService('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			parentGenerator['?'] = new RegistryService('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			parentGenerator['@'] = new RegistryService('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			parentGenerator['A'] = new RegistryService('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			parentGenerator['B'] = new RegistryService('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			parentGenerator['C'] = new RegistryService('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			parentGenerator['D'] = new RegistryService('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			parentGenerator['E'] = new RegistryService('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			parentGenerator['F'] = new RegistryService('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			parentGenerator['G'] = new RegistryService('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			parentGenerator['H'] = new RegistryService('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			parentGenerator['I'] = new RegistryService('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			parentGenerator['J'] = new RegistryService('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			parentGenerator['K'] = new RegistryService('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			parentGenerator['L'] = new RegistryService('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			parentGenerator['M'] = new RegistryService('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			parentGenerator['N'] = new RegistryService('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			parentGenerator['O'] = new RegistryService('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			parentGenerator['P'] = new RegistryService('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			parentGenerator['Q'] = new RegistryService('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			parentGenerator['R'] = new RegistryService('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			parentGenerator['S'] = new RegistryService('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			parentGenerator['T'] = new RegistryService('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			parentGenerator['U'] = new RegistryService('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			parentGenerator['V'] = new RegistryService('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			parentGenerator['W'] = new RegistryService('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			parentGenerator['X'] = new RegistryService('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			parentGenerator['Y'] = new RegistryService('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			parentGenerator['Z'] = new RegistryService('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			parentGenerator['['] = new RegistryService('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			parentGenerator['\\'] = new RegistryService('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			parentGenerator[']'] = new RegistryService(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			parentGenerator['^'] = new RegistryService('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			parentGenerator['_'] = new RegistryService('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			parentGenerator['`'] = new RegistryService('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			parentGenerator['a'] = new RegistryService('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			parentGenerator['b'] = new RegistryService('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			parentGenerator['c'] = new RegistryService('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			parentGenerator['d'] = new RegistryService('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			parentGenerator['e'] = new RegistryService('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			parentGenerator['f'] = new RegistryService('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			parentGenerator['g'] = new RegistryService('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			parentGenerator['h'] = new RegistryService('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			parentGenerator['i'] = new RegistryService('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			parentGenerator['j'] = new RegistryService('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			parentGenerator['k'] = new RegistryService('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			parentGenerator['l'] = new RegistryService('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			parentGenerator['m'] = new RegistryService('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			parentGenerator['n'] = new RegistryService('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			parentGenerator['o'] = new RegistryService('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			parentGenerator['p'] = new RegistryService('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			parentGenerator['q'] = new RegistryService('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			parentGenerator['r'] = new RegistryService('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			parentGenerator['s'] = new RegistryService('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			parentGenerator['t'] = new RegistryService('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			parentGenerator['u'] = new RegistryService('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			parentGenerator['v'] = new RegistryService('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			parentGenerator['w'] = new RegistryService('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			parentGenerator['x'] = new RegistryService('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			parentGenerator['y'] = new RegistryService('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			parentGenerator['z'] = new RegistryService('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			parentGenerator['{'] = new RegistryService('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			parentGenerator['|'] = new RegistryService('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			parentGenerator['}'] = new RegistryService('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			parentGenerator['~'] = new RegistryService('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			parentGenerator['\x007F'] = new RegistryService('\x007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// The function symbols do not follow character order: 'ð' has the value 102, while the
			// others use values 96 to 101.
			parentGenerator['ð'] = new RegistryService('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			parentGenerator['ñ'] = new RegistryService('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			parentGenerator['ò'] = new RegistryService('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			parentGenerator['ó'] = new RegistryService('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			parentGenerator['ô'] = new RegistryService('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			parentGenerator['õ'] = new RegistryService('õ', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			parentGenerator['ö'] = new RegistryService('ö', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			parentGenerator['ý'] = new RegistryService('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
			// The stop symbol is the only entry with seven elements. Its value is -1, which keeps
			// it apart from every data value.
			parentGenerator['ÿ'] = new RegistryService('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Gets the value of the barcode data to be encoded.
		/// </summary>
		/// <param name="originalData">Original data to encode.</param>
		/// <returns>Returns the value of data to encode in the barcode.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			// The result is 'ð', then the application identifier, then the data. If the identifier
			// is null, string concatenation adds nothing for it.
			return "ð" + parentSyncObject + originalData;
		}

		/// <summary>
		/// Gets the barcode text to display.
		/// </summary>
		/// <returns>Returns the barcode text to display.</returns>
		protected override string GetBarcodeText()
		{
			// The checksum is shown only when showCheckSum is set and symbols are returned.
			string checkSum = "";

			if (showCheckSum)
			{
				char[] symbols = GetCheckSumSymbols();

				if (symbols != null)
				{
					// Only the first checksum symbol is shown.
					checkSum = new string(symbols[0], 1);
				}
			}

			// The application identifier is shown in parentheses in front of the data. The 'ð'
			// function symbol is never part of the displayed text.
			return "(" + parentSyncObject + ")" + data + checkSum;
		}

		/// <summary>
		/// Gets the barcode symbols representation for the specified data.
		/// </summary>
		/// <returns>Returns the barcode symbols representation for the specified data.</returns>
		protected override string GetBarcodeSymbols()
		{
			// The start and stop symbols are added only when they are set, meaning not char 0, and
			// showStartStopCharacters is on.
			string startDelimiter = startSymbol != (char)0 && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stopDelimiter = stopSymbol != (char)0 && showStartStopCharacters ? new string(stopSymbol, 1) : "";
			// The checksum is taken from the plain data before the function symbol and identifier
			// are added.
			string checkSum = new string(GetCheckSumSymbols()[0], 1);

			// The checksum is added before GetDataToEncode runs, so the 'ð' and identifier prefix
			// come before the data and its checksum.
			return startDelimiter + GetDataToEncode(data + checkSum) + stopDelimiter;
		}
	}
}
