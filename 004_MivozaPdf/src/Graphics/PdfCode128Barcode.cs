/*
 * Turns a data string into a stream of symbol keys, building a key-to-pattern table in the same
 * pass. GetDataToEncode clears symbolDescriptors and creates throwaway A, B and C instances as
 * pattern sources. It picks a start set from the first two characters, then walks the rest,
 * appending switch, shift and data keys while it accumulates the weighted check sum. It registers
 * the check pattern under a key whose distance from the numeric check value is kept in
 * checkSumOffset. GetCheckSumSymbols calls GetDataToEncode itself, recomputes the same total from
 * the rebuilt table and adds that offset to reach the registered key.
 */
using System;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Code 128 barcode that picks sets A, B and C from the data, switching or shifting between
    /// them. It fills symbolDescriptors with the patterns of only the symbols it uses, keyed so that
    /// one code value can occur under several keys.
    /// </summary>
    public class PdfCode128Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Subclass constructors reset this to false. GetCheckSumSymbols reads it to choose between
        /// adding checkSumOffset and a plain GetSymbolByValue lookup.
        /// </summary>
        protected bool isMixedBarcode;
        // Offset that turns the check sum value into its unique symbol key.
        int checkSumOffset;
        public PdfCode128Barcode()
        {
            // Both sides get the same width, and the single-set subclasses inherit it because
            // their constructors chain here.
            QuietZones.Left = QuietZones.Right = 10; // Default value of barcode quiet zone.
            // Subclass constructor bodies run after this and overwrite the flag, so it stays true
            // only for this class.
            isMixedBarcode = true;
        }

        /// <summary>
        /// this() runs first, so the quiet zones and the flag are set before Data is assigned.
        /// </summary>
        public PdfCode128Barcode(string data)
            : this()
        {
            Data = data;
        }


        /// <summary>
        /// Does not set startSymbol. The mixed encoder chooses it per data string in
        /// GetDataToEncode, and the single-set subclasses assign it after calling this.
        /// </summary>
        protected override void Initialize()
        {
            // Code 128 stop symbol.
            stopSymbol = 'ÿ';
            // The list covers control characters \x0000 to \x001F, printable ASCII through \x007F,
            // and the five keys \x00f0 to \x00f4.
            allowedSymbols = "\x0000\x0001\x0002\x0003\x0004\x0005\x0006\x0007\x0008\x0009\x000A\x000B\x000C\x000D\x000E\x000F\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001A\x001B\x001C\x001D\x001E\x001F" +
                             " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007F" +
                             "\x00f0\x00f1\x00f2\x00f3\x00f4";

            intercharacterGapSize = 0;
            // Check sum is on by default, so GetCheckSumSymbols produces a symbol unless
            // enableCheckSum is turned off.
            enableCheckSum = true;
            showCheckSum = false;
        }

        // Override to calculate check sum character.
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                // Calculate Code 128 check sum symbol only if it is necessary.
                string dataToEncode = GetDataToEncode(data);
                // The call above rebuilds symbolDescriptors, startSymbol and, in mixed mode,
                // checkSumOffset. The start value read here therefore belongs to the set that call
                // just chose.
                int checkSum = (int)symbolDescriptors[startSymbol].CheckValue;
                // Weights are positions starting at 1, matching the weight counter in
                // GetDataToEncode, which rises once per appended key. Switch and shift keys are
                // part of dataToEncode, so their values are counted here as well and the two
                // totals agree.
                for (int i = 0; i < dataToEncode.Length; ++i)
                {
                    // A character without a table entry adds nothing but still uses up its
                    // position, so the characters after it keep weight i + 1.
                    if (symbolDescriptors.ContainsKey(dataToEncode[i]))
                        checkSum += (int)symbolDescriptors[dataToEncode[i]].CheckValue * (i + 1);
                }

                // Brings the total into 0..102. For example, a mixed single 'a' coded in set B
                // gives 104 + 65 × 1 = 169, and 169 % 103 = 66.
                checkSum %= 103; // Code 128 check symbol modulo.

                char checkSumSymbol = '\x0000';
                // In mixed mode the check key is not looked up by value. GetDataToEncode stored it
                // under (char)checkSum, moved up by multiples of 256 if that key was taken, and
                // adding checkSumOffset lands on it: 66 + 0 gives 'B', or 66 + 256 if 'B' was
                // already a key.
                if (isMixedBarcode)
                {
                    // Encode check sum character in mixed mode.
                    checkSumSymbol = (char)(checkSum + checkSumOffset); // Convert to unique identifier.
                }
                else
                {
                    // Single-set subclasses use their own table, where keys are the characters
                    // themselves. The value therefore maps back to a real key, such as '\x00f0'
                    // for 102 in set B.
                    checkSumSymbol = GetSymbolByValue(checkSum);
                }

                return new char[] { checkSumSymbol };
            }
            // Returned when enableCheckSum is false; no check symbol is produced.
            return null;
        }


        // Override to calculate symbols to encode.
        protected override string GetDataToEncode(string originalData)
        {
            // Builds the symbol stream and the pattern map together. Every appended key gets its
            // pattern in symbolDescriptors, and checkSum is accumulated on the way so the check
            // pattern can be registered before returning.
            int checkSum = 0;
            BarcodeSymbolDescriptor barcodeSymbol = null;

            // These fresh single-set instances serve only as pattern sources. Their startSymbol,
            // stopSymbol, allowedSymbols and symbolDescriptors are read right after construction,
            // so this relies on construction having filled them.
            PdfCode128ABarcode pdfCode128ABarcodeAlias = new PdfCode128ABarcode();
            PdfCode128BBarcode pdfCode128BBarcodeAlias = new PdfCode128BBarcode();
            PdfCode128CBarcode pdfCode128CBarcodeAlias = new PdfCode128CBarcode();

            // Clearing first matters because GetUniqueSymbol treats every existing key as taken.
            // Leftover keys from an earlier call would push new keys up by 256 and keep patterns
            // the new data no longer uses.
            symbolDescriptors.Clear();

            // If data is null or empty, return start symbol which is defined by default.
            if (string.IsNullOrEmpty(originalData))
            {
                // Empty data gets the set A start and stop and no data keys, and checkSumOffset
                // keeps its previous value.
                startSymbol = pdfCode128ABarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol];
                stopSymbol = pdfCode128ABarcodeAlias.stopSymbol;
                symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol];
                // '\x0000' is also registered from set A's table. It is the key a check sum of 0
                // maps to while checkSumOffset is zero.
                symbolDescriptors['\x0000'] = pdfCode128ABarcodeAlias.symbolDescriptors['\x0000'];
                return "";
            }

            // If there is only one symbol to encode, process and return this symbol. 
            if (originalData.Length == 1)
            {
                // A one-character string needs no mode choice or unique keys: the character serves
                // as its own key and the string is returned unchanged. Set A's list is tried
                // first, and set B is the fallback.
                if (pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[0]) != -1)
                {
                    // Start value 103 plus the character's value at weight 1; no loop is needed.
                    checkSum = 103;
                    startSymbol = pdfCode128ABarcodeAlias.startSymbol;
                    symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol];
                    stopSymbol = pdfCode128ABarcodeAlias.stopSymbol;
                    symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol];
                    symbolDescriptors[originalData[0]] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                    barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                    checkSum = (checkSum + (int)barcodeSymbol.CheckValue) % 103;
                    char codeChar = pdfCode128ABarcodeAlias.GetSymbolByValue(checkSum);
                    // Encode check sum character in form unique identifier.
                    char tempChar = GetUniqueSymbol((char)checkSum);
                    checkSumOffset = tempChar - checkSum; // Save unique identifier.
                    // The check pattern is stored under (char)checkSum, not under codeChar, so the
                    // key depends only on the value. A total of 35 is stored at '#', or at 35 +
                    // 256 if '#' is the data character.
                    symbolDescriptors[tempChar] = pdfCode128ABarcodeAlias.symbolDescriptors[codeChar];
                    return originalData;
                }
                else
                {
                    // For 'a' reaching this branch: 104 + 65 = 169, 169 % 103 = 66, and codeChar
                    // is 'b', whose value is 66. The pattern of 'b' is stored under
                    // GetUniqueSymbol((char)66) = 'B', which gives checkSumOffset 0.
                    checkSum = 104;
                    startSymbol = pdfCode128BBarcodeAlias.startSymbol;
                    symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol] = pdfCode128BBarcodeAlias.symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol];
                    stopSymbol = pdfCode128BBarcodeAlias.stopSymbol;
                    symbolDescriptors[pdfCode128BBarcodeAlias.stopSymbol] = pdfCode128BBarcodeAlias.symbolDescriptors[pdfCode128BBarcodeAlias.stopSymbol];
                    symbolDescriptors[originalData[0]] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                    barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                    checkSum = (checkSum + (int)barcodeSymbol.CheckValue) % 103;
                    char codeChar = pdfCode128BBarcodeAlias.GetSymbolByValue(checkSum);
                    // Encode check sum character in form code/number unique identifier.
                    char tempChar = GetUniqueSymbol((char)checkSum);
                    checkSumOffset = tempChar - checkSum; // Save unique identifier.
                    symbolDescriptors[tempChar] = pdfCode128BBarcodeAlias.symbolDescriptors[codeChar];
                    return originalData;
                }
            }

            string mode = "";
            int position = 0;
            // Contains processed symbols.
            StringBuilder builder = new StringBuilder();
            // weight counts appended keys from 1, so the key at builder index i is weighted i + 1,
            // which is what GetCheckSumSymbols later assumes.
            int weight = 1;
            // If the first two characters are digits start with code C.
            if (Char.IsDigit(originalData[0]) && Char.IsDigit(originalData[1]))
            {
                mode = "C";
                checkSum = 105;
                startSymbol = pdfCode128CBarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128CBarcodeAlias.startSymbol] = pdfCode128CBarcodeAlias.symbolDescriptors[pdfCode128CBarcodeAlias.startSymbol];
                // Inline char to short conversion.
                char tempChar = (char)(((int)originalData[0] - 0x0030) * 10 + ((int)originalData[1] - 0x0030));
                // Set C's table is indexed by the pair value, for example "12" gives 1 × 10 + 2 =
                // 12. That value is also the code of \x000C, so GetUniqueSymbol keeps the pair and
                // a later \x000C data character under separate keys.
                char firstChar = GetUniqueSymbol(tempChar);
                symbolDescriptors[firstChar] = pdfCode128CBarcodeAlias.symbolDescriptors[tempChar];
                builder.Append(firstChar);
                // Two characters are consumed but only one key is appended, so weight rises by
                // one.
                position += 2;
                barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors[tempChar];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
            }           // If the data to encode contains two unprocessed lowercase characters start with code B.
            else if ((pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[0]) != -1) && (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[1]) != -1))
            {
                mode = "B";
                checkSum = 104;
                startSymbol = pdfCode128BBarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol] = pdfCode128BBarcodeAlias.symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol];
                // Each character gets a unique key, so "aa" yields keys 'a' and \x0161, both with
                // the same pattern.
                char firstChar = GetUniqueSymbol(originalData[0]);
                symbolDescriptors[firstChar] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                builder.Append(firstChar);
                char secondChar = GetUniqueSymbol(originalData[1]);
                symbolDescriptors[secondChar] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[1]];
                builder.Append(secondChar);
                position += 2;
                barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
                barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[1]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
            }           // If the data to encode contains two unprocessed uppercase characters start with code A.
            else if ((pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[0]) != -1) && (pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[1]) != -1))
            {
                mode = "A";
                checkSum = 103;
                startSymbol = pdfCode128ABarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol];
                char firstChar = GetUniqueSymbol(originalData[0]);
                symbolDescriptors[firstChar] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                builder.Append(firstChar);
                char secondChar = GetUniqueSymbol(originalData[1]);
                symbolDescriptors[secondChar] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[1]];
                builder.Append(secondChar);
                position += 2;
                barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
                barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[1]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
            }           // If first char is lowercase char and second char is uppercase char or control symbol start with code B.
            else if (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[0]) != -1)
            {
                mode = "B";
                checkSum = 104;
                startSymbol = pdfCode128BBarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol] = pdfCode128BBarcodeAlias.symbolDescriptors[pdfCode128BBarcodeAlias.startSymbol];
                // Create start symbol
                char firstChar = GetUniqueSymbol(originalData[0]);
                symbolDescriptors[firstChar] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                builder.Append(firstChar);
                // Only the first character is known to be in set B; the loop decides whether to
                // shift or switch for the second.
                ++position;
                barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[0]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
            }           // Else if first char is uppercase or control symbol and second char is lowercase start with code A.
            else
            {
                mode = "A";
                checkSum = 103;
                startSymbol = pdfCode128ABarcodeAlias.startSymbol;
                symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.startSymbol];
                char firstChar = GetUniqueSymbol(originalData[0]);
                symbolDescriptors[firstChar] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                builder.Append(firstChar);
                ++position;
                barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[0]];
                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                weight++;
            }

            // Each pass takes one step in the current mode: a switch key (which leaves position
            // unchanged, hence the continue), a shift plus one character, a single character, or a
            // set C pair. The mode blocks are tested in order, so after a switch the new mode's
            // block handles the character on the next pass.
            while (position < originalData.Length)
            {
                // Mixed forms barcode.
                if (mode == "A")
                {
                    // Check follow chars.
                    int k = 0;
                    // k counts consecutive digits from position and stops at the first non-digit
                    // or at the end of the data.
                    while (position + k < originalData.Length)
                    {
                        if (!Char.IsDigit(originalData[position + k]))
                            break;
                        ++k;
                    }
                    // If there are 4 or more then 4 numeric characters switch to code C.
                    if (k >= 4)
                    {
                        // Four or more digits switch to set C. The switch key is appended as it
                        // is, not through GetUniqueSymbol, so repeated switches share one table
                        // entry, and each later assignment overwrites it.
                        mode = "C";
                        builder.Append('\x00fc');
                        symbolDescriptors['\x00fc'] = pdfCode128ABarcodeAlias.symbolDescriptors['\x00fc'];
                        barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors['\x00fc'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        continue;
                    }           // else check uppercase character and lowercase character.
                    else if (pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1)
                    {
                        // The character stays in set A: it gets a unique key, the set A pattern
                        // and one weight step.
                        char dataChar = GetUniqueSymbol(originalData[position]);
                        builder.Append(dataChar);
                        symbolDescriptors[dataChar] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[position]];
                        barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[position]];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        ++position;
                    }           // If character dont belong code A check code B.
                    else if (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1)
                    {
                        // If exist a lowercase character and the follower is contained in code B then switch to code B automaticlly.
                        if ((position + 1) < originalData.Length)
                        {
                            // Two set B characters in a row trigger a full switch with '\x00fb'.
                            // The character itself is appended on the next pass by the set B
                            // block.
                            if (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position + 1]) != -1)
                            {
                                mode = "B";
                                builder.Append('\x00fb');
                                symbolDescriptors['\x00fb'] = pdfCode128ABarcodeAlias.symbolDescriptors['\x00fb'];
                                barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors['\x00fb'];
                                checkSum += (int)(barcodeSymbol.CheckValue * weight);
                                weight++;
                                continue;
                            }
                        }
                        // A lone set B character, or one at the end of the data, is preceded by
                        // '\x00f4' and mode A is kept. The shift and the character each take a
                        // weight step; the shift's pattern comes from set A's table and the
                        // character's from set B's.
                        builder.Append('\x00f4');
                        symbolDescriptors['\x00f4'] = pdfCode128ABarcodeAlias.symbolDescriptors['\x00f4'];
                        char tempChar = GetUniqueSymbol(originalData[position]);
                        builder.Append(tempChar);
                        symbolDescriptors[tempChar] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[position]];
                        barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors['\x00f4'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[position]];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        ++position;
                    }
                }

                // Mixed forms barcode.
                if (mode == "B")
                {
                    // Check follow chars.
                    int k = 0;
                    while (position + k < originalData.Length)
                    {
                        if (!Char.IsDigit(originalData[position + k]))
                            break;
                        ++k;
                    }
                    // If there are 4 or more then 4 numeric characters switch to code C.
                    if (k >= 4)
                    {
                        // Example: "AB1234" starts in B at 104 + 33 × 1 + 34 × 2 = 205 with weight
                        // 3. Here k is 4, so '\x00fc', value 99 in set B, adds 99 × 3 = 297 for
                        // 502, and the C block then packs "12" and "34".
                        mode = "C";
                        builder.Append('\x00fc');
                        symbolDescriptors['\x00fc'] = pdfCode128BBarcodeAlias.symbolDescriptors['\x00fc'];
                        barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors['\x00fc'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        continue;
                    }           // else check uppercase character and lowercase character.
                    else if (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1)
                    {
                        // Set B's list includes digits, so a run of fewer than four digits stays
                        // here: "ab123" keeps '1', '2' and '3' as three set B symbols.
                        char tempChar = GetUniqueSymbol(originalData[position]);
                        builder.Append(tempChar);
                        symbolDescriptors[tempChar] = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[position]];
                        barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors[originalData[position]];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        ++position;
                    }           // If character dont belong code B check code A.
                    else if (pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1)
                    {
                        // If exist a lowercase character and the follower is contained in code A then switch to code A automaticlly.
                        if ((position + 1 < originalData.Length) && pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[position + 1]) != -1)
                        {
                            // Two consecutive characters from set A's list trigger a full switch
                            // with '\x00fa'. The character itself is appended on the next pass by
                            // the set A block.
                            mode = "A";
                            builder.Append('\x00fa');
                            symbolDescriptors['\x00fa'] = pdfCode128BBarcodeAlias.symbolDescriptors['\x00fa'];
                            barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors['\x00fa'];
                            checkSum += (int)(barcodeSymbol.CheckValue * weight);
                            weight++;
                            continue;
                        }
                        // Otherwise a single '\x00f4' shift from set B's table carries one set A
                        // character, and mode stays B.
                        builder.Append('\x00f4');
                        symbolDescriptors['\x00f4'] = pdfCode128BBarcodeAlias.symbolDescriptors['\x00f4'];
                        char dataChar = GetUniqueSymbol(originalData[position]);
                        builder.Append(dataChar);
                        symbolDescriptors[dataChar] = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[position]];
                        barcodeSymbol = pdfCode128BBarcodeAlias.symbolDescriptors['\x00f4'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        barcodeSymbol = pdfCode128ABarcodeAlias.symbolDescriptors[originalData[position]];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                        ++position;
                    }
                }

                // If mode is code C character set.
                if (mode == "C")
                {
                    // If follower is two digit character append code C symbol.
                    if ((position + 1) < originalData.Length)
                    {
                        // Only a full pair of digits is packed. A single trailing digit fails the
                        // position + 1 test and falls through to the switch at the end, so "12345"
                        // becomes pairs 12 and 34, a switch to B, then '5'.
                        if (Char.IsDigit(originalData[position]) && Char.IsDigit(originalData[position + 1]))
                        {
                            // The pair's numeric value is the key into set C's table; for example
                            // "34" gives 3 × 10 + 4 = 34.
                            char tempChar = (char)(((int)originalData[position] - 0x0030) * 10 + ((int)originalData[position + 1] - 0x0030));
                            char firstChar = GetUniqueSymbol(tempChar);
                            symbolDescriptors[firstChar] = pdfCode128CBarcodeAlias.symbolDescriptors[tempChar];
                            builder.Append(firstChar);
                            position += 2;
                            barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors[tempChar];
                            checkSum += (int)(barcodeSymbol.CheckValue * weight);
                            weight++;
                            continue;
                        }
                    }

                    // If follower chars is contained; on code B.
                    if ((position + 1) < originalData.Length)
                    {
                        // A pair inside set B's list switches to B. A digit followed by a
                        // non-digit also lands here, because digits are in that list.
                        if ((pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1) && (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position + 1]) != -1))
                        {
                            mode = "B";
                            builder.Append('\x00fb');
                            symbolDescriptors['\x00fb'] = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fb'];
                            barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fb'];
                            checkSum += (int)(barcodeSymbol.CheckValue * weight);
                            weight++;
                            continue;
                        }
                    }

                    // On code A.
                    if ((position + 1) < originalData.Length)
                    {
                        if ((pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1) && (pdfCode128ABarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1))
                        {
                            mode = "A";
                            builder.Append('\x00fa');
                            symbolDescriptors['\x00fa'] = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fa'];
                            barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fa'];
                            checkSum += (int)(barcodeSymbol.CheckValue * weight);
                            weight++;
                            continue;
                        }
                    }

                    // Else decide what Code to switch.
                    if (pdfCode128BBarcodeAlias.allowedSymbols.IndexOf(originalData[position]) != -1)
                    {
                        // Fallback when fewer than two characters remain or the tests above
                        // failed. Set B is chosen if the current character is in its list,
                        // otherwise set A. Neither branch advances position; the new mode's block
                        // appends the character on a later pass.
                        mode = "B";
                        builder.Append('\x00fb');
                        symbolDescriptors['\x00fb'] = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fb'];
                        barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fb'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                    }
                    else
                    {
                        mode = "A";
                        builder.Append('\x00fa');
                        symbolDescriptors['\x00fa'] = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fa'];
                        barcodeSymbol = pdfCode128CBarcodeAlias.symbolDescriptors['\x00fa'];
                        checkSum += (int)(barcodeSymbol.CheckValue * weight);
                        weight++;
                    }
                }
            }

            // The same reduction GetCheckSumSymbols applies, here to the identical
            // start-plus-weighted total built above.
            checkSum = checkSum % 103; // Code 128 check symbol modulo.

            // On this multi-character path the check pattern always comes from set A's table,
            // whichever set the data started in.
            char code = pdfCode128ABarcodeAlias.GetSymbolByValue(checkSum); // Symbol for the check sum value.
            // The key is the value moved up by 256 until free. A total of 35 becomes '#', or 35 +
            // 256 = 291 if '#' is already a data key, in which case checkSumOffset is 256.
            char tempCodeChar1 = GetUniqueSymbol((char)checkSum);
            checkSumOffset = tempCodeChar1 - checkSum; // Save unique identifier.
            symbolDescriptors[tempCodeChar1] = pdfCode128ABarcodeAlias.symbolDescriptors[code];
            // The stop entry comes from set A's instance, as in the empty and single-character
            // branches.
            stopSymbol = pdfCode128ABarcodeAlias.stopSymbol;
            symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol] = pdfCode128ABarcodeAlias.symbolDescriptors[pdfCode128ABarcodeAlias.stopSymbol];
            // Returns the key string, not the original text. Its length equals the number of
            // weight steps taken, which GetCheckSumSymbols relies on when it weights by position.
            return builder.ToString();
        }


        /// <summary>
        /// Steps by 256, so the low byte of a key keeps the original character or value. The third
        /// 'a' in one call gets \x0261 once 'a' and \x0161 are taken, and the (char) cast wraps
        /// past \xFFFF in C#'s default unchecked context.
        /// </summary>
        private char GetUniqueSymbol(char symbol)
        {
            while (symbolDescriptors.ContainsKey(symbol))
            {
                symbol = (char)(symbol + 256);
            }
            return symbol;
        }
    }
}
