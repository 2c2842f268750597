/*
 * Builds a barcode that puts a leading marker character and an application identifier ahead of the
 * data, on top of the Code 128 base class. Both constructors turn off isMixedBarcode, and
 * Initialize runs the base setup, then replaces the start symbol, allowed set and symbol table.
 * When rendering, GetBarcodeSymbols appends one check character to the data and passes the result
 * through GetDataToEncode, which prefixes ð and the identifier, before wrapping it in optional
 * start and stop characters. GetBarcodeText builds the human-readable line separately, with the
 * identifier in parentheses. One field holds the identifier and both paths read it.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF EAN 128 Barcode instruction.
	/// </summary>
	public class PdfEan128Barcode : PdfCode128Barcode
	{
		/// <summary>
		/// Backing field for ApplicationIdentifier; it stays null until set. GetDataToEncode and
		/// GetBarcodeText both read it.
		/// </summary>
		private string parentSyncObject;
		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class.
		/// </summary>
		public PdfEan128Barcode()
		{
			// Assigned after the base constructor has finished, so it overrides any value the base
			// gave this flag.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class with the specified barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfEan128Barcode(string data) : base(data)
		{
			// Same as the parameterless constructor: the base constructor runs first with the
			// data, then this assignment takes effect.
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
				// Any string is stored as given, including null or an empty string; no check is
				// made here against allowedSymbols.
				parentSyncObject = value;
			}
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, so the start symbol, allowed set and descriptor entries
			// set below replace the base values for the same keys; indexer assignment overwrites
			// an existing key.
			base.Initialize();

			// The start character ý has a descriptor below with value 104.
			startSymbol = 'ý';
			// Space through \x7F plus ð, ñ, ò, ó and ô; control characters \0 to \x1F are not in
			// this set. The descriptors for õ, ö, ý and ÿ exist below but those characters are not
			// listed here.
			allowedSymbols = " !\"#$%&\'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";

			// Printable characters map in order to values 0 through 95, so a character's value is
			// its code minus 32: 'A' (65) gets 33 and \x7F (127) gets 95. A regular entry such as
			// this one has six widths summing to 11.
			symbolDescriptors[' '] = new BarcodeSymbolDescriptor(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			symbolDescriptors['!'] = new BarcodeSymbolDescriptor('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolDescriptors['"'] = new BarcodeSymbolDescriptor('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolDescriptors['#'] = new BarcodeSymbolDescriptor('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolDescriptors['$'] = new BarcodeSymbolDescriptor('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolDescriptors['%'] = new BarcodeSymbolDescriptor('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolDescriptors['&'] = new BarcodeSymbolDescriptor('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolDescriptors['\''] = new BarcodeSymbolDescriptor('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolDescriptors['('] = new BarcodeSymbolDescriptor('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolDescriptors[')'] = new BarcodeSymbolDescriptor(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolDescriptors['*'] = new BarcodeSymbolDescriptor('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolDescriptors['+'] = new BarcodeSymbolDescriptor('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolDescriptors[','] = new BarcodeSymbolDescriptor(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolDescriptors['-'] = new BarcodeSymbolDescriptor('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolDescriptors['.'] = new BarcodeSymbolDescriptor('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolDescriptors['/'] = new BarcodeSymbolDescriptor('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolDescriptors[':'] = new BarcodeSymbolDescriptor(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolDescriptors[';'] = new BarcodeSymbolDescriptor(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolDescriptors['<'] = new BarcodeSymbolDescriptor('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolDescriptors['='] = new BarcodeSymbolDescriptor('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolDescriptors['>'] = new BarcodeSymbolDescriptor('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolDescriptors['?'] = new BarcodeSymbolDescriptor('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolDescriptors['@'] = new BarcodeSymbolDescriptor('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			symbolDescriptors['A'] = new BarcodeSymbolDescriptor('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			symbolDescriptors['B'] = new BarcodeSymbolDescriptor('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolDescriptors['C'] = new BarcodeSymbolDescriptor('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolDescriptors['D'] = new BarcodeSymbolDescriptor('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolDescriptors['F'] = new BarcodeSymbolDescriptor('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolDescriptors['G'] = new BarcodeSymbolDescriptor('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolDescriptors['H'] = new BarcodeSymbolDescriptor('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolDescriptors['I'] = new BarcodeSymbolDescriptor('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolDescriptors['J'] = new BarcodeSymbolDescriptor('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolDescriptors['K'] = new BarcodeSymbolDescriptor('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolDescriptors['L'] = new BarcodeSymbolDescriptor('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolDescriptors['M'] = new BarcodeSymbolDescriptor('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolDescriptors['N'] = new BarcodeSymbolDescriptor('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolDescriptors['O'] = new BarcodeSymbolDescriptor('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolDescriptors['P'] = new BarcodeSymbolDescriptor('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolDescriptors['Q'] = new BarcodeSymbolDescriptor('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolDescriptors['R'] = new BarcodeSymbolDescriptor('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolDescriptors['S'] = new BarcodeSymbolDescriptor('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolDescriptors['T'] = new BarcodeSymbolDescriptor('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolDescriptors['U'] = new BarcodeSymbolDescriptor('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolDescriptors['V'] = new BarcodeSymbolDescriptor('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolDescriptors['W'] = new BarcodeSymbolDescriptor('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolDescriptors['X'] = new BarcodeSymbolDescriptor('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolDescriptors['Y'] = new BarcodeSymbolDescriptor('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolDescriptors['Z'] = new BarcodeSymbolDescriptor('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolDescriptors['['] = new BarcodeSymbolDescriptor('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolDescriptors['\\'] = new BarcodeSymbolDescriptor('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolDescriptors[']'] = new BarcodeSymbolDescriptor(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolDescriptors['^'] = new BarcodeSymbolDescriptor('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			symbolDescriptors['_'] = new BarcodeSymbolDescriptor('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			symbolDescriptors['`'] = new BarcodeSymbolDescriptor('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			symbolDescriptors['a'] = new BarcodeSymbolDescriptor('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolDescriptors['b'] = new BarcodeSymbolDescriptor('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolDescriptors['c'] = new BarcodeSymbolDescriptor('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolDescriptors['d'] = new BarcodeSymbolDescriptor('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolDescriptors['e'] = new BarcodeSymbolDescriptor('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolDescriptors['f'] = new BarcodeSymbolDescriptor('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolDescriptors['g'] = new BarcodeSymbolDescriptor('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolDescriptors['h'] = new BarcodeSymbolDescriptor('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			symbolDescriptors['i'] = new BarcodeSymbolDescriptor('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolDescriptors['j'] = new BarcodeSymbolDescriptor('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolDescriptors['k'] = new BarcodeSymbolDescriptor('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolDescriptors['l'] = new BarcodeSymbolDescriptor('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolDescriptors['m'] = new BarcodeSymbolDescriptor('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolDescriptors['n'] = new BarcodeSymbolDescriptor('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolDescriptors['o'] = new BarcodeSymbolDescriptor('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolDescriptors['p'] = new BarcodeSymbolDescriptor('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolDescriptors['q'] = new BarcodeSymbolDescriptor('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolDescriptors['r'] = new BarcodeSymbolDescriptor('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolDescriptors['s'] = new BarcodeSymbolDescriptor('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolDescriptors['t'] = new BarcodeSymbolDescriptor('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolDescriptors['u'] = new BarcodeSymbolDescriptor('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolDescriptors['v'] = new BarcodeSymbolDescriptor('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolDescriptors['w'] = new BarcodeSymbolDescriptor('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolDescriptors['x'] = new BarcodeSymbolDescriptor('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolDescriptors['y'] = new BarcodeSymbolDescriptor('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolDescriptors['z'] = new BarcodeSymbolDescriptor('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolDescriptors['{'] = new BarcodeSymbolDescriptor('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolDescriptors['|'] = new BarcodeSymbolDescriptor('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolDescriptors['}'] = new BarcodeSymbolDescriptor('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolDescriptors['~'] = new BarcodeSymbolDescriptor('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			symbolDescriptors['\x007F'] = new BarcodeSymbolDescriptor('\x007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// The extra characters ð through ö take values 96 to 102, not in character order: ò is
			// 96, ñ 97, ô 98, õ 99, ó 100, ö 101 and ð 102.
			symbolDescriptors['ð'] = new BarcodeSymbolDescriptor('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			symbolDescriptors['ñ'] = new BarcodeSymbolDescriptor('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolDescriptors['ò'] = new BarcodeSymbolDescriptor('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolDescriptors['ó'] = new BarcodeSymbolDescriptor('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			symbolDescriptors['ô'] = new BarcodeSymbolDescriptor('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			symbolDescriptors['õ'] = new BarcodeSymbolDescriptor('õ', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			symbolDescriptors['ö'] = new BarcodeSymbolDescriptor('ö', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			symbolDescriptors['ý'] = new BarcodeSymbolDescriptor('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
			// The stop entry differs from the others: its value is -1 and it has seven widths
			// summing to 13 instead of six summing to 11.
			symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Gets the value of the barcode data to be encoded.
		/// </summary>
		/// <param name="originalData">Original data to encode.</param>
		/// <returns>Returns the value of data to encode in the barcode.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			// A null identifier joins as an empty string in C# concatenation. Example: identifier
			// "01" and data "123" give "ð01123"; called from GetBarcodeSymbols with a check
			// character appended, the check character lands last.
			return "ð" + parentSyncObject + originalData;
		}

		/// <summary>
		/// Gets the barcode text to display.
		/// </summary>
		/// <returns>Returns the barcode text to display.</returns>
		protected override string GetBarcodeText()
		{
			// The check part of the display text stays empty unless showCheckSum is on and
			// GetCheckSumSymbols returns an array.
			string checkSum = "";

			if (showCheckSum)
			{
				char[] symbols = GetCheckSumSymbols();

				if (symbols != null)
				{
					// Only the first check symbol is shown, even if the array holds more.
					checkSum = new string(symbols[0], 1);
				}
			}

			// With identifier "01", data "123" and no check shown, the text is "(01)123"; a null
			// identifier gives "()123".
			return "(" + parentSyncObject + ")" + data + checkSum;
		}

		/// <summary>
		/// Gets the barcode symbols representation for the specified data.
		/// </summary>
		/// <returns>Returns the barcode symbols representation for the specified data.</returns>
		protected override string GetBarcodeSymbols()
		{
			// The start character is added only when one is set, meaning not the zero character,
			// and showStartStopCharacters is on; the stop character below follows the same rule.
			string startDelimiter = startSymbol != (char)0 && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stopDelimiter = stopSymbol != (char)0 && showStartStopCharacters ? new string(stopSymbol, 1) : "";
			// Unlike GetBarcodeText, this indexes the result directly, so it relies on
			// GetCheckSumSymbols returning a non-null array with at least one symbol.
			string checkSum = new string(GetCheckSumSymbols()[0], 1);

			// The check character is appended before GetDataToEncode adds its prefix. With start
			// and stop shown, "123" and check c gives ý, then ð01123c, then the stop character.
			return startDelimiter + GetDataToEncode(data + checkSum) + stopDelimiter;
		}
	}
}
