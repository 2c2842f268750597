/*
 * Layout helpers for drawing strings: classifying the script of a text, choosing a text rendering
 * mode from pen and brush, and shifting an anchor point for alignment. They also wrap text
 * greedily to a width and keep only the lines that fit a box for a given vertical alignment,
 * reporting the first baseline. SearchBuilder produces the line list that SplitMenu trims, while
 * ReduceTreeNode and BatchBuildConnection rewrite the caller's x and y through ref parameters.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class FormInfo
    {
        internal static int GenerateEmulator(string text)
        {
            // Returns 0 when no character is above 255, 1 when one is, and 3 for ideographs in
            // 0x3400–0x9FFF. It stops early with 2 on Hangul or 4 on kana. A later ideograph keeps
            // 3, so "中a" gives 3 while "中か" gives 4.
            int languageCode = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 255 && languageCode < 1)
                    languageCode = 1; //Unicode

                if ((text[i] >= 0x1100 && text[i] <= 0x11FF) || ((text[i] >= 0x3130 && text[i] <= 0x318f) || (text[i] >= 0xAC00 && text[i] <= 0xD7A3)))
                {
                    languageCode = 2; //Korean
                    break;
                }

                if (text[i] >= 0x3400)
                {
                    if (text[i] <= 0x9FFF)
                        languageCode = 3; //Chinese
                }

                if (text[i] >= 0X3040 && text[i] <= 0X30FF)
                {
                    languageCode = 4; //Japanese
                    break;
                }
            }
            return languageCode;
        }

        internal static int CheckActivator(PdfPen pen, PdfBrush brush)
        {
            // These values match the PDF text rendering modes: 0 is fill only (brush), 1 is stroke
            // only (pen), 2 is both, and 3 is invisible. A null pen or brush counts as having no
            // colour.
            int mode = 3;

            if(pen?.Color != null && brush?.Color != null)
            {
                mode = 2;
            }
            else if(pen?.Color != null)

            {
                mode = 1;
            }
            else
            if (brush?.Color != null)
            {
                mode = 0;
            }

            return mode;
        }

        internal static void ReduceTreeNode(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign,
            PdfStringVerticalAlign verticalAlign, ref double x,
            ref double y, double angle)
        {
            ReduceTreeNode(font.RebuildPane(text), font, horizontalAlign, verticalAlign,
                ref x, ref y, angle);
        }

        internal static void ReduceTreeNode(double textWidth, PdfFont font, PdfStringHorizontalAlign horizontalAlign,
             PdfStringVerticalAlign verticalAlign, ref double x,
            ref double y, double angle)
        {
            double offsetX = 0;
            double offsetY = 0;

            // Top shifts y by font.BatchBuildTemplate, Middle by half of it and Bottom not at all.
            // Center shifts x by half the text width and Right by all of it, so Left with Bottom
            // gives zero offsets.
            if (verticalAlign == PdfStringVerticalAlign.Top)
            {
                offsetY = font.BatchBuildTemplate;
            }
            if (verticalAlign == PdfStringVerticalAlign.Middle)
            {
                offsetY = font.BatchBuildTemplate / 2;
            }
            if (verticalAlign == PdfStringVerticalAlign.Bottom)
            {
                offsetY = 0;
            }

            if (horizontalAlign == PdfStringHorizontalAlign.Left)
            {
                offsetX = 0;
            }
            if (horizontalAlign == PdfStringHorizontalAlign.Center)
            {
                offsetX = textWidth / 2;
            }
            if (horizontalAlign == PdfStringHorizontalAlign.Right)
            {
                offsetX = textWidth;
            }

            BatchBuildConnection(ref x, ref y, offsetX, offsetY, angle);
        }

        internal static void BatchBuildConnection(ref double x, ref double y, double offsetX, double offsetY,
            double angle)
        {
            // The unshifted point, this origin and the angle go to
            // FunctionEditor.GenerateEmulator, whose out parameters overwrite x and y. The
            // by-value arguments are copied first, so these writes do not alter the call's inputs.
            double originX = x - offsetX;
            double originY = y + offsetY;

            FunctionEditor.GenerateEmulator(x, y, originX, originY, angle, out x, out y);
        }

        internal static List<string> SearchBuilder(string text, PdfFont font, PdfStringLayoutOptions options)
        {
            List<string> lines = new List<string>();

            var length = 0;
            double width = 0;

            var builder = new StringBuilder(text);
            builder.Replace("\t", " ");

            string remaining = builder.ToString();
            while (true)
            {
                width = options.Width;
                // Each pass asks the font how many leading characters of the remainder fit in the
                // width plus 0.01. A zero result ends the loop so it cannot spin, and a negative
                // result is used by its magnitude.
                length = font.GetFittedTextLength(remaining, width + 0.01f, options);
                if (length == 0)
                {
                    break;
                }
                if (length < 0)
                {
                    length = -length;
                }
                lines.Add(remaining.Substring(0, length));
                // A fitted length equal to the whole remainder means the last line is taken.
                // Otherwise the loop retries on the rest: a fit of 3 on "ab cd" adds "ab " and
                // continues with "cd".
                if (length == remaining.Length)
                {
                    break;
                }

                remaining = remaining.Substring(length);
            }

            return lines;
        }

        internal static List<string> SplitMenu(List<string> lines, PdfStringAppearanceOptions appearance,
            PdfStringLayoutOptions layout, out double firstBaseline)
        {
            firstBaseline = double.NaN;

            double height = appearance.Font.EnableToolbox;

            bool unlimitedHeight = layout.Height <= 0;

            List<string> visibleLines = new List<string>();
            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                firstBaseline = appearance.Font.BatchBuildTemplate;
                double offset = 0;
                for (int i1 = 0; i1 < lines.Count; i1++)
                {
                    if (unlimitedHeight)
                    {
                        visibleLines.Add(lines[i1]);
                    }
                    else
                    {
                        // Lines are added while offset plus line height stays within the box,
                        // allowing 0.001 of slack. Trace with box 30, EnableToolbox 12 and
                        // adjustment 2: lines at offsets 0 and 12 fit, the height becomes 14, and
                        // 24 + 14 exceeds 30, so two lines are kept.
                        if (offset + height - layout.Height > 0.001)
                        {
                            i1 = lines.Count;
                        }
                        else
                        {
                            visibleLines.Add(lines[i1]);
                            offset += height;
                            if (i1 > 0)
                                height = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                        }
                    }
                }
            }

            if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                // The block counts the first line as BatchBuildTemplate and each further line as
                // height plus adjustment. Half the leftover space becomes the starting offset,
                // which is negative when the text is taller than the box.
                double textHeight = appearance.Font.BatchBuildTemplate +
                                     (lines.Count - 1) * (height + layout.LineSpacingAdjustment);
                double offset = (layout.Height - textHeight) / 2;

                double currentLineHeight = height;

                for (int i2 = 0; i2 < lines.Count; i2++)
                {
                    currentLineHeight = i2 == 0
                        ? appearance.Font.BatchBuildTemplate
                        : height;

                    if (unlimitedHeight)
                    {
                        if (double.IsNaN(firstBaseline))
                        {
                            firstBaseline = offset + appearance.Font.BatchBuildTemplate;
                        }

                        visibleLines.Add(lines[i2]);
                    }
                    else
                    {
                        // A line whose offset plus height does not pass BatchBuildTemplate is
                        // skipped, but the offset still advances. The first line past that sets
                        // the baseline, and the loop stops at the first line whose bottom would
                        // exceed the box height.
                        if (offset + height > appearance.Font.BatchBuildTemplate)
                        {
                            if (double.IsNaN(firstBaseline))
                            {
                                firstBaseline = offset + appearance.Font.BatchBuildTemplate;
                            }

                            if (offset + currentLineHeight > layout.Height)
                            {
                                i2 = lines.Count;
                                continue;
                            }

                            visibleLines.Add(lines[i2]);
                        }

                        offset += currentLineHeight;
                        if (i2 > 0)
                            height = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                    }
                }
            }

            if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                // Lines are taken from the last one upward and inserted at the front, which keeps
                // source order. The bottom starts at the box height and falls by one line height
                // per line.
                double bottom = layout.Height;
                for (int i3 = lines.Count - 1; i3 >= 0; i3--)
                {
                    if (unlimitedHeight)
                    {
                        if (i3 == 0)
                            firstBaseline = bottom;
                        visibleLines.Insert(0, lines[i3]);
                        bottom -= height;
                    }
                    else
                    {
                        // A line fits while the space above it exceeds BatchBuildTemplate. At the
                        // first line that does not, firstBaseline becomes bottom plus the current
                        // height and the loop ends.
                        if (bottom - appearance.Font.BatchBuildTemplate > 0)
                        {
                            visibleLines.Insert(0, lines[i3]);
                            bottom -= height;
                            if (i3 == 0)
                                firstBaseline = bottom + height;
                        }
                        else
                        {
                            firstBaseline = bottom + height;
                            i3 = -1;
                            continue;
                        }

                        if (i3 > 0)
                            height = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                    }
                }
            }

            return visibleLines;
        }

        internal static int RemoveIcon(string text, char character)
        {
            // A null string has no occurrences and gives 0.
            var count = 0;

            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == character)
                        count++;
                }
            }

            return count;
        }


    }
}
