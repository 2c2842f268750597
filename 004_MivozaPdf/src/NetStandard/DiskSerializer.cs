/*
 * Prepares a password string through a fixed sequence of table-driven steps. It rejects characters
 * from one table, deletes those of a second and turns those of a third into spaces. It then
 * normalizes the text with TextFile.AddMethod, rejects characters from nine prohibited tables and
 * applies a direction rule based on two further tables, all held in ControlTree. Any failed check
 * throws ArgumentException, and a null password throws NullReferenceException.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal class DiskSerializer
    {
        internal static string SaveReference(string password)
        {
            if (password == null)
            {
                throw new NullReferenceException();
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(password);
            // This check runs on the raw input, before any mapping or normalization.
            if (ContainsAny(builder, ControlTree.currentAddress))
            {
                throw new ArgumentException("Password contains unassigned codepoints.");
            }
            RemoveAll(builder, ControlTree.nextLine);
            {
                // Each character found in ControlTree.filterEnabled is replaced in place by a
                // space, so the length does not change in this step.
                int index = 0;
                while (index < builder.Length)
                {
                    if (Array.IndexOf(ControlTree.filterEnabled, builder[index]) != -1)
                    {
                        builder[index] = ' ';
                    }
                    index++;
                }
            }
            // Normalization runs after the removal and space mapping and before the prohibited
            // checks, so characters produced by normalization are still checked.
            builder = new System.Text.StringBuilder(TextFile.AddMethod(builder.ToString()));
            if (ContainsAny(builder, ControlTree.filterEnabled) || ContainsAny(builder, ControlTree.wrapperAvailable) ||
                ContainsAny(builder, ControlTree.lineLength) || ContainsAny(builder, ControlTree.parentManager) ||
                ContainsAny(builder, ControlTree.variableAvailable) || ContainsAny(builder, ControlTree.keywordsSet) ||
                ContainsAny(builder, ControlTree.generatorCollection) || ContainsAny(builder, ControlTree.previousWindow) || ContainsAny(builder, ControlTree.nameHandle))
            {
                throw new ArgumentException("Password contains prohibited characters.");
            }
            {
                // Characters from keywordsHandle and containerID must not both occur, and if
                // keywordsHandle characters occur, the first and last characters must both come
                // from that table. builder[0] always exists here, because hasRightToLeft can only
                // be true for a non-empty builder.
                bool hasRightToLeft = ContainsAny(builder, ControlTree.keywordsHandle);
                bool hasLeftToRight = ContainsAny(builder, ControlTree.containerID);
                if (hasRightToLeft && hasLeftToRight)
                {
                    throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
                }
                if (hasRightToLeft)
                {
                    if (!(IsInTable(builder[0], ControlTree.keywordsHandle) && IsInTable(builder[builder.Length - 1], ControlTree.keywordsHandle)))
                    {
                        throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns true at the first character of builder equal to any listed character; an empty
        /// list or an empty builder gives false.
        /// </summary>
        private static bool ContainsAny(System.Text.StringBuilder builder, char[] characters)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                char ch = characters[i];
                int index = 0;
                while (index < builder.Length)
                {
                    if (ch == builder[index])
                    {
                        return true;
                    }
                    index++;
                }
            }
            return false;
        }
        /// <summary>
        /// An entry of length 1 matches that character, an entry of length 2 matches the inclusive
        /// range from entry[0] to entry[1], and entries of any other length are ignored. For
        /// example, the entry {'a','f'} matches 'c'.
        /// </summary>
        private static bool ContainsAny(System.Text.StringBuilder builder, char[][] table)
        {
            for (int i = 0; i < table.Length; i++)
            {
                char[] entry = table[i];
                if (1 == entry.Length)
                {
                    char ch = entry[0];
                    int index = 0;
                    while (index < builder.Length)
                    {
                        if (ch == builder[index])
                        {
                            return true;
                        }
                        index++;
                    }
                }
                else
                {
                    if (2 == entry.Length)
                    {
                        char low = entry[0], high = entry[1];
                        int index = 0;
                        while (index < builder.Length)
                        {
                            if (low <= builder[index] && high >= builder[index])
                            {
                                return true;
                            }
                            index++;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same entry rules as the table form of ContainsAny to a single character.
        /// </summary>
        private static bool IsInTable(char ch, char[][] table)
        {
            for (int i = 0; i < table.Length; i++)
            {
                char[] entry = table[i];
                if (1 == entry.Length)
                {
                    if (ch == entry[0])
                    {
                        return true;
                    }
                }
                else
                {
                    if (2 == entry.Length)
                    {
                        char low = entry[0], high = entry[1];
                        if (low <= ch && high >= ch)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// After a removal the index is not advanced, because the next character has moved into the
        /// current slot; for "aab" with 'a', the scan stays at 0 twice and leaves "b".
        /// </summary>
        private static void RemoveAll(System.Text.StringBuilder builder, char[] characters)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                char ch = characters[i];
                int index = 0;
                while (index < builder.Length)
                {
                    if (ch == builder[index])
                    {
                        builder.Remove(index, 1);
                        continue;
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// Works like the character-list RemoveAll, with single-character and inclusive-range
        /// entries; entries of other lengths remove nothing.
        /// </summary>
        private static void RemoveAll(System.Text.StringBuilder builder, char[][] table)
        {
            for (int i = 0; i < table.Length; i++)
            {
                char[] entry = table[i];
                if (1 == entry.Length)
                {
                    char ch = entry[0];
                    int index = 0;
                    while (index < builder.Length)
                    {
                        if (ch == builder[index])
                        {
                            builder.Remove(index, 1);
                            continue;
                        }
                        index++;
                    }
                }
                else
                {
                    if (2 == entry.Length)
                    {
                        char low = entry[0], high = entry[1];
                        int index = 0;
                        while (index < builder.Length)
                        {
                            if (low <= builder[index] && high >= builder[index])
                            {
                                builder.Remove(index, 1);
                                continue;
                            }
                            index++;
                        }
                    }
                }
            }
        }

        private static void ReplaceAll(System.Text.StringBuilder builder, char[] characters, string[] replacements)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                char ch = characters[i];
                int index = 0;
                while (index < builder.Length)
                {
                    if (ch == builder[index])
                    {
                        builder.Remove(index, 1);
                        if (replacements[i] != null)
                        {
                            builder.Insert(index, replacements[i]);
                            index += replacements[i].Length - 1;
                        }
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }
    }
}
