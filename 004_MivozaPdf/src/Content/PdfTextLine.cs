using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents text line.
    /// </summary>
    public class PdfTextLine
    {
        /// <summary>
        /// Initializes new instance of the <see cref="Mivoza.Pdf.Content.PdfTextLine"/> class.
        /// </summary>
        internal PdfTextLine()
        {
            // Always four slots, filled by BuildLineText in the order top left, bottom left,
            // bottom right, top right.
            this._lineCorners = new Graphics.PdfPoint[4];
        }

        private string _text;
        /// <summary>
        /// Gets text line string.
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

        private Graphics.PdfPoint[] _lineCorners;
        /// <summary>
        /// Gets array of <see cref="Mivoza.Pdf.Graphics.PdfPoint">points</see> that represent line corners in the following order: top left, bottom left, bottom right, top right.
        /// </summary>
        public Graphics.PdfPoint[] LineCorners
        {
            get
            {
                return this._lineCorners;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents line text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents line text.
        /// </returns>
        public override string ToString()
        {
            return this._text;
        }

        /// <summary>
        /// Requires TextFragments to be set and non-empty; the corner copies below index fragment
        /// zero even when the loop adds nothing.
        /// </summary>
        internal void BuildLineText(double spaceFontSizeThreshold)
        {
            System.Text.StringBuilder textBuider = new System.Text.StringBuilder();

            if (this._textFragments.Count > 0)
            {
                textBuider.Append(this._textFragments[0].Text);
            }

            //Construct line text and add additional space if needed
            for (int ind = 1; ind < this._textFragments.Count; ind++)
            {
                // Gap between this fragment's corner 0 and the previous fragment's corner 2,
                // compared with the font size times the threshold. With font size 10 and threshold
                // 0.2, a gap above 2 units inserts a space.
                if (Math.Abs(this._textFragments[ind].FragmentCorners[0].X - this._textFragments[ind - 1].FragmentCorners[2].X) >
                    this._textFragments[ind].TransformedFontSize * spaceFontSizeThreshold)
                {
                    // Skips the extra space when the fragment already starts with one, so no
                    // double spaces appear; an empty fragment still gets the space.
                    if (this._textFragments[ind].Text.Length == 0 || (this._textFragments[ind].Text[0] != ' '))
                    {
                        textBuider.Append(" ");
                    }
                }
                textBuider.Append(this._textFragments[ind].Text);
            }

            this._text = textBuider.ToString();

            // Line corners come from the first fragment's left-side corners and the last
            // fragment's right-side corners, so fragments must be in reading order.
            this._lineCorners[0] = new Graphics.PdfPoint(this._textFragments[0].FragmentCorners[0]);
            this._lineCorners[3] = new Graphics.PdfPoint(this._textFragments[0].FragmentCorners[3]);
            this._lineCorners[1] = new Graphics.PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[1]);
            this._lineCorners[2] = new Graphics.PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[2]);
        }
    }

    /// <summary>
    /// Represents text line collection.
    /// </summary>
    public sealed class PdfTextLineCollection : ReadOnlyCollection<PdfTextLine>
    {
        internal PdfTextLineCollection(IList<PdfTextLine> lines)
            : base(lines)
        {
        }
    }
}
