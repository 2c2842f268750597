/*
 * Extends the Code 39 barcode to the full 128-character ASCII range by rewriting each input
 * character as one or two Code 39 characters before encoding. Initialize lets the base class set
 * up first, then widens allowedSymbols to ASCII 0x00–0x7F and fills filterInstance with one entry
 * per character. GetDataToEncode later walks the input and concatenates each character's entry. It
 * reads a table that only Initialize builds, so Initialize must have run before any data is
 * encoded. Every output character is a digit, an uppercase letter, a space or one of the four
 * prefix marks $, %, / and +.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Code 39 Extended Barcode Symbol.
    /// </summary>
    public class PdfCode39ExtendedBarcode : PdfCode39Barcode
    {
        /// <summary>
        /// Dictionary to store characters according to filter
        /// </summary>
        Dictionary<char, char[]> filterInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode39ExtendedBarcode"/> class.
        /// </summary>
        public PdfCode39ExtendedBarcode()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode39ExtendedBarcode"/> class.
        /// </summary>
        /// <param name="data">The data to encode.</param>
        public PdfCode39ExtendedBarcode(string data)
            : base(data)
        { }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Runs the base setup first so that the allowedSymbols assignment below replaces any
            // value the base sets, rather than being overwritten by it.
            base.Initialize();

            // The extended alphabet is all 128 ASCII codes from 0x00 through 0x7F in order, and it
            // matches the 128 keys added to filterInstance below.
            allowedSymbols = "\x0\x1\x2\x3\x4\x5\x6\x7\x8\x9\xA\xB\xC\xD\xE\xF\x10"
                + "\x11\x12\x13\x14\x15\x16\x17\x18\x19\x1A\x1B\x1C\x1D\x1E\x1F"
                + " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRST"
                + "UVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x7F";

            // A new dictionary is created on every Initialize call, so calling it again rebuilds
            // the table instead of adding to an old one; the indexer assignments would also just
            // overwrite a repeated key.
            filterInstance = new Dictionary<char, Char[]> ();
            // Adding filters for specified symbols
            filterInstance['\x0'] = new char[] { '%', 'U' };
            filterInstance['\x1'] = new char[] { '$', 'A' };
            filterInstance['\x2'] = new char[] { '$', 'B' };
            filterInstance['\x3'] = new char[] { '$', 'C' };
            filterInstance['\x4'] = new char[] { '$', 'D' };
            filterInstance['\x5'] = new char[] { '$', 'E' };
            filterInstance['\x6'] = new char[] { '$', 'F' };
            filterInstance['\x7'] = new char[] { '$', 'G' };
            filterInstance['\x8'] = new char[] { '$', 'H' };
            filterInstance['\x9'] = new char[] { '$', 'I' };
            filterInstance['\xA'] = new char[] { '$', 'J' };
            filterInstance['\xB'] = new char[] { '$', 'K' };
            filterInstance['\xC'] = new char[] { '$', 'L' };
            filterInstance['\xD'] = new char[] { '$', 'M' };
            filterInstance['\xE'] = new char[] { '$', 'N' };
            filterInstance['\xF'] = new char[] { '$', 'O' };
            filterInstance['\x10'] = new char[] { '$', 'P' };
            filterInstance['\x11'] = new char[] { '$', 'Q' };
            filterInstance['\x12'] = new char[] { '$', 'R' };
            filterInstance['\x13'] = new char[] { '$', 'S' };
            filterInstance['\x14'] = new char[] { '$', 'T' };
            filterInstance['\x15'] = new char[] { '$', 'U' };
            filterInstance['\x16'] = new char[] { '$', 'V' };
            filterInstance['\x17'] = new char[] { '$', 'W' };
            filterInstance['\x18'] = new char[] { '$', 'X' };
            filterInstance['\x19'] = new char[] { '$', 'Y' };
            filterInstance['\x1A'] = new char[] { '$', 'Z' };
            filterInstance['\x1B'] = new char[] { '%', 'A' };
            filterInstance['\x1C'] = new char[] { '%', 'B' };
            filterInstance['\x1D'] = new char[] { '%', 'C' };
            filterInstance['\x1E'] = new char[] { '%', 'D' };
            filterInstance['\x1F'] = new char[] { '%', 'E' };
            // Space, digits and uppercase letters map to themselves as single characters, so plain
            // Code 39 text passes through unchanged; for example, "AB 12" stays "AB 12".
            filterInstance[' '] = new char[] { ' ' };
            // The punctuation from ! through / takes the / prefix with A–O in ASCII order, and the
            // colon further down takes "/Z".
            filterInstance['!'] = new char[] { '/', 'A' };
            filterInstance['\"'] = new char[] { '/', 'B' };
            filterInstance['#'] = new char[] { '/', 'C' };
            filterInstance['$'] = new char[] { '/', 'D' };
            filterInstance['%'] = new char[] { '/', 'E' };
            filterInstance['&'] = new char[] { '/', 'F' };
            filterInstance['\''] = new char[] { '/', 'G' };
            filterInstance['('] = new char[] { '/', 'H' };
            filterInstance[')'] = new char[] { '/', 'I' };
            filterInstance['*'] = new char[] { '/', 'J' };
            filterInstance['+'] = new char[] { '/', 'K' };
            filterInstance[','] = new char[] { '/', 'L' };
            filterInstance['-'] = new char[] { '/', 'M' };
            filterInstance['.'] = new char[] { '/', 'N' };
            filterInstance['/'] = new char[] { '/', 'O' };
            filterInstance['0'] = new char[] { '0' };
            filterInstance['1'] = new char[] { '1' };
            filterInstance['2'] = new char[] { '2' };
            filterInstance['3'] = new char[] { '3' };
            filterInstance['4'] = new char[] { '4' };
            filterInstance['5'] = new char[] { '5' };
            filterInstance['6'] = new char[] { '6' };
            filterInstance['7'] = new char[] { '7' };
            filterInstance['8'] = new char[] { '8' };
            filterInstance['9'] = new char[] { '9' };
            filterInstance[':'] = new char[] { '/', 'Z' };
            // The remaining punctuation and DEL use the % prefix, grouped by ASCII block: ;<=>?
            // map to F–J, [\]^_ to K–O, {|}~ and 0x7F to P–T, @ to V and ` to W.
            filterInstance[';'] = new char[] { '%', 'F' };
            filterInstance['<'] = new char[] { '%', 'G' };
            filterInstance['='] = new char[] { '%', 'H' };
            filterInstance['>'] = new char[] { '%', 'I' };
            filterInstance['?'] = new char[] { '%', 'J' };
            filterInstance['@'] = new char[] { '%', 'V' };
            filterInstance['A'] = new char[] { 'A' };
            filterInstance['B'] = new char[] { 'B' };
            filterInstance['C'] = new char[] { 'C' };
            filterInstance['D'] = new char[] { 'D' };
            filterInstance['E'] = new char[] { 'E' };
            filterInstance['F'] = new char[] { 'F' };
            filterInstance['G'] = new char[] { 'G' };
            filterInstance['H'] = new char[] { 'H' };
            filterInstance['I'] = new char[] { 'I' };
            filterInstance['J'] = new char[] { 'J' };
            filterInstance['K'] = new char[] { 'K' };
            filterInstance['L'] = new char[] { 'L' };
            filterInstance['M'] = new char[] { 'M' };
            filterInstance['N'] = new char[] { 'N' };
            filterInstance['O'] = new char[] { 'O' };
            filterInstance['P'] = new char[] { 'P' };
            filterInstance['Q'] = new char[] { 'Q' };
            filterInstance['R'] = new char[] { 'R' };
            filterInstance['S'] = new char[] { 'S' };
            filterInstance['T'] = new char[] { 'T' };
            filterInstance['U'] = new char[] { 'U' };
            filterInstance['V'] = new char[] { 'V' };
            filterInstance['W'] = new char[] { 'W' };
            filterInstance['X'] = new char[] { 'X' };
            filterInstance['Y'] = new char[] { 'Y' };
            filterInstance['Z'] = new char[] { 'Z' };
            filterInstance['['] = new char[] { '%', 'K' };
            filterInstance['\\'] = new char[] { '%', 'L' };
            filterInstance[']'] = new char[] { '%', 'M' };
            filterInstance['^'] = new char[] { '%', 'N' };
            filterInstance['_'] = new char[] { '%', 'O' };
            filterInstance['`'] = new char[] { '%', 'W' };
            // Lowercase letters take the + prefix with the matching capital, for example 'q' →
            // "+Q", so no lowercase character reaches the output.
            filterInstance['a'] = new char[] { '+', 'A' };
            filterInstance['b'] = new char[] { '+', 'B' };
            filterInstance['c'] = new char[] { '+', 'C' };
            filterInstance['d'] = new char[] { '+', 'D' };
            filterInstance['e'] = new char[] { '+', 'E' };
            filterInstance['f'] = new char[] { '+', 'F' };
            filterInstance['g'] = new char[] { '+', 'G' };
            filterInstance['h'] = new char[] { '+', 'H' };
            filterInstance['i'] = new char[] { '+', 'I' };
            filterInstance['j'] = new char[] { '+', 'J' };
            filterInstance['k'] = new char[] { '+', 'K' };
            filterInstance['l'] = new char[] { '+', 'L' };
            filterInstance['m'] = new char[] { '+', 'M' };
            filterInstance['n'] = new char[] { '+', 'N' };
            filterInstance['o'] = new char[] { '+', 'O' };
            filterInstance['p'] = new char[] { '+', 'P' };
            filterInstance['q'] = new char[] { '+', 'Q' };
            filterInstance['r'] = new char[] { '+', 'R' };
            filterInstance['s'] = new char[] { '+', 'S' };
            filterInstance['t'] = new char[] { '+', 'T' };
            filterInstance['u'] = new char[] { '+', 'U' };
            filterInstance['v'] = new char[] { '+', 'V' };
            filterInstance['w'] = new char[] { '+', 'W' };
            filterInstance['x'] = new char[] { '+', 'X' };
            filterInstance['y'] = new char[] { '+', 'Y' };
            filterInstance['z'] = new char[] { '+', 'Z' };
            filterInstance['{'] = new char[] { '%', 'P' };
            filterInstance['|'] = new char[] { '%', 'Q' };
            filterInstance['}'] = new char[] { '%', 'R' };
            filterInstance['~'] = new char[] { '%', 'S' };
            filterInstance['\x7F'] = new char[] { '%', 'T' };
        }

        /// <summary>
        /// Converts original code to symbols for better representation in Code 39
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            // Appends each input character's one- or two-character entry in input order, so the
            // result is between one and two times the input length; for example, "Ab!" becomes "A"
            // + "+B" + "/A" = "A+B/A".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < originalData.Length; i++)
            {
                // The Dictionary indexer throws KeyNotFoundException for a character outside
                // 0x00–0x7F, such as 'é', so that input fails here instead of being skipped. An
                // empty string yields an empty result, and a null string fails at
                // originalData.Length.
                char[] c = filterInstance[originalData[i]];
                if (c != null)
                {
                    for (int j = 0; j < c.Length; j++)
                        sb.Append(c[j]);
                }
            }

            // The returned string, not the caller's original text, is what gets encoded, so it
            // never contains a character without a Code 39 entry in this table.
            return sb.ToString();
        }
    }
}
