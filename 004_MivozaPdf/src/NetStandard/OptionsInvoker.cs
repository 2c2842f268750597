/*
 * Converts a string to a canonically composed form in the style of Unicode normalization.
 * SelectReference expands each character, splitting Hangul syllables arithmetically and others
 * through a sorted decomposition table. It then sorts combining marks by class with
 * ReorderCombiningMarks and merges starters with following characters through Compose. The helpers
 * are static and read only their arguments and fixed tables, so calls share no mutable state.
 * Compose tries the arithmetic Hangul rules before the table-driven pairings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class OptionsInvoker
    {
        #region Fields

        /// <summary>
        /// Bases of the precomposed syllable block and of the leading, vowel and trailing jamo used
        /// by the Hangul arithmetic.
        /// </summary>
        private const int SBase = 0xAC00;
        private const int LBase = 0x1100;
        private const int VBase = 0x1161;
        private const int TBase = 0x11A7;
        private const int LCount = 19;
        private const int VCount = 21;
        private const int TCount = 28;

        /// <summary>
        /// Equals VCount * TCount (21 * 28), the number of syllables that share one leading
        /// consonant.
        /// </summary>
        private static readonly int NCount = 588;
        /// <summary>
        /// 19 * 588 = 11172 syllables, so valid syllables run from 0xAC00 to 0xD7A3.
        /// </summary>
        private static readonly int SCount = LCount * NCount;
        #endregion

        #region Constructors

        public OptionsInvoker()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// A null text throws at text.Length, and an empty text returns an empty string.
        /// </summary>
        static internal string SelectReference(string text)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                // Codes from 0xD7A4 to 0xD7AF also enter this branch, but DecomposeHangul returns
                // them unchanged.
                if (c >= SBase && c <= 0xD7AF)
                {
                    result.Append(DecomposeHangul(c));
                }
                else
                {
                    // A result of -1 means the character has no decomposition and is kept as is.
                    int decompositionIndex = GetDecompositionIndex(c);

                    if (decompositionIndex == -1)
                    {
                        result.Append(c);
                    }
                    else
                    {
                        result.Append(PageSet.handler[decompositionIndex]);
                    }
                }
            }

            // Marks must be in class order before composing, because composition compares
            // neighbouring classes.
            ReorderCombiningMarks(result);

            // length holds the index of the latest class-0 character, the starter that later
            // characters try to merge into; last holds the class of the previous character.
            int last = 0;
            int length = 0;

            for (int i = 0; i < result.Length; ++i)
            {
                int cCls = GetCombiningClass(result[i]);

                if (i > 0)
                {
                    // A pair is tried only when the previous character is a starter or has a
                    // different class from the current one.
                    if (last == 0 || last != cCls)
                    {
                        char c1 = result[length];
                        char c2 = result[i];
                        int composite = Compose(c1, c2);

                        if (composite != -1)
                        {
                            // The starter is overwritten in place and the consumed character
                            // removed, so the string shrinks by one.
                            result[length] = (char)composite;
                            result.Remove(i, 1);

                            --i;

                            // Decrementing i makes the loop revisit the character that slid into
                            // the removed slot. If the merged pair was adjacent, last resets to 0
                            // so that character can also merge with the starter.
                            if (i == length)
                                last = 0;
                            else
                                last = GetCombiningClass(result[i - 1]);
                            continue;
                        }
                    }
                }

                // A new starter becomes the composition target for the characters after it.
                if (cCls == 0)
                    length = i;
                last = cCls;
            }


            return result.ToString();
        }


        /// <summary>
        /// Binary search over ToolboxSettings.handler, laid out as (character, index) pairs with
        /// keys in ascending order. It returns the index into PageSet.handler, or -1 when the range
        /// narrows to one pair that does not match.
        /// </summary>
        static private int GetDecompositionIndex(char c)
        {
            
            int left = 0;

            // right counts pairs, not array slots, and middle never reaches it.
            int right = ToolboxSettings.handler.Length / 2;

            while (true)
            {
                int middle = (left + right) / 2;

                int value = ToolboxSettings.handler[middle * 2];

                if (c == value)
                {
                    return ToolboxSettings.handler[middle * 2 + 1];
                }

                if (middle == left)
                    return -1;

                if (c > value)
                {
                    left = middle;
                }
                else
                {
                    right = middle;
                }
            }
        }


        /// <summary>
        /// Two-level lookup by high byte and low byte. For example, 0x0301 uses row
        /// syncObjectLength[3] and column 1. A row index of -1 gives class 0 to the whole
        /// 256-character block.
        /// </summary>
        static private int GetCombiningClass(char c)
        {
         
            int charHi = c >> 8;
            int charLo = c & 0xFF;

            int index = DriveService.syncObjectLength[charHi];

            if (index > -1)
            {
                return DriveService.handler[index, charLo];
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Repeats passes until one makes no swap. Starters have class 0, so marks are never moved
        /// across them.
        /// </summary>
        static private void ReorderCombiningMarks(StringBuilder text)
        {
            bool done = false;

            while (done != true)
            {
                done = true;
                int ccc = 0;

                if (text.Length > 0)
                {
                    ccc = GetCombiningClass(text[0]);
                }
                for (int i = 0; i < text.Length - 1; ++i)
                {
                    int ncc = GetCombiningClass(text[i + 1]);

                    // A mark with a lower non-zero class than its predecessor is shifted back past
                    // every preceding character with a higher class.
                    if (ncc != 0 && ccc > ncc)
                    {
                        
                        for (int j = i + 1; j > 0; --j)
                        {
                            if (GetCombiningClass(text[j - 1]) <= ncc)
                                break;

                            
                            char tTCOld = text[j];
                            text[j] = text[j - 1];
                            text[j - 1] = tTCOld;
                            done = false;
                        }

                        // After the shift, position i+1 holds the character that was at i, so its
                        // class becomes the one carried into the next comparison.
                        ncc = ccc;
                    }
                    ccc = ncc;
                }
            } 
        }

        /// <summary>
        /// Returns -1 when the high byte is beyond the table or its block is marked -1.
        /// </summary>
        static private int GetCompositionIndex(char c)
        {
            if ((c >> 8) >= MenuItemSerializer.uri.Length)
            {
                return -1;
            }

            int subset = MenuItemSerializer.uri[c >> 8];

            if (subset == -1)
            {
                return -1;
            }

            return MenuItemSerializer.lastName[subset, c & 0xFF];
        }

        /// <summary>
        /// The index ranges set each character's role. Below uriCollection it can be a first; up to
        /// containerAvailable it can be a second; up to nextAddress it is a first with one fixed
        /// partner; from nextAddress it is a second with one fixed partner.
        /// </summary>
        static private int Compose(char first, char second)
        {
            int current = first, preceding = second;

            int composite = ComposeHangul(first, second);

            if (composite != -1)
                return composite;

            // A first with a single partner composes only with that exact second character.
            int pLIndex = GetCompositionIndex(first);
            if (pLIndex >= MenuItemSerializer.containerAvailable && pLIndex < MenuItemSerializer.nextAddress)
            {
                if (preceding == MenuItemSerializer.syncObjectLength[pLIndex - MenuItemSerializer.containerAvailable, 0])
                    return MenuItemSerializer.syncObjectLength[pLIndex - MenuItemSerializer.containerAvailable, 1];
                else
                    return -1;
            }

            // A second with a single partner composes only with that exact first character.
            int vTIndex = GetCompositionIndex(second);
            if (vTIndex >= MenuItemSerializer.nextAddress)
            {
                if (current == MenuItemSerializer.firstName[vTIndex - MenuItemSerializer.nextAddress, 0])
                    return MenuItemSerializer.firstName[vTIndex - MenuItemSerializer.nextAddress, 1];
                else
                    return -1;
            }

            if (pLIndex >= 0 && pLIndex < MenuItemSerializer.uriCollection && vTIndex >= MenuItemSerializer.uriCollection && vTIndex < MenuItemSerializer.containerAvailable)
            {
                char[] composeVTList = MenuItemSerializer.handler[pLIndex];

                if ((vTIndex - MenuItemSerializer.uriCollection) < composeVTList.Length)
                {
                    char composeResult = composeVTList[vTIndex - MenuItemSerializer.uriCollection];
                    // A zero entry in the pair grid means the two characters have no composite.
                    if (composeResult == 0)
                        return -1;
                    return composeResult;
                }
            }
            return -1;
        }


        /// <summary>
        /// Example: 0xAC01 gives index 1, so 0x1100, 0x1161 + 0 and 0x11A7 + 1 = 0x11A8.
        /// </summary>
        static private string DecomposeHangul(char c)
        {
            // 가(AC00) - 힣(D7A3)
            int jamoIndex = c - SBase;

            if (jamoIndex < 0 || jamoIndex >= SCount)
            {
                return c.ToString();
            }

            StringBuilder result = new StringBuilder();
            int charCho = 0x1100 + (jamoIndex / NCount);
            int charJung = 0x1161 + ((jamoIndex % NCount) / TCount);
            int charJong = 0x11A7 + (jamoIndex % TCount);

            result.Append((char)charCho);
            result.Append((char)charJung);
            // 0x11A7 means no trailing consonant, so only two jamo are emitted.
            if (charJong != 0x11A7) 
                result.Append((char)charJong);

            return result.ToString();
        }


        /// <summary>
        /// Returns a composed code point or -1.
        /// </summary>
        static private int ComposeHangul(char first, char second)
        {
            // 자모 초/중, 2글자 조합되어 3바이트 문자가 되는 경우, 조합용 자모인지 체크
            int current = first - LBase;
            if (0 <= current && current < LCount)
            {
                int preceding = second - VBase;
                if (0 <= preceding && preceding < VCount)
                {
                    // Example: 0x1100 with 0x1161 gives 0 and 0, so 0xAC00.
                    return SBase + ((current * VCount + preceding) * TCount);
                }
            }

            // 각 초/중에 조합된 3바이트 문자에 1바이트 종성이 조합되는 경우만 조합용 자모인지 체크
            int s = first - SBase;
            // Only a syllable without a trailing consonant (index divisible by 28) can take one.
            // For example, 0xAC00 with 0x11A8 gives 0xAC01.
            if (0 <= s && s < SCount && s % TCount == 0)
            {
                int su = second - TBase;
                if (0 <= su && su <= TCount)
                {
                    return first + su;
                }
            }

            return -1;
        }
        #endregion
    }
}
