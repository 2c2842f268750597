using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents text search result
    /// </summary>
    public class PdfTextSearchResult
    {
        /// <summary>
        /// Initializes new instance of the <see cref="Mivoza.Pdf.Content.PdfTextSearchResult"/> class.
        /// </summary>
        internal PdfTextSearchResult(string text)
        {
            this._text = text;
        }

        private string _text;
        /// <summary>
        /// Gets search result text.
        /// </summary>
        public string Text
        {
            get
            {
                return this._text;
            }
        }

        private PdfTextFragmentCollection _textFragments;
        /// <summary>
        /// Gets collection of text fragments.
        /// </summary>
        public PdfTextFragmentCollection TextFragments
        {
            get
            {
                return this._textFragments;
            }
            internal set
            {
                this._textFragments = value;
            }
        }

        /// <summary>
        /// Gets search result visual bounds.
        /// </summary>
        public Graphics.PdfVisualRectangle VisualBounds
        {
            get
            {
                // Requires at least one fragment; an empty collection throws here.
                Graphics.PdfPoint point1 = this._textFragments[0].FragmentCorners[0];
                Graphics.PdfPoint point2 = this._textFragments[0].FragmentCorners[3];
                Graphics.PdfPoint point3 = this._textFragments[this._textFragments.Count - 1].FragmentCorners[1];
                Graphics.PdfPoint point4 = this._textFragments[this._textFragments.Count - 1].FragmentCorners[2];

                // The names top/left are swapped against what they hold: "top" is the smallest X
                // and "left" the smallest Y. The rectangle is built as (minX, minY, width, height)
                // from the four corners.
                double top = Math.Min(Math.Min(point1.X, point3.X), Math.Min(point4.X, point2.X));
                double left = Math.Min(Math.Min(point1.Y, point3.Y), Math.Min(point4.Y, point2.Y));

                double right = Math.Max(Math.Max(point1.X, point3.X), Math.Max(point4.X, point2.X));
                double bottom = Math.Max(Math.Max(point1.Y, point3.Y), Math.Max(point4.Y, point2.Y));

                // Example: corners spanning X 10..50 and Y 100..112 give a rectangle at (10, 100)
                // with width 40 and height 12.
                return new Graphics.PdfVisualRectangle(top, left, right - top, bottom - left);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents search result text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents search result text.
        /// </returns>
        public override string ToString()
        {
            return this._text;
        }
    }

    /// <summary>
    /// Represents text search result collection.
    /// </summary>
    public sealed class PdfTextSearchResultCollection : ReadOnlyCollection<PdfTextSearchResult>
    {
        internal PdfTextSearchResultCollection(IList<PdfTextSearchResult> breaksList)
            : base(breaksList)
        {
        }
    }
}
