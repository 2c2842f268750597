/*
 * Prepares a password string: it deletes the characters of one ActivatorInvoker table, turns those
 * of another into spaces, applies Unicode NFKC normalization, and then rejects the result if it
 * holds a prohibited character or breaks the direction rule. GenerateEmulator drives the whole
 * pass. The private CheckActivator overloads test whether text contains a table's characters, and
 * the ReduceTreeNode overloads delete them. Tables are either flat character lists or lists of
 * single characters and inclusive two-character ranges. Every rejection is an ArgumentException,
 * and a successful pass returns the prepared string.
 */
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class FunctionLayout
    {
        /// <summary>
        /// The order matters. The unassigned check runs on the raw input, and mapping happens
        /// before NFKC. The prohibited and direction checks run on the normalized text, so a
        /// character that only appears after normalization is still caught. An empty input passes
        /// every check and comes back empty.
        /// </summary>
        internal static string GenerateEmulator(string handler)
        {
            if (handler == null)
            {
                throw new System.NullReferenceException();
            }
            
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(handler);
            
            if (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.handler))
            {
                throw new System.ArgumentException("Password contains unassigned codepoints.");
            }
            
            // Characters in syncObjectLength are deleted outright, which shortens the text, before
            // the remaining characters are mapped to spaces.
            FunctionLayout.ReduceTreeNode(stringBuilder, ActivatorInvoker.syncObjectLength);
            // Each character found in lastName is replaced one for one by an ordinary space, so
            // the length does not change here.
            for (int index = 0; index < stringBuilder.Length; ++index)
            {
                if (System.Array.IndexOf<char>(ActivatorInvoker.lastName, stringBuilder[index]) != -1)
                    stringBuilder[index] = ' ';
            }
            
            // Normalize works on a string, so the builder is rebuilt from the normalized result.
            // NFKC can change the length, for example when a compatibility ligature becomes two
            // letters.
            stringBuilder = new System.Text.StringBuilder(stringBuilder.ToString().Normalize(System.Text.NormalizationForm.FormKC));
            
            // A match in any single table rejects the text. The || chain stops at the first hit,
            // so the order of the tables affects only how much scanning is done.
            if (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.lastName) || 
                (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.firstVersion) || 
                 (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.keywordsPosition) || 
                  FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.cancelLength) || 
                  (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.lastPath) || 
                   (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.lockLength) || 
                    (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.messageHeader) || 
                     (FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.propStoreHeader) || 
                      FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.pathAvailable))))))))
            {
                throw new System.ArgumentException("Password contains prohibited characters.");
            }
            
            // These two flags enforce the direction rule: the text may hold characters from
            // address or from lastData, but not from both.
            bool containsRightToLeft = FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.address);
            bool containsLeftToRight = FunctionLayout.CheckActivator(stringBuilder, ActivatorInvoker.lastData);
            if (containsRightToLeft && containsLeftToRight)
            {
                throw new System.ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
            }
            
            if (containsRightToLeft)
            {
                // When address characters are present, the text is known to be non-empty, so
                // indexing is in range. Both the first and the last character must belong to
                // address, and a single such character passes because it is both first and last.
                if (!FunctionLayout.CheckActivator(stringBuilder[0], ActivatorInvoker.address) || 
                    !FunctionLayout.CheckActivator(stringBuilder[stringBuilder.Length - 1], ActivatorInvoker.address))
                {
                    throw new System.ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
                }
            }
            
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reports whether any character of the builder equals any entry of the flat table, using a
        /// nested scan that costs table length times text length. It returns false for an empty
        /// builder or an empty table. Comparison is per UTF-16 code unit.
        /// </summary>
        private static bool CheckActivator(System.Text.StringBuilder handler, char[] syncObjectLength)
        {
            for (int index1 = 0; index1 < syncObjectLength.Length; ++index1)
            {
                char ch = syncObjectLength[index1];
                for (int index2 = 0; index2 < handler.Length; ++index2)
                {
                    if (ch == handler[index2])
                        return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Each table entry is either one character, matched exactly, or two characters giving an
        /// inclusive low-to-high range. Entries of any other length are skipped. For example, an
        /// entry {'a','f'} matches 'c' because 'a' &lt;= 'c' and 'f' &gt;= 'c'.
        /// </summary>
        private static bool CheckActivator(System.Text.StringBuilder handler, char[][] syncObjectLength)
        {
            for (int index1 = 0; index1 < syncObjectLength.Length; ++index1)
            {
                char[] chArray = syncObjectLength[index1];
                if (1 == chArray.Length)
                {
                    char ch = chArray[0];
                    for (int index2 = 0; index2 < handler.Length; ++index2)
                    {
                        if (ch == handler[index2])
                            return true;
                    }
                }
                else if (2 == chArray.Length)
                {
                    char ch1 = chArray[0];
                    char ch2 = chArray[1];
                    for (int index2 = 0; index2 < handler.Length; ++index2)
                    {
                        if (ch1 <= handler[index2] && ch2 >= handler[index2])
                            return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Applies the same entry rules as the builder overload to one character. It is used for
        /// the first and last checks of the direction rule.
        /// </summary>
        private static bool CheckActivator(char handler, char[][] syncObjectLength)
        {
            for (int index = 0; index < syncObjectLength.Length; ++index)
            {
                char[] chArray = syncObjectLength[index];
                if (1 == chArray.Length)
                {
                    if (handler == chArray[0])
                        return true;
                }
                else if (2 == chArray.Length)
                {
                    char ch1 = chArray[0];
                    char ch2 = chArray[1];
                    if (ch1 <= handler && ch2 >= handler)
                        return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Deletes every occurrence of each table character. The index advances only when nothing
        /// was removed, because Remove shifts the next character into the current slot. For "aab"
        /// and 'a', index 0 is removed twice before 'b' is reached and kept.
        /// </summary>
        private static void ReduceTreeNode(System.Text.StringBuilder handler, char[] syncObjectLength)
        {
            for (int index1 = 0; index1 < syncObjectLength.Length; ++index1)
            {
                char ch = syncObjectLength[index1];
                int index2 = 0;
                while (index2 < handler.Length)
                {
                    if (ch == handler[index2])
                    {
                        handler.Remove(index2, 1);
                    }
                    else
                        ++index2;
                }
            }
        }

        /// <summary>
        /// Removal counterpart of the range-table CheckActivator. It uses the same
        /// one-or-two-character entry rules and the same stay-in-place stepping after each Remove.
        /// </summary>
        private static void ReduceTreeNode(System.Text.StringBuilder handler, char[][] syncObjectLength)
        {
            for (int index1 = 0; index1 < syncObjectLength.Length; ++index1)
            {
                char[] chArray = syncObjectLength[index1];
                if (1 == chArray.Length)
                {
                    char ch = chArray[0];
                    int index2 = 0;
                    while (index2 < handler.Length)
                    {
                        if (ch == handler[index2])
                        {
                            handler.Remove(index2, 1);
                        }
                        else
                            ++index2;
                    }
                }
                else if (2 == chArray.Length)
                {
                    char ch1 = chArray[0];
                    char ch2 = chArray[1];
                    int index2 = 0;
                    while (index2 < handler.Length)
                    {
                        if (ch1 <= handler[index2] && ch2 >= handler[index2])
                        {
                            handler.Remove(index2, 1);
                        }
                        else
                            ++index2;
                    }
                }
            }
        }
    }
}
