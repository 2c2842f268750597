/*
 * Encodes a string of decimal digits as a barcode that packs each pair of digits into one symbol,
 * and computes its optional modulo-103 check symbol. Initialize fills the inherited
 * symbolDescriptors table, keyed by char, with one descriptor per symbol holding its check value
 * and bar pattern. GetDataToEncode turns the digit string into keys of that table, and
 * GetCheckSumSymbols walks the same digit pairs to build a weighted sum. Both pad an odd-length
 * string with a leading "0", so the pairs they see always match. The data, startSymbol and
 * enableCheckSum fields they read come from the base class.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCode128CBarcode : PdfCode128Barcode
    {
        /// <summary>
        /// Holds the same char as the table key that Initialize registers with check value 101.
        /// </summary>
        internal const char messageMap = (char)0xFA;
        /// <summary>
        /// Holds the same char as the table key that Initialize registers with check value 100.
        /// </summary>
        internal const char lastData = (char)0xFB;
        public PdfCode128CBarcode() : base()
        {
        }

        /// <summary>
        /// Passes data straight to the base constructor, with no digit check or padding here, so an
        /// odd-length or non-digit string is first handled by GetDataToEncode and
        /// GetCheckSumSymbols.
        /// </summary>
        public PdfCode128CBarcode(string data) : base(data)
        {
        }


        /// <summary>
        /// base.Initialize runs first, so the startSymbol, allowedSymbols and descriptor entries
        /// assigned after it are the ones left in place for any key or field the base also sets.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            startSymbol = (char)0xFE;
            // allowedSymbols lists single input characters, while the descriptor keys below are
            // pair values, so the two sets are not the same.
            allowedSymbols = "0123456789" + (char)0xF0;

            // For keys 0x00 to 0x63 the key equals its check value (0 to 99), so a two-digit pair
            // parsed as an int and cast to char lands directly on its descriptor; each of these
            // bar arrays has six entries.
            symbolDescriptors[(char)0x00] = new BarcodeSymbolDescriptor((char)0x00, 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            symbolDescriptors[(char)0x01] = new BarcodeSymbolDescriptor((char)0x01, 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            symbolDescriptors[(char)0x02] = new BarcodeSymbolDescriptor((char)0x02, 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            symbolDescriptors[(char)0x03] = new BarcodeSymbolDescriptor((char)0x03, 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            symbolDescriptors[(char)0x04] = new BarcodeSymbolDescriptor((char)0x04, 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            symbolDescriptors[(char)0x05] = new BarcodeSymbolDescriptor((char)0x05, 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            symbolDescriptors[(char)0x06] = new BarcodeSymbolDescriptor((char)0x06, 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            symbolDescriptors[(char)0x07] = new BarcodeSymbolDescriptor((char)0x07, 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            symbolDescriptors[(char)0x08] = new BarcodeSymbolDescriptor((char)0x08, 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            symbolDescriptors[(char)0x09] = new BarcodeSymbolDescriptor((char)0x09, 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            symbolDescriptors[(char)0x0a] = new BarcodeSymbolDescriptor((char)0x0a, 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            symbolDescriptors[(char)0x0b] = new BarcodeSymbolDescriptor((char)0x0b, 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            symbolDescriptors[(char)0x0c] = new BarcodeSymbolDescriptor((char)0x0c, 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            symbolDescriptors[(char)0x0d] = new BarcodeSymbolDescriptor((char)0x0d, 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            symbolDescriptors[(char)0x0e] = new BarcodeSymbolDescriptor((char)0x0e, 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            symbolDescriptors[(char)0x0f] = new BarcodeSymbolDescriptor((char)0x0f, 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            symbolDescriptors[(char)0x10] = new BarcodeSymbolDescriptor((char)0x10, 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            symbolDescriptors[(char)0x11] = new BarcodeSymbolDescriptor((char)0x11, 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            symbolDescriptors[(char)0x12] = new BarcodeSymbolDescriptor((char)0x12, 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            symbolDescriptors[(char)0x13] = new BarcodeSymbolDescriptor((char)0x13, 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            symbolDescriptors[(char)0x14] = new BarcodeSymbolDescriptor((char)0x14, 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            symbolDescriptors[(char)0x15] = new BarcodeSymbolDescriptor((char)0x15, 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            symbolDescriptors[(char)0x16] = new BarcodeSymbolDescriptor((char)0x16, 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            symbolDescriptors[(char)0x17] = new BarcodeSymbolDescriptor((char)0x17, 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            symbolDescriptors[(char)0x18] = new BarcodeSymbolDescriptor((char)0x18, 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            symbolDescriptors[(char)0x19] = new BarcodeSymbolDescriptor((char)0x19, 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            symbolDescriptors[(char)0x1a] = new BarcodeSymbolDescriptor((char)0x1a, 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            symbolDescriptors[(char)0x1b] = new BarcodeSymbolDescriptor((char)0x1b, 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            symbolDescriptors[(char)0x1c] = new BarcodeSymbolDescriptor((char)0x1c, 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            symbolDescriptors[(char)0x1d] = new BarcodeSymbolDescriptor((char)0x1d, 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            symbolDescriptors[(char)0x1e] = new BarcodeSymbolDescriptor((char)0x1e, 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            symbolDescriptors[(char)0x1f] = new BarcodeSymbolDescriptor((char)0x1f, 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            symbolDescriptors[(char)0x20] = new BarcodeSymbolDescriptor((char)0x20, 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            symbolDescriptors[(char)0x21] = new BarcodeSymbolDescriptor((char)0x21, 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            symbolDescriptors[(char)0x22] = new BarcodeSymbolDescriptor((char)0x22, 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            symbolDescriptors[(char)0x23] = new BarcodeSymbolDescriptor((char)0x23, 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            symbolDescriptors[(char)0x24] = new BarcodeSymbolDescriptor((char)0x24, 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            symbolDescriptors[(char)0x25] = new BarcodeSymbolDescriptor((char)0x25, 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            symbolDescriptors[(char)0x26] = new BarcodeSymbolDescriptor((char)0x26, 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            symbolDescriptors[(char)0x27] = new BarcodeSymbolDescriptor((char)0x27, 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            symbolDescriptors[(char)0x28] = new BarcodeSymbolDescriptor((char)0x28, 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            symbolDescriptors[(char)0x29] = new BarcodeSymbolDescriptor((char)0x29, 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            symbolDescriptors[(char)0x2a] = new BarcodeSymbolDescriptor((char)0x2a, 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            symbolDescriptors[(char)0x2b] = new BarcodeSymbolDescriptor((char)0x2b, 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            symbolDescriptors[(char)0x2c] = new BarcodeSymbolDescriptor((char)0x2c, 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            symbolDescriptors[(char)0x2d] = new BarcodeSymbolDescriptor((char)0x2d, 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            symbolDescriptors[(char)0x2e] = new BarcodeSymbolDescriptor((char)0x2e, 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            symbolDescriptors[(char)0x2f] = new BarcodeSymbolDescriptor((char)0x2f, 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            symbolDescriptors[(char)0x30] = new BarcodeSymbolDescriptor((char)0x30, 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            symbolDescriptors[(char)0x31] = new BarcodeSymbolDescriptor((char)0x31, 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            symbolDescriptors[(char)0x32] = new BarcodeSymbolDescriptor((char)0x32, 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            symbolDescriptors[(char)0x33] = new BarcodeSymbolDescriptor((char)0x33, 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            symbolDescriptors[(char)0x34] = new BarcodeSymbolDescriptor((char)0x34, 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            symbolDescriptors[(char)0x35] = new BarcodeSymbolDescriptor((char)0x35, 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            symbolDescriptors[(char)0x36] = new BarcodeSymbolDescriptor((char)0x36, 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            symbolDescriptors[(char)0x37] = new BarcodeSymbolDescriptor((char)0x37, 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            symbolDescriptors[(char)0x38] = new BarcodeSymbolDescriptor((char)0x38, 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            symbolDescriptors[(char)0x39] = new BarcodeSymbolDescriptor((char)0x39, 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            symbolDescriptors[(char)0x3a] = new BarcodeSymbolDescriptor((char)0x3a, 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            symbolDescriptors[(char)0x3b] = new BarcodeSymbolDescriptor((char)0x3b, 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            symbolDescriptors[(char)0x3c] = new BarcodeSymbolDescriptor((char)0x3c, 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            symbolDescriptors[(char)0x3d] = new BarcodeSymbolDescriptor((char)0x3d, 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            symbolDescriptors[(char)0x3e] = new BarcodeSymbolDescriptor((char)0x3e, 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            symbolDescriptors[(char)0x3f] = new BarcodeSymbolDescriptor((char)0x3f, 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            symbolDescriptors[(char)0x40] = new BarcodeSymbolDescriptor((char)0x40, 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            symbolDescriptors[(char)0x41] = new BarcodeSymbolDescriptor((char)0x41, 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            symbolDescriptors[(char)0x42] = new BarcodeSymbolDescriptor((char)0x42, 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            symbolDescriptors[(char)0x43] = new BarcodeSymbolDescriptor((char)0x43, 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            symbolDescriptors[(char)0x44] = new BarcodeSymbolDescriptor((char)0x44, 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            symbolDescriptors[(char)0x45] = new BarcodeSymbolDescriptor((char)0x45, 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            symbolDescriptors[(char)0x46] = new BarcodeSymbolDescriptor((char)0x46, 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            symbolDescriptors[(char)0x47] = new BarcodeSymbolDescriptor((char)0x47, 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            symbolDescriptors[(char)0x48] = new BarcodeSymbolDescriptor((char)0x48, 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            symbolDescriptors[(char)0x49] = new BarcodeSymbolDescriptor((char)0x49, 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            symbolDescriptors[(char)0x4a] = new BarcodeSymbolDescriptor((char)0x4a, 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            symbolDescriptors[(char)0x4b] = new BarcodeSymbolDescriptor((char)0x4b, 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            symbolDescriptors[(char)0x4c] = new BarcodeSymbolDescriptor((char)0x4c, 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            symbolDescriptors[(char)0x4d] = new BarcodeSymbolDescriptor((char)0x4d, 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            symbolDescriptors[(char)0x4e] = new BarcodeSymbolDescriptor((char)0x4e, 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            symbolDescriptors[(char)0x4f] = new BarcodeSymbolDescriptor((char)0x4f, 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            symbolDescriptors[(char)0x50] = new BarcodeSymbolDescriptor((char)0x50, 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            symbolDescriptors[(char)0x51] = new BarcodeSymbolDescriptor((char)0x51, 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            symbolDescriptors[(char)0x52] = new BarcodeSymbolDescriptor((char)0x52, 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            symbolDescriptors[(char)0x53] = new BarcodeSymbolDescriptor((char)0x53, 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            symbolDescriptors[(char)0x54] = new BarcodeSymbolDescriptor((char)0x54, 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            symbolDescriptors[(char)0x55] = new BarcodeSymbolDescriptor((char)0x55, 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            symbolDescriptors[(char)0x56] = new BarcodeSymbolDescriptor((char)0x56, 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            symbolDescriptors[(char)0x57] = new BarcodeSymbolDescriptor((char)0x57, 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            symbolDescriptors[(char)0x58] = new BarcodeSymbolDescriptor((char)0x58, 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            symbolDescriptors[(char)0x59] = new BarcodeSymbolDescriptor((char)0x59, 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            symbolDescriptors[(char)0x5a] = new BarcodeSymbolDescriptor((char)0x5a, 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            symbolDescriptors[(char)0x5b] = new BarcodeSymbolDescriptor((char)0x5b, 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            symbolDescriptors[(char)0x5c] = new BarcodeSymbolDescriptor((char)0x5c, 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            symbolDescriptors[(char)0x5d] = new BarcodeSymbolDescriptor((char)0x5d, 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            symbolDescriptors[(char)0x5e] = new BarcodeSymbolDescriptor((char)0x5e, 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            symbolDescriptors[(char)0x5f] = new BarcodeSymbolDescriptor((char)0x5f, 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            symbolDescriptors[(char)0x60] = new BarcodeSymbolDescriptor((char)0x60, 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            symbolDescriptors[(char)0x61] = new BarcodeSymbolDescriptor((char)0x61, 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            symbolDescriptors[(char)0x62] = new BarcodeSymbolDescriptor((char)0x62, 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            symbolDescriptors[(char)0x63] = new BarcodeSymbolDescriptor((char)0x63, 99, new byte[] { 1, 1, 3, 1, 4, 1 });

            // The keys above 0x63 carry check values 100, 101, 102 and 105, which are not in key
            // order; 0xFE, set as startSymbol, supplies 105 to the checksum.
            symbolDescriptors[(char)0xF0] = new BarcodeSymbolDescriptor((char)0xF0, 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            symbolDescriptors[(char)0xFA] = new BarcodeSymbolDescriptor((char)0xFA, 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            symbolDescriptors[(char)0xFB] = new BarcodeSymbolDescriptor((char)0xFB, 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            symbolDescriptors[(char)0xFE] = new BarcodeSymbolDescriptor((char)0xFE, 105, new byte[] { 2, 1, 1, 2, 3, 2 });

            // Unlike every other entry this one has seven bar widths and a check value of -1, and
            // the checksum's pair lookup, whose keys run 0 to 99, can never reach it.
            symbolDescriptors[(char)0xFF] = new BarcodeSymbolDescriptor((char)0xFF, -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Returns null when the checksum is disabled, otherwise a single symbol computed mod 103.
        /// The sum starts at the start symbol's check value and adds each digit pair's check value
        /// times its 1-based position: for "1234" the pairs 12 and 34 give 105 + 12×1 + 34×2 = 185,
        /// and 185 % 103 = 82. Empty data gives 105 % 103 = 2.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum == true)
            {
                // The start symbol enters the sum unweighted, as a plain starting term of 105 from
                // the 0xFE descriptor.
                BarcodeSymbolDescriptor item = symbolDescriptors[startSymbol];
                int sum = item.CheckValue;
                string dataForChecksum = GetDataForChecksum();
                // Pads with the same leading zero as GetDataToEncode so the pairs weighted here
                // are the pairs that get encoded: "123" becomes "0123", read as 01 and 23.
                if (dataForChecksum.Length % 2 == 1)
                {
                    dataForChecksum = "0" + dataForChecksum;
                }
                int i = 0; int value;
                while (i < dataForChecksum.Length)
                {
                    // A pair that int.Parse cannot read as an integer throws a FormatException
                    // here, before any symbol is returned.
                    value = int.Parse(dataForChecksum.Substring(i, 2));
                    item = symbolDescriptors[(char)value];
                    // A pair whose descriptor lookup gives null adds nothing to the sum, but i
                    // still advances, so later pairs keep their positional weights.
                    if (item != null)
                    {
                        // i / 2 + 1 turns the character index into the pair's 1-based position:
                        // indices 0, 2 and 4 give weights 1, 2 and 3.
                        sum += item.CheckValue * (i / 2 + 1);
                    }
                    i = i + 2;
                }
                // Leaves a value from 0 to 102, so the check symbol is one of the first 103 check
                // values.
                sum = sum % 103;
                // The remainder goes to the base GetSymbolByValue, and whatever char it returns
                // becomes the only element of the result.
                char cs = GetSymbolByValue(sum);
                return new char[] { cs };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// GetCheckSumSymbols reads its digits through this virtual hook rather than from data
        /// directly, so a derived class can override it to weigh a different string than the one
        /// encoded.
        /// </summary>
        protected internal virtual string GetDataForChecksum()
        {
            return data;
        }

        /// <summary>
        /// Converts the digit string into table keys, one char per two digits: "12345" is padded to
        /// "012345" and becomes chars 1, 23 and 45. For n input digits the result has (n + 1) / 2
        /// chars, and empty input gives an empty string.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            string workingData = originalData;
            if (originalData.Length % 2 == 1)
            {
                // Without the leading zero the last index would be odd, and Substring(i, 2) would
                // run past the end and throw an ArgumentOutOfRangeException.
                workingData = "0" + workingData;
            }
            int i = 0; char c;
            while (i < workingData.Length)
            {
                // Each pair's value, 0 to 99, is cast straight to char, matching the descriptor
                // keys set in Initialize.
                c = (char)int.Parse(workingData.Substring(i, 2));
                res.Append(c);
                i = i + 2;
            }
            return res.ToString();
        }
    }
}
