using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Text;

namespace merged
{
    /// <summary>
    /// Utils for PDF management.
    /// </summary>
    static partial class DatabaseOptions
    {
        /// <summary>
        /// Creates Unicode TrueType PDF fonts for the specified emulator sets.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="emulatorSets">The emulator sets.</param>
        /// <param name="boot">if set to <c>true</c> use the boot archive instead of the system archive.</param>
        /// <param name="special">if set to <c>true</c> get special omnibus archives.</param>
        /// <returns>The Unicode TrueType PDF fonts.</returns>
        internal static PdfUnicodeTrueTypeFont[] FormatMenuItem(double size, TextFileEventArgs[] emulatorSets, bool boot, bool special)
        {
            System.Func<TextFileEventArgs, System.IO.Stream> getArchive;
            // boot takes precedence over special when both are true.
            if (boot)
            {
                getArchive = e => e.AddDomain;
            }
            else if (special)
            {
                getArchive = e => e.UncheckEditor;
            }
            else
            {
                getArchive = e => e.DeleteBitmap;
            }

            List<PdfUnicodeTrueTypeFont> fonts = new List<PdfUnicodeTrueTypeFont>();
            foreach (TextFileEventArgs set in emulatorSets)
            {
                try
                {
                    // A set whose stream fails to load as a font is skipped, so the result can be
                    // shorter than emulatorSets and its indices may not match them.
                    fonts.Add(new PdfUnicodeTrueTypeFont(getArchive(set), size, true));
                }
                catch
                {
                }
            }

            return fonts.ToArray();
        }

        /// <summary>
        /// Formats the specified size.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="reference">The reference font objects.</param>
        /// <returns>The Unicode TrueType PDF fonts.</returns>
        internal static PdfUnicodeTrueTypeFont[] FormatMenuItem(double size, PdfUnicodeTrueTypeFont[] reference)
        {
            List<PdfUnicodeTrueTypeFont> fonts = new List<PdfUnicodeTrueTypeFont>();
            foreach (PdfUnicodeTrueTypeFont font in reference)
            {
                try
                {
                    // Creates a copy of each reference font at the new size; any that fail are
                    // left out, the same way as above.
                    fonts.Add(new PdfUnicodeTrueTypeFont(font, size));
                }
                catch
                {
                }
            }

            return fonts.ToArray();
        }

        /// <summary>
        /// A run of code units with the fonts that can render them.
        /// </summary>
        internal sealed class OutlineStack
        {
            /// <summary>
            /// Index of code unit.
            /// </summary>
            public int index;

            /// <summary>
            /// Length of code unit.
            /// </summary>
            public int length;

            /// <summary>
            /// Fonts to use.
            /// </summary>
            public PdfFont[] fallbacks;
        }

        /// <summary>
        /// Computes for ordered code units in a string which fonts they can be rendered with in descending order of overall preference.
        /// </summary>
        /// <param name="preferred">The PDF fonts.</param>
        /// <param name="unit">The string.</param>
        /// <returns>Code units with font preference.</returns>
        internal static IEnumerable<OutlineStack> FormatMenuItem(PdfFont[] preferred, string unit)
        {
            // The holder class lets the method group passed to Select look up font indices against
            // preferred.
            SolutionInfo solutionInfo = new SolutionInfo();
            solutionInfo.fonts = preferred;

            OutlineStack current = null;
            List<int> prefs = null;

            for (int i = 0; i < unit.Length; i++)
            {
                List<int> fonts = new List<int>();
                for (int j = 0; j < solutionInfo.fonts.Length; j++)
                {
                    byte[] chars = solutionInfo.fonts[j].EncodeString(new string(unit[i], 1));
                    // A font counts as able to render the character when its encoding has at least
                    // one non-zero byte; an all-zero encoding is treated as unsupported.
                    if (chars.Any((byte c) => c != 0))
                    {
                        fonts.Add(j);
                    }
                }

                // Compare the lists
                bool matches = prefs != null && (fonts.SequenceEqual(prefs) || char.IsWhiteSpace(unit[i]));

                if (matches) continue;

                if (prefs == null)
                {
                    prefs = new List<int>();
                }
                else
                {
                    prefs.Clear();
                }
                prefs.AddRange(fonts);

                // Then add the previous code unit to the results.
                if (current != null)
                {
                    // A run is only complete once the next differing character is reached; the
                    // last run is closed after the loop.
                    current.length = i - current.index;
                    yield return current;
                }

                current = new OutlineStack();
                current.index = i;
                // The fallback array follows prefs order, which is the order of the preferred
                // array, so index 0 is the most preferred font that can encode the run's first
                // character.
                current.fallbacks = prefs.Select(solutionInfo.FormatMenuItem).ToArray();
            }

            if (current != null)
            {
                current.length = unit.Length - current.index;

                yield return current;
            }
        }

        private sealed class SolutionInfo
        {
            public PdfFont[] fonts;
            internal PdfFont FormatMenuItem(int f)
            {
                return fonts[f];
            }
        }

        /// <summary>
        /// Determines the necessary width to display strings in a given font.
        /// </summary>
        /// <param name="text">The separated words to measure.</param>
        /// <param name="ordered">The measurements.</param>
        /// <param name="defaultFont">The default font.</param>
        /// <returns>The necessary width.</returns>
        internal static double FormatMenuItem(string text, IEnumerable<OutlineStack> ordered, PdfFont defaultFont)
        {
            List<double> widths = new List<double>();
            double width = 0;
            foreach (OutlineStack bucket in ordered)
            {
                // A run no font can encode is measured with defaultFont.
                PdfFont font = bucket.fallbacks.Length == 0 ? defaultFont : bucket.fallbacks[0];
                string local = text.Substring(bucket.index, bucket.length);

                if (local.Contains(WindowSite.FormatMenuItem(15256)) || local.Contains(WindowSite.FormatMenuItem(20004)))
                {
                    List<string> lines = new List<string>();
                    if (local.StartsWith(WindowSite.FormatMenuItem(15256)) || local.StartsWith(WindowSite.FormatMenuItem(20004)))
                    {
                        // A leading or trailing line break adds an empty entry, so width carried
                        // from the previous run is closed off as its own line and the next run
                        // does not extend this one.
                        lines.Add("");
                    }
                    lines.AddRange(local.Split(new string[] { WindowSite.FormatMenuItem(70847), WindowSite.FormatMenuItem(15256) }, System.StringSplitOptions.RemoveEmptyEntries));
                    if (local.EndsWith(WindowSite.FormatMenuItem(15256)) || local.EndsWith(WindowSite.FormatMenuItem(20004)))
                    {
                        lines.Add("");
                    }

                    foreach (string line in lines)
                    {
                        // Width from earlier runs on the same line is added to the first segment,
                        // then reset, so widths holds one total per visual line and the result is
                        // the widest line.
                        width += PdfTextEngine.MeasureString(line, font).Width;
                        widths.Add(width);
                        width = 0;
                    }
                }
                else
                {
                    width += PdfTextEngine.MeasureString(local, font).Width;
                }
            }

            widths.Add(width);

            return widths.Max();
        }

        /// <summary>
        /// Splits a string into sentences. This is the opposite of <see cref="M:string.Join"/>.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <param name="delimiters">The character delimiters in the string.</param>
        /// <returns>Iterates over the sentences within the string.</returns>
        internal static IEnumerable<string> FormatMenuItem(string text, params char[] delimiters)
        {
            int start = 0;
            int bucket;
            string line;
            while (true)
            {
                // The returned index is the last delimiter in a consecutive group, so repeated
                // delimiters stay attached to the sentence that precedes them.
                bucket = DatabaseOptions.FormatMenuItem(text, start, delimiters);
                line = text.Substring(start, bucket - start + 1);
                yield return line;
                start = bucket + 1;
                // The loop ends only once the last character has been consumed. An empty string
                // fails here because Substring gets a negative length.
                if (bucket == text.Length - 1)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Seeks for an index or for the next index of any character of a set is found within the string from a start index.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <param name="start">The start index.</param>
        /// <param name="delimiters">The set of characters.</param>
        /// <returns>The index of a character within the set if found. Otherwise, length of text minus one.</returns>
        internal static int FormatMenuItem(string text, int start, char[] delimiters)
        {
            // Returns the last index of an unbroken run of delimiters that starts at the first
            // match. For example, in "ab..c" with '.' from 0, the result is 3.
            int current = text.IndexOfAny(delimiters, start);
            if (current == -1)
            {
                // With no delimiter left, the rest of the string counts as one sentence ending at
                // the final character.
                return text.Length - 1;
            }

            int previous = current;
            int next = current;

            while ((next = text.IndexOfAny(delimiters, next + 1)) > -1 && next == previous + 1)
            {
                previous = next;
            }

            return previous;
        }

        /// <summary>
        /// Determines whether the next line should start on a new page.
        /// </summary>
        /// <param name="formatted">The PDF formatted content.</param>
        /// <param name="currentY">The actual Y.</param>
        /// <param name="resumeY">The new Y.</param>
        /// <returns>The resituated PDF formatted content. <c>null</c> if no resituation required.</returns>
        internal static PdfFormattedContent FormatMenuItem(PdfFormattedContent formatted, double currentY, double resumeY)
        {
            int start = 0;
            double total = 0;

            // Accumulates whole paragraphs while their running height stays strictly below
            // currentY; start ends on the first paragraph that crosses it, or on Count when
            // everything fits.
            while (start < formatted.Paragraphs.Count && total + formatted.ParagraphHeights[start] < currentY)
            {
                total += formatted.ParagraphHeights[start];
                start++;
            }

            if (start >= formatted.Paragraphs.Count)
            {
                return null;
            }

            // The blocks removed from the paragraph, to be drawn on the
            // next page.
            List<PdfFormattedBlock> removed = new List<PdfFormattedBlock>();

            // The paragraph that we should start drawing
            PdfFormattedParagraph fragment = formatted.Paragraphs[start];

            // The blocks in the paragraph that we should start drawing. This
            // could be any where in the paragraph.
            PdfFormattedBlockCollection blocks = fragment.Blocks;

            // Remove blocks from the paragraph until they fit.
            while (blocks.Count > 0 && total + formatted.ParagraphHeights[start] > currentY)
            {
                // Index of the last block in the paragraph
                int last = blocks.Count - 1;

                // Get the last block in the paragraph
                PdfFormattedBlock part = blocks[last];
                // Blocks are taken from the end so the part left on this page stays a prefix of
                // the paragraph; each pass removes one block and measures again.
                blocks.RemoveAt(last);
                removed.Add(part);

                // Temporarily remove the current paragraph and measure the
                // total, which will start the measuring stack from the
                // beginning.
                formatted.Paragraphs.RemoveAt(start);
                // Wrapping with the paragraph removed, then re-adding it and wrapping at resumeY,
                // makes ParagraphHeights reflect the shortened paragraph before the loop condition
                // is checked again.
                formatted.Wrap(1);
                formatted.Paragraphs.Add(fragment);
                formatted.Wrap(resumeY);
            }

            // Reverse the order of the blocks for when we add them to the
            // paragraph on the next page. This keeps them in proper order.
            removed.Reverse();

            // If nothing of the first paragraph fits, restore its blocks and
            // leave the content unsplit.
            if (start == 0)
            {
                // When the first paragraph loses every block, the removed blocks are put back in
                // their original order and null is returned, so the caller keeps the content whole
                // instead of getting an empty page.
                if (blocks.Count == 0)
                {
                    formatted.Paragraphs.RemoveAt(start);
                    formatted.Wrap(1);
                    foreach (PdfFormattedBlock block in removed)
                    {
                        blocks.Add(block);
                    }
                    formatted.Paragraphs.Add(fragment);
                    formatted.Wrap(resumeY);
                    return null;
                }
            }

            PdfFormattedContent splitted = new PdfFormattedContent();

            // Skip(...).ToArray() takes a snapshot first, because the loop removes items from the
            // same Paragraphs collection it would otherwise be enumerating.
            foreach (PdfFormattedParagraph p in formatted.Paragraphs.Skip(start + 1).ToArray())
            {
                formatted.Paragraphs.Remove(p);
                splitted.Paragraphs.Add(p);
            }
            // The split paragraph is always removed here; it is added back only if some of its
            // blocks still fit on this page.
            formatted.Paragraphs.RemoveAt(start);

            // Only add the paragraph if there are blocks on the previous
            // page to draw.
            if (blocks.Count > 0)
            {
                formatted.Paragraphs.Add(fragment);
            }

            // Add a new paragraph with the removed blocks
            if (removed.Count > 0)
            {
                // The overflow blocks become their own paragraph at index 0, so they are drawn
                // before the paragraphs that followed them.
                splitted.Paragraphs.Insert(0, new PdfFormattedParagraph(removed.ToArray()));
            }

            // Wrap the new PDF formatted content to get its height.
            splitted.Wrap(resumeY);

            return splitted;
        }

        /// <summary>
        /// Checks whether a string (file name) has an extension.
        /// </summary>
        /// <param name="x">The string to check.</param>
        /// <returns>Whether the string has an extension.</returns>
        private static bool ConnectLine(string x)
        {
            // A name beginning with the given prefix needs a second dot to count as having an
            // extension. The text after the last dot must be longer than one character.
            return x.Count(c => c == '.') > (x.StartsWith(WindowSite.FormatMenuItem(70850), System.StringComparison.Ordinal) ? 1 : 0) && x.Split('.').Last() is var y && y != null && y.Length > 1;
        }

        internal sealed class ComponentManager
        {
            public int index;
            public int length;
            public string reference;
        }

        /// <summary>
        /// Splits a string into reference objects. This is the opposite of <see cref="M:string.Join"/>.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <returns>Iterates over the Objects in the string.</returns>
        internal static IEnumerable<ComponentManager> FormatMenuItem(string text)
        {
            int start = 0;

            for (int i = 0; i < text.Length; i++)
            {
                // This tests text[start], not text[i]: leading separators move start forward while
                // i advances in step.
                if (text[start].ToString() == WindowSite.FormatMenuItem(2668))
                {
                    start++;
                    continue;
                }

                // The final character closes the last reference even though no separator follows
                // it.
                if (i == text.Length - 1 && start != i)
                {
                    yield return new ComponentManager
                    {
                        index = start,
                        length = i + 1,
                        reference = text.Substring(start),
                    };
                    continue;
                }

                if (text[i].ToString() == WindowSite.FormatMenuItem(2668))
                {
                    yield return new ComponentManager
                    {
                        index = start,
                        length = i - 1,
                        reference = text.Substring(start, i - start),
                    };
                    start = i + 1;
                }
            }
        }

        /// <summary>
        /// Splits a string into Objects, keeping only those that pass the check.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <returns>Iterates over the Objects in the string.</returns>
        internal static IEnumerable<ComponentManager> fcn(string text)
        {
            foreach (ComponentManager item in DatabaseOptions.FormatMenuItem(text))
            {
                ComponentManager current = item;
                bool accepted = DatabaseOptions.ConnectLine(current.reference);
                if (!accepted)
                {
                    continue;
                }

                yield return current;
            }
        }
    }
}
