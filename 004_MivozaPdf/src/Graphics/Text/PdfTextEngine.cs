using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Provides methods to measure/split string based on text font.
    /// </summary>
    public class PdfTextEngine
    {
        internal PdfTextEngine()
        {
        }

        /// <summary>
        /// Measures the width and height of string text with specified font.
        /// </summary>
        /// <param name="s">Text for measuring.</param>
        /// <param name="font">Font of measured text.</param>
        /// <returns>The width and height of text.</returns>
        public static PdfSize MeasureString(string s, PdfFont font)
        {
            // Both arguments are checked before the font is used.
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }

            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }

            // Width is font.RebuildPane over the whole string. Height is the single value
            // font.EnableToolbox, whatever the length of the string.
            return new PdfSize()
            {
                Width = font.RebuildPane(s),
                Height = font.EnableToolbox
            };
        }

        /// <summary>
        /// Splits string into lines with specified string width and font.
        /// </summary>
        /// <param name="s">String to split.</param>
        /// <param name="font">Font of wrapped string.</param>
        /// <param name="width">Maximum width of line.</param>
        /// <returns>Collection of lines that represent text splitted by words.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width)
        {
            return WrapString(s, font, width, false);
        }

        /// <summary>
        /// Splits string into lines with specified string width, font and mode that controls how to split long words.
        /// </summary>
        /// <param name="s">String to split.</param>
        /// <param name="font">Font of wrapped string.</param>
        /// <param name="width">Maximum width of line.</param>
        /// <param name="forceLongWordsWrap">Specifies whether to split long words if it's width is greater then width of line.</param>
        /// <returns>Collection of lines that represent text splitted by words.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }

            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }

            // Zero or negative widths are rejected because no text could be laid out in them.
            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");
            }

            var lines = new List<PdfTextLine>();

            //Create string layout options.
            var options = new PdfStringLayoutOptions();
            options.Width = width;
            options.ForceLongWordsWrap = forceLongWordsWrap;

            //Split text into lines.
            var textLines = FormInfo.SearchBuilder(s, font, options);

            //Find lines width.
            for (int i = 0; i < textLines.Count; i++)
            {
                // Trailing spaces, tabs and line breaks are removed before measuring, so a line's
                // width covers only its visible text. Leading whitespace is kept.
                string currentLine = textLines[i].TrimEnd(new [] { ' ', '\r', '\n', '\t' });

                // Each rectangle is placed at 0,0. Its width is measured on the trimmed text, and
                // every line has the same height, font.EnableToolbox.
                var line = new PdfTextLine(currentLine, new PdfVisualRectangle(0, 0, font.RebuildPane(currentLine), font.EnableToolbox));

                lines.Add(line);
            }

            //Create and return lines collection.
            return new PdfTextLineCollection(lines);
        }

        /// <summary>
        /// Gets height of string with specified font if the string is wrapped with specified width.
        /// </summary>
        /// <param name="s">String to measure height.</param>
        /// <param name="font">Font of string.</param>
        /// <param name="width">Maximum width of line.</param>
        /// <returns>Height of string.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width)
        {
            return GetStringHeight(s, font, width, false);
        }

        /// <summary>
        /// Gets height of string with specified font and mode that controls how to split long words if the string is wrapped with specified width.
        /// </summary>
        /// <param name="s">String to measure height.</param>
        /// <param name="font">Font of string.</param>
        /// <param name="width">Maximum width of line.</param>
        /// <param name="forceLongWordsWrap">Specifies whether to split long words if it's width is greater then width of line.</param>
        /// <returns>Height of string.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            // The height is the number of wrapped lines times font.EnableToolbox. For example, 3
            // lines at 12 give 36. The same argument checks as WrapString apply.
            return WrapString(s, font, width, forceLongWordsWrap).Count * font.EnableToolbox;
        }

        /// <summary>
        /// Returns part of specified string that fits in space of specifield width and height.
        /// </summary>
        /// <param name="s">String from which to get substring.</param>
        /// <param name="font">Font of introspection string.</param>
        /// <param name="width">Width of the space.</param>
        /// <param name="height">Height of the space.</param>
        /// <returns>Part of string that fits in the space.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height)
        {
            return GetStringInBox(s, font, width, height, false);
        }

        /// <summary>
        /// Returns part of specified string that fits in space of specifield width and heigh with mode that controlls how to split long words.
        /// </summary>
        /// <param name="s">String from which to get substring.</param>
        /// <param name="font">Font of introspection string.</param>
        /// <param name="width">Width of the space.</param>
        /// <param name="height">Height of the space.</param>
        /// <param name="forceLongWordsWrap">Specifies whether to split long words if it's width is greater then width of line.</param>
        /// <returns>Part of string that fits in the space.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height, bool forceLongWordsWrap)
        {
            // Only s, font and width are checked here. Height is not validated.
            if (s == null)
            {
                throw new ArgumentNullException("s cannot be null.");
            }

            if (font == null)
            {
                throw new ArgumentNullException("font cannot be null.");
            }

            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");
            }

            //Create string layout options.
            var options = new PdfStringLayoutOptions();
            options.Width = width;
            options.ForceLongWordsWrap = forceLongWordsWrap;

            //Split text into lines.
            var textLines = FormInfo.SearchBuilder(s, font, options);

            //Determine number of lines to be included to result string.
            int lineCount = Math.Min((int)(height / font.EnableToolbox), textLines.Count);

            //Create result string.
            var sb = new System.Text.StringBuilder();
     
            for (int i = 0; i < lineCount; i++)
            {
                // Lines are appended as they are, with no separator added between them.
                sb.Append(textLines[i]);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents the text line.
    /// </summary>
    public class PdfTextLine
	{
        string _text;
        PdfVisualRectangle _rectangle;

        /// <summary>
        /// The text and rectangle are stored as given. WrapString has already trimmed the text and
        /// measured the rectangle.
        /// </summary>
        internal PdfTextLine(string text, PdfVisualRectangle rectangle)
        {
            _text = text;
            _rectangle = rectangle;
        }

        /// <summary>
        /// Gets text of the line.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }

            // Only this library can change the line after it is created. Callers see it as
            // read-only.
            internal set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Gets bounding rectangle of the line.
        /// </summary>
        public PdfVisualRectangle Rectangle
        {
            get
            {
                return _rectangle;
            }
            internal set
            {
                _rectangle = value;
            }
        }
    }

    /// <summary>
    /// Represents the text line collection.
    /// </summary>
    public class PdfTextLineCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextLine>
	{
        /// <summary>
        /// This wraps the given list in a read-only view rather than copying it, so the list passed
        /// in should not be changed afterwards.
        /// </summary>
        internal PdfTextLineCollection(IList<PdfTextLine> collection)
            : base(collection)
        {

        }
    }
}
