/*
 * Helpers for placing text when it is drawn. SaveReference sorts a string into a numeric class by
 * the code-point ranges of its characters, and LoadAction turns the presence of pen and brush
 * colours into a mode number. OpenPane breaks a string into lines that fit the layout width, and
 * ExtractDomain keeps the lines that fit the layout height and finds the vertical position of the
 * first one. DeleteQueue moves an anchor point by the alignment offsets, and the rotation is left
 * to MemoryInvoker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class AspectManager
    {
        public AspectManager()
        {
        }

        /// <summary>
        /// Returns 0 when every char is at most 255. A char above 255 gives 1, but only while
        /// nothing else has been found. Chars in the three ranges tested first give 2, and chars in
        /// 12352..12543 give 4; both stop the scan. Chars in 13312..40959 give 3, and a later char
        /// can still change that to 2 or 4. For example "a" followed by char 19968 first gets 1
        /// (since 19968 &gt; 255) and then 3, so the result is 3.
        /// </summary>
        internal static int SaveReference(string text)
        {
            int script = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 255)
                {
                    if (script == 0)
                        script = 1;
                }
                // A char in these ranges also passed the >255 test above, so 1 is set first and
                // then replaced here.
                if (text[i] >= 4352 && text[i] <= 4607 || text[i] >= 12592 && text[i] <= 12687 || text[i] >= 44032 && text[i] <= 55203)
                {
                    script = 2;
                    break;
                }
                if (text[i] >= 13312 && text[i] <= 40959)
                {
                    script = 3;
                }
                if (text[i] >= 12352 && text[i] <= 12543)
                {
                    script = 4;
                    break;
                }
            }
            return script;
        }

        /// <summary>
        /// Both colours present gives 2, a pen colour alone gives 1, a brush colour alone gives 0.
        /// Anything else, including null pen and brush, keeps 3.
        /// </summary>
        internal static int LoadAction(PdfPen pen, PdfBrush brush)
        {
            int mode = 3;
            if (pen != null && pen.Color != null && brush != null && brush.Color != null)
                mode = 2;
            else if (pen != null && pen.Color != null)
                mode = 1;
            else if (brush != null)
                if (brush.Color != null)
                    mode = 0;
            return mode;
        }

        internal static void DeleteQueue(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double angle)
        {
            DeleteQueue(font.SearchSymbol(text), font, horizontalAlign, verticalAlign, ref x, ref y, angle);
        }

        /// <summary>
        /// The vertical offset comes from font.BatchBuildTemplate: all of it for Top, half for
        /// Middle, none for Bottom. The horizontal offset comes from width: none for Left, half for
        /// Center, all of it for Right. An alignment value not listed leaves its offset at 0. For
        /// example, Center with width 100 gives offsetX 50.
        /// </summary>
        internal static void DeleteQueue(double width, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double angle)
        {
            double offsetX = 0d;
            double offsetY = 0d;
            if (verticalAlign == PdfStringVerticalAlign.Top)
                offsetY = font.BatchBuildTemplate;
            if (verticalAlign == PdfStringVerticalAlign.Middle)
                offsetY = font.BatchBuildTemplate / 2;
            if (verticalAlign == PdfStringVerticalAlign.Bottom)
                offsetY = 0;
            if (horizontalAlign == PdfStringHorizontalAlign.Left)
                offsetX = 0;
            if (horizontalAlign == PdfStringHorizontalAlign.Center)
                offsetX = width / 2d;
            if (horizontalAlign == PdfStringHorizontalAlign.Right)
                offsetX = width;
            HideStream(ref x, ref y, offsetX, offsetY, angle);
        }

        /// <summary>
        /// The anchor moves left by offsetX and up by offsetY. The original point, the moved point
        /// and the angle then go to MemoryInvoker.SaveReference, whose outputs overwrite x and y.
        /// With x 50 and offsetX 50, newX is 0 before that call.
        /// </summary>
        internal static void HideStream(ref double x, ref double y, double offsetX, double offsetY, double angle)
        {
            double newX = x - offsetX;
            double newY = y + offsetY;
            MemoryInvoker.SaveReference(x, y, newX, newY, angle, out x, out y);
        }

        internal static List<string> OpenPane(string text, PdfFont font, PdfStringLayoutOptions layout)
        {
            List<string> lines = new List<string>();
            int length = 0;
            StringBuilder builder = new StringBuilder(text);
            // Tabs become four spaces before measuring, so fitting and output both see the
            // expanded text.
            builder.Replace("\t", "    ");
            double width;
            string remaining = builder.ToString();
            while(true)
            {
                width = layout.Width;
                // The small amount added to the width keeps a line whose measured width equals the
                // layout width from being pushed to the next line by rounding.
                length = font.GetFittedTextLength(remaining, width + 0.009999999776482582, layout);
                // If not even one character fits, the loop ends and the unplaced rest of the text
                // is dropped.
                if (length == 0)
                    break;
                // The sign of the result is ignored here; only its size is used as the number of
                // characters to take.
                if (length < 0)
                    length = -length;
                string line = remaining.Substring(0, length);
                lines.Add(line);
                // The loop ends once a fitted length takes all that is left; otherwise the rest is
                // measured again on the next pass.
                if (length == remaining.Length)
                    break;
                else
                    remaining = remaining.Substring(length);
            }
            return lines;
        }

        /// <summary>
        /// lineHeight starts at Font.EnableToolbox, and LineSpacingAdjustment is added to it only
        /// after a line with index above 0 is handled. A layout Height of 0 or less counts as
        /// unlimited, so every line is kept. firstLineY stays NaN for a vertical alignment that
        /// matches none of the three branches.
        /// </summary>
        internal static List<string> ExtractDomain(List<string> lines, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout, out double firstLineY)
        {
            firstLineY = double.NaN;
            double lineHeight = appearance.Font.EnableToolbox;
            bool unlimitedHeight = layout.Height <= 0d;
            List<string> visibleLines = new List<string>();
            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                firstLineY = appearance.Font.BatchBuildTemplate;
                double usedHeight = 0d;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (unlimitedHeight)
                    {
                        visibleLines.Add(lines[i]);
                    }
                    else
                    {
                        // The 0.001 tolerance lets a line that fills the height exactly still be
                        // kept. Setting i to Count ends the loop.
                        if (usedHeight + lineHeight - layout.Height > 0.001)
                        {
                            i = lines.Count;
                        }
                        else
                        {
                            visibleLines.Add(lines[i]);
                            usedHeight += lineHeight;
                            if (i > 0)
                                lineHeight = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                        }
                    }
                }
            }
            if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                // For example, Height 100, BatchBuildTemplate 10, EnableToolbox 12, no adjustment
                // and 3 lines give textHeight 34 and offset 33. firstLineY is then 43, and all
                // three lines fit.
                double textHeight = appearance.Font.BatchBuildTemplate + (lines.Count - 1) * (lineHeight + layout.LineSpacingAdjustment);
                double offset = (layout.Height - textHeight) / 2;
                double advance = lineHeight;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i == 0)
                        advance = appearance.Font.BatchBuildTemplate;
                    else
                        advance = lineHeight;
                    if (unlimitedHeight)
                    {
                        if (double.IsNaN(firstLineY))
                            firstLineY = offset + appearance.Font.BatchBuildTemplate;
                        visibleLines.Add(lines[i]);
                    }
                    else
                    {
                        // Lines whose bottom would sit above the box are skipped, but offset still
                        // advances past them. The first line that is accepted sets firstLineY.
                        if (offset + lineHeight > appearance.Font.BatchBuildTemplate)
                        {
                            if (double.IsNaN(firstLineY))
                                firstLineY = offset + appearance.Font.BatchBuildTemplate;
                            // Lines stop at the first one that would go past Height; that line and
                            // every later one are dropped.
                            if (offset + advance > layout.Height)
                            {
                                i = lines.Count;
                                continue;
                            }
                            visibleLines.Add(lines[i]);
                        }
                        offset += advance;
                        if (i > 0)
                            lineHeight = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                    }
                }
            }
            if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                double bottom = layout.Height;
                // Lines are walked from the last one upward and inserted at the front, which keeps
                // them in their original order.
                for (int i = (lines.Count - 1); i >= 0; i--)
                {
                    if (unlimitedHeight)
                    {
                        if (i == 0)
                            firstLineY = bottom;
                        visibleLines.Insert(0, lines[i]);
                        bottom = bottom - lineHeight;
                    }
                    else
                    {
                        if (bottom - appearance.Font.BatchBuildTemplate > 0)
                        {
                            visibleLines.Insert(0, lines[i]);
                            bottom = bottom - lineHeight;
                            if (i == 0)
                                firstLineY = bottom + lineHeight;
                        }
                        else
                        {
                            // Lines run out of room, so firstLineY becomes the baseline of the
                            // last line accepted, which is the topmost one. Setting i to -1 ends
                            // the loop.
                            firstLineY = bottom + lineHeight;
                            i = -1;
                            continue;
                        }
                        if (i > 0)
                            lineHeight = appearance.Font.EnableToolbox + layout.LineSpacingAdjustment;
                    }
                }
            }
            return visibleLines;
        }

        /// <summary>
        /// Null text gives 0.
        /// </summary>
        internal static int DeployContext(string text, char character)
        {
            int count = 0;
            if (text != null)
                for (int i = 0; i < text.Length; i++)
                    if (text[i] == character)
                        count++;
            return count;
        }
    }
}
