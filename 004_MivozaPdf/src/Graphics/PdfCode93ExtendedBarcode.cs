/*
 * Widens a Code 93 barcode to the full 7-bit character range by rewriting each input character as
 * one or two characters before encoding. Initialize first runs the base setup, then replaces the
 * allowed set with every character from \0 through \x7F and fills a lookup table from each of
 * those characters to its replacement. GetDataToEncode walks the input and joins the replacements,
 * so Initialize must have run before any encoding. Digits, uppercase letters and space pass
 * through unchanged; every other character becomes one of ü, û, ý or þ followed by an uppercase
 * letter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF Code 93 Extended barcode instruction.
	/// </summary>
	public class PdfCode93ExtendedBarcode : PdfCode93Barcode
	{
		/// <summary>
		/// Lookup from each allowed input character to the one or two characters that stand for it
		/// in the encoded data. It is filled only in Initialize and stays null until then.
		/// </summary>
		private Dictionary<char, char[]> filterInstance;

		/// <summary>
		/// Initializes a new instance of the PdfCode93ExtendedBarcode class.
		/// </summary>
		public PdfCode93ExtendedBarcode()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfCode93ExtendedBarcode class with the specified barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfCode93ExtendedBarcode(string data) : base(data)
		{
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, so the allowedSymbols assignment below replaces whatever
			// the base set rather than being overwritten by it.
			base.Initialize();

			// Covers all 128 characters from \0 through \x7F, the same set as the keys added to
			// filterInstance below, so every allowed character has a table entry.
			allowedSymbols = "\0\x1\x2\x3\x4\x5\x6\a\b\t\n\v\f\r\x000e\x000f\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001A\x001B\x001C\x001D\x001E\x001F !\"#$%&\'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007F";
			// A fresh dictionary is created on every call, so running Initialize again rebuilds
			// the table instead of adding to an old one.
			filterInstance = new Dictionary<char, char[]>();
			// \0 does not follow the pattern of its neighbours: \x1 through \x1A pair û with A to
			// Z in order, and \x1B through \x1F pair ü with A to E.
			filterInstance['\0'] = new[] { 'ü', 'U' };
			filterInstance['\x1'] = new[] { 'û', 'A' };
			filterInstance['\x2'] = new[] { 'û', 'B' };
			filterInstance['\x3'] = new[] { 'û', 'C' };
			filterInstance['\x4'] = new[] { 'û', 'D' };
			filterInstance['\x5'] = new[] { 'û', 'E' };
			filterInstance['\x6'] = new[] { 'û', 'F' };
			filterInstance['\a'] = new[] { 'û', 'G' };
			filterInstance['\b'] = new[] { 'û', 'H' };
			filterInstance['\t'] = new[] { 'û', 'I' };
			filterInstance['\n'] = new[] { 'û', 'J' };
			filterInstance['\v'] = new[] { 'û', 'K' };
			filterInstance['\f'] = new[] { 'û', 'L' };
			filterInstance['\r'] = new[] { 'û', 'M' };
			filterInstance['\x000e'] = new[] { 'û', 'N' };
			filterInstance['\x000f'] = new[] { 'û', 'O' };
			filterInstance['\x0010'] = new[] { 'û', 'P' };
			filterInstance['\x0011'] = new[] { 'û', 'Q' };
			filterInstance['\x0012'] = new[] { 'û', 'R' };
			filterInstance['\x0013'] = new[] { 'û', 'S' };
			filterInstance['\x0014'] = new[] { 'û', 'T' };
			filterInstance['\x0015'] = new[] { 'û', 'U' };
			filterInstance['\x0016'] = new[] { 'û', 'V' };
			filterInstance['\x0017'] = new[] { 'û', 'W' };
			filterInstance['\x0018'] = new[] { 'û', 'X' };
			filterInstance['\x0019'] = new[] { 'û', 'Y' };
			filterInstance['\x001A'] = new[] { 'û', 'Z' };
			filterInstance['\x001B'] = new[] { 'ü', 'A' };
			filterInstance['\x001C'] = new[] { 'ü', 'B' };
			filterInstance['\x001D'] = new[] { 'ü', 'C' };
			filterInstance['\x001E'] = new[] { 'ü', 'D' };
			filterInstance['\x001F'] = new[] { 'ü', 'E' };
			// Space, the digits and the uppercase letters map to themselves as single-character
			// arrays, so they add no length to the encoded data.
			filterInstance[' '] = new[] { ' ' };
			// The characters ! through / pair ý with A to O in order; ':' further down pairs ý
			// with Z.
			filterInstance['!'] = new[] { 'ý', 'A' };
			filterInstance['"'] = new[] { 'ý', 'B' };
			filterInstance['#'] = new[] { 'ý', 'C' };
			filterInstance['$'] = new[] { 'ý', 'D' };
			filterInstance['%'] = new[] { 'ý', 'E' };
			filterInstance['&'] = new[] { 'ý', 'F' };
			filterInstance['\''] = new[] { 'ý', 'G' };
			filterInstance['('] = new[] { 'ý', 'H' };
			filterInstance[')'] = new[] { 'ý', 'I' };
			filterInstance['*'] = new[] { 'ý', 'J' };
			filterInstance['+'] = new[] { 'ý', 'K' };
			filterInstance[','] = new[] { 'ý', 'L' };
			filterInstance['-'] = new[] { 'ý', 'M' };
			filterInstance['.'] = new[] { 'ý', 'N' };
			filterInstance['/'] = new[] { 'ý', 'O' };
			filterInstance['0'] = new[] { '0' };
			filterInstance['1'] = new[] { '1' };
			filterInstance['2'] = new[] { '2' };
			filterInstance['3'] = new[] { '3' };
			filterInstance['4'] = new[] { '4' };
			filterInstance['5'] = new[] { '5' };
			filterInstance['6'] = new[] { '6' };
			filterInstance['7'] = new[] { '7' };
			filterInstance['8'] = new[] { '8' };
			filterInstance['9'] = new[] { '9' };
			filterInstance[':'] = new[] { 'ý', 'Z' };
			filterInstance[';'] = new[] { 'ü', 'F' };
			filterInstance['<'] = new[] { 'ü', 'G' };
			filterInstance['='] = new[] { 'ü', 'H' };
			filterInstance['>'] = new[] { 'ü', 'I' };
			filterInstance['?'] = new[] { 'ü', 'J' };
			filterInstance['@'] = new[] { 'ü', 'V' };
			filterInstance['A'] = new[] { 'A' };
			filterInstance['B'] = new[] { 'B' };
			filterInstance['C'] = new[] { 'C' };
			filterInstance['D'] = new[] { 'D' };
			filterInstance['E'] = new[] { 'E' };
			filterInstance['F'] = new[] { 'F' };
			filterInstance['G'] = new[] { 'G' };
			filterInstance['H'] = new[] { 'H' };
			filterInstance['I'] = new[] { 'I' };
			filterInstance['J'] = new[] { 'J' };
			filterInstance['K'] = new[] { 'K' };
			filterInstance['L'] = new[] { 'L' };
			filterInstance['M'] = new[] { 'M' };
			filterInstance['N'] = new[] { 'N' };
			filterInstance['O'] = new[] { 'O' };
			filterInstance['P'] = new[] { 'P' };
			filterInstance['Q'] = new[] { 'Q' };
			filterInstance['R'] = new[] { 'R' };
			filterInstance['S'] = new[] { 'S' };
			filterInstance['T'] = new[] { 'T' };
			filterInstance['U'] = new[] { 'U' };
			filterInstance['V'] = new[] { 'V' };
			filterInstance['W'] = new[] { 'W' };
			filterInstance['X'] = new[] { 'X' };
			filterInstance['Y'] = new[] { 'Y' };
			filterInstance['Z'] = new[] { 'Z' };
			filterInstance['['] = new[] { 'ü', 'K' };
			filterInstance['\\'] = new[] { 'ü', 'L' };
			filterInstance[']'] = new[] { 'ü', 'M' };
			filterInstance['^'] = new[] { 'ü', 'N' };
			filterInstance['_'] = new[] { 'ü', 'O' };
			filterInstance['`'] = new[] { 'ü', 'W' };
			// Each lowercase letter becomes þ followed by its uppercase form, e.g. 'q' becomes þQ.
			filterInstance['a'] = new[] { 'þ', 'A' };
			filterInstance['b'] = new[] { 'þ', 'B' };
			filterInstance['c'] = new[] { 'þ', 'C' };
			filterInstance['d'] = new[] { 'þ', 'D' };
			filterInstance['e'] = new[] { 'þ', 'E' };
			filterInstance['f'] = new[] { 'þ', 'F' };
			filterInstance['g'] = new[] { 'þ', 'G' };
			filterInstance['h'] = new[] { 'þ', 'H' };
			filterInstance['i'] = new[] { 'þ', 'I' };
			filterInstance['j'] = new[] { 'þ', 'J' };
			filterInstance['k'] = new[] { 'þ', 'K' };
			filterInstance['l'] = new[] { 'þ', 'L' };
			filterInstance['m'] = new[] { 'þ', 'M' };
			filterInstance['n'] = new[] { 'þ', 'N' };
			filterInstance['o'] = new[] { 'þ', 'O' };
			filterInstance['p'] = new[] { 'þ', 'P' };
			filterInstance['q'] = new[] { 'þ', 'Q' };
			filterInstance['r'] = new[] { 'þ', 'R' };
			filterInstance['s'] = new[] { 'þ', 'S' };
			filterInstance['t'] = new[] { 'þ', 'T' };
			filterInstance['u'] = new[] { 'þ', 'U' };
			filterInstance['v'] = new[] { 'þ', 'V' };
			filterInstance['w'] = new[] { 'þ', 'W' };
			filterInstance['x'] = new[] { 'þ', 'X' };
			filterInstance['y'] = new[] { 'þ', 'Y' };
			filterInstance['z'] = new[] { 'þ', 'Z' };
			filterInstance['{'] = new[] { 'ü', 'P' };
			filterInstance['|'] = new[] { 'ü', 'Q' };
			filterInstance['}'] = new[] { 'ü', 'R' };
			filterInstance['~'] = new[] { 'ü', 'S' };
			filterInstance['\x007F'] = new[] { 'ü', 'T' };
		}

		/// <summary>
		/// Gets the value of the barcode data to be encoded.
		/// </summary>
		/// <param name="originalData">Original data to encode.</param>
		/// <returns>Returns the value of data to encode in the barcode.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			// Output length lies between the input length and twice it, since each input character
			// adds one or two characters.
			StringBuilder converter = new StringBuilder();
			int index = 0;
			while (index < originalData.Length)
			{
				// The dictionary indexer throws KeyNotFoundException for a character outside \0 to
				// \x7F, such as 'é', and a null originalData throws at the Length check above.
				// Example: "a1\n" yields þA, then 1, then ûJ.
				char[] replacementSymbols = filterInstance[originalData[index]];
				if (replacementSymbols != null)
				{
					for (int j = 0; j < replacementSymbols.Length; j++)
					{
						converter.Append(replacementSymbols[j]);
					}
				}

				index++;
			}

			// For the example above the result is "þA1ûJ", five characters from three.
			return converter.ToString();
		}
	}
}
