/*
 * Normalizes a string in three passes. Each character is decomposed, Hangul syllables by
 * arithmetic and other characters through a sorted lookup table. Runs of combining marks are then
 * reordered by combining class, and finally marks are composed back onto their preceding starter
 * wherever a pair composition exists. Combining classes and composition indexes come from
 * two-level tables indexed first by a character's high byte and then by its low byte;
 * DiskSerializer uses AddMethod as its password normalization step.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class TextFile
    {
        private const int HangulSyllableBase = 44032;
        private const int LeadingJamoBase = 4352;
        private const int VowelJamoBase = 4449;
        private const int TrailingJamoBase = 4519;
        private const int LeadingJamoCount = 19;
        private const int VowelJamoCount = 21;
        private const int TrailingJamoCount = 28;
        /// <summary>
        /// Vowel count times trailing count, 21 * 28 = 588 syllables per leading jamo, which makes
        /// HangulSyllableCount 19 * 588 = 11172.
        /// </summary>
        private static readonly int VowelTrailingCount = 588;
        private static readonly int HangulSyllableCount = LeadingJamoCount * VowelTrailingCount;

        /// <summary>
        /// Decomposition appends a table's stored string as is, without looking it up again.
        /// Composition walks the reordered text once, tracking starterIndex, the last class-0
        /// character, and lastClass, the class of the previous character kept.
        /// </summary>
        internal static string AddMethod(string text)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            int lastClass, starterIndex;
            int index = 0;
            char ch;
            int decompositionIndex;
            while (index < text.Length)
            {
                ch = text[index];
                // DecomposeHangul returns any character in this range past the last of the 11172
                // syllables unchanged.
                if (ch >= HangulSyllableBase && ch <= 55215)
                {
                    builder.Append(DecomposeHangul(ch));
                }
                else
                {
                    decompositionIndex = FindDecomposition(ch);
                    if (decompositionIndex == -1)
                    {
                        builder.Append(ch);
                    }
                    else
                    {
                        // FindDecomposition gives an index into VectorResolver.currentAddress, and
                        // the string stored there replaces the character.
                        builder.Append(VectorResolver.currentAddress[decompositionIndex]);
                    }
                }
                index++;
            }
            // Reordering runs before composition so that each mark is tried against the starter in
            // class order.
            ReorderCombiningMarks(builder);
            lastClass = 0;
            starterIndex = 0;
            for (int position = 0; position < builder.Length; position++)
            {
                int combiningClass = GetCombiningClass(builder[position]);
                if (position > 0)
                {
                    // A mark is tried against the starter only when the previous character has
                    // class 0 or a class different from the mark's, so a mark behind an uncomposed
                    // mark of the same class is not composed.
                    if (lastClass == 0 || lastClass != combiningClass)
                    {
                        char starter = builder[starterIndex];
                        char mark = builder[position];
                        int composite = ComposePair(starter, mark);
                        if (composite != -1)
                        {
                            // On success the starter is replaced by the composite and the mark is
                            // removed; position-- makes the loop revisit the slot the next
                            // character moved into, and lastClass becomes 0 when the mark sat
                            // right after the starter.
                            builder[starterIndex] = ((char)composite);
                            builder.Remove(position, 1);
                            position--;
                            if (position == starterIndex)
                            {
                                lastClass = 0;
                            }
                            else
                            {
                                lastClass = GetCombiningClass(builder[position - 1]);
                            }
                            continue;
                        }
                    }
                }
                // A class-0 character becomes the new starter even when it did not compose, so
                // later marks are never joined to an earlier starter across it.
                if (combiningClass == 0)
                {
                    starterIndex = position;
                }
                lastClass = combiningClass;
            }
            return builder.ToString();
        }
        /// <summary>
        /// Binary search over MemoryToken.currentAddress, which holds (character, index) pairs with
        /// characters in ascending order; middle * 2 is a pair's key and middle * 2 + 1 its value.
        /// The search covers pairs from low up to but not including high, and it gives -1 once
        /// middle equals low without a match.
        /// </summary>
        private static int FindDecomposition(char ch)
        {
            int low = 0;
            int high = MemoryToken.currentAddress.Length / 2;
            while (true)
            {
                int middle = (low + high) / 2;
                int key = MemoryToken.currentAddress[middle * 2];
                if (ch == key)
                {
                    return MemoryToken.currentAddress[middle * 2 + 1];
                }
                if (middle == low)
                {
                    return -1;
                }
                if (ch > key)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
        }
        /// <summary>
        /// The high byte picks a row through StreamSite.nextLine, where -1 means class 0 for the
        /// whole 256-character page, and the low byte picks the column; for 769, page is 3 and
        /// offset is 1.
        /// </summary>
        private static int GetCombiningClass(char ch)
        {
            int page = ch >> 8;
            int offset = ch & 0xFF;
            int pageIndex = StreamSite.nextLine[page];
            if (pageIndex > -1)
            {
                return StreamSite.currentAddress[pageIndex, offset];
            }
            return 0;
        }
        /// <summary>
        /// Repeats passes until one makes no swap. When a nonzero-class character follows a higher
        /// class, it is moved left past every character with a greater class, stopping at one with
        /// an equal or lower class, so a class-0 starter is never passed and equal classes keep
        /// their order. For example, classes 0, 230, 220 become 0, 220, 230.
        /// </summary>
        private static void ReorderCombiningMarks(System.Text.StringBuilder builder)
        {
            bool sorted = false;
            while (!sorted)
            {
                sorted = true;
                int previousClass = 0;
                if (builder.Length > 0)
                {
                    previousClass = GetCombiningClass(builder[0]);
                }
                int index = 0;
                while (index < builder.Length - 1)
                {
                    int currentClass = GetCombiningClass(builder[index + 1]);
                    if (currentClass != 0 && previousClass > currentClass)
                    {
                        for (int position = index + 1; position > 0; position--)
                        {
                            if (GetCombiningClass(builder[position - 1]) <= currentClass)
                            {
                                break;
                            }
                            char swap = builder[position];
                            builder[position] = builder[position - 1];
                            builder[position - 1] = swap;
                            sorted = false;
                        }
                        // After the move, the character at index + 1 is the one with the larger
                        // class that was passed over, so previousClass must carry that class into
                        // the next comparison.
                        currentClass = previousClass;
                    }
                    previousClass = currentClass;
                    index++;
                }
            }
        }
        /// <summary>
        /// Uses the same page scheme as GetCombiningClass, plus a bounds check on the page number;
        /// -1 means the character takes part in no composition.
        /// </summary>
        private static int GetCompositionIndex(char ch)
        {
            if (ch >> 8 >= DeviceResolver.activeLock.Length)
            {
                return -1;
            }
            int page = DeviceResolver.activeLock[ch >> 8];
            if (page == (-1))
            {
                return -1;
            }
            return DeviceResolver.filterEnabled[page, ch & 0xFF];
        }
        /// <summary>
        /// Hangul is tried first, then three kinds of index ranges from GetCompositionIndex. A
        /// first character in [valuesInstance, syncObjectToken) has one row in
        /// DeviceResolver.nextLine naming its only partner and the result. A second character at or
        /// above syncObjectToken has one row in DeviceResolver.userDataSet naming its only first
        /// partner. Otherwise, a first index below messageHeader and a second index in
        /// [messageHeader, valuesInstance) address the jagged DeviceResolver.currentAddress, where
        /// 0 or a column past the row's end means no composite; a mismatch in either single-partner
        /// case returns -1 at once.
        /// </summary>
        private static int ComposePair(char first, char second)
        {
            int hangul = ComposeHangul(first, second);
            if (hangul != -1)
            {
                return hangul;
            }
            int firstIndex = GetCompositionIndex(first);
            if (firstIndex >= DeviceResolver.valuesInstance && firstIndex < DeviceResolver.syncObjectToken)
            {
                if (second == DeviceResolver.nextLine[(firstIndex - DeviceResolver.valuesInstance), 0])
                {
                    return DeviceResolver.nextLine[(firstIndex - DeviceResolver.valuesInstance), 1];
                }
                return (-1);
            }
            int secondIndex = GetCompositionIndex(second);
            if (secondIndex >= DeviceResolver.syncObjectToken)
            {
                if (first == DeviceResolver.userDataSet[(secondIndex - DeviceResolver.syncObjectToken), 0])
                {
                    return DeviceResolver.userDataSet[(secondIndex - DeviceResolver.syncObjectToken), 1];
                }
                return (-1);
            }
            if (firstIndex >= 0 && firstIndex < DeviceResolver.messageHeader && secondIndex >= DeviceResolver.messageHeader && secondIndex < DeviceResolver.valuesInstance)
            {
                char[] row = DeviceResolver.currentAddress[firstIndex];
                if ((secondIndex - DeviceResolver.messageHeader) < row.Length)
                {
                    char composite = row[(secondIndex - DeviceResolver.messageHeader)];
                    if (composite == (char)0)
                    {
                        return (-1);
                    }
                    return composite;
                }
            }
            return (-1);
        }
        /// <summary>
        /// For example, 44033 has syllableIndex 1, giving leading 4352 + 1 / 588 = 4352, vowel 4449
        /// + 1 / 28 = 4449 and trailing 4519 + 1 = 4520. For 44032 the trailing value is 4519,
        /// which equals TrailingJamoBase and is left out, so that syllable decomposes to two
        /// characters.
        /// </summary>
        private static string DecomposeHangul(char ch)
        {
            int syllableIndex = ch - HangulSyllableBase;
            if (syllableIndex < 0 || syllableIndex >= HangulSyllableCount)
            {
                return ch.ToString();
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            int leading = LeadingJamoBase + syllableIndex / VowelTrailingCount;
            int vowel = VowelJamoBase + (syllableIndex % VowelTrailingCount) / TrailingJamoCount;
            int trailing = TrailingJamoBase + syllableIndex % TrailingJamoCount;
            builder.Append((char)leading);
            builder.Append((char)vowel);
            if (trailing != TrailingJamoBase)
            {
                builder.Append((char)trailing);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Reverses DecomposeHangul in two steps. A leading jamo plus a vowel jamo gives the
        /// syllable with no trailing part, e.g. 4352 and 4449 give 44032. Such a syllable, one
        /// whose index is divisible by 28, plus a trailing jamo adds the trailing offset, e.g.
        /// 44032 and 4520 give 44033; anything else gives -1.
        /// </summary>
        private static int ComposeHangul(char first, char second)
        {
            {
                int leadingIndex = first - LeadingJamoBase;
                if (0 <= leadingIndex && leadingIndex < LeadingJamoCount)
                {
                    int vowelIndex = second - VowelJamoBase;
                    if (0 <= vowelIndex && vowelIndex < VowelJamoCount)
                    {
                        return HangulSyllableBase + (leadingIndex * VowelJamoCount + vowelIndex) * TrailingJamoCount;
                    }
                }
            }
            {
                int syllableIndex = first - HangulSyllableBase;
                if (0 <= syllableIndex && syllableIndex < HangulSyllableCount && syllableIndex % TrailingJamoCount == 0)
                {
                    int trailingIndex = second - TrailingJamoBase;
                    if (0 <= trailingIndex && trailingIndex <= TrailingJamoCount)
                    {
                        return first + trailingIndex;
                    }
                }
            }
            return -1;
        }
    }
}
