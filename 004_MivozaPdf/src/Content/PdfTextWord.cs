using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents text word.
    /// </summary>
    public class PdfTextWord
    {
        /// <summary>
        /// Initializes new instance of the <see cref="Mivoza.Pdf.Content.PdfTextWord"/> class.
        /// </summary>
        internal PdfTextWord(string word)
        {
            this._word = word;
            // Stays four default points until TextFragments is assigned.
            this._wordCorners = new Graphics.PdfPoint[4];
        }

        private string _word;
        /// <summary>
        /// Gets word string.
        /// </summary>
        public string Text
        {
            get
            {
                return this._word;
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
            // Assigning fragments also recomputes the corners, so the collection must be non-empty
            // when it is set.
            internal set
            {
                this._textFragments = value;
                // Left corners come from the first fragment and right corners from the last,
                // matching the order in the WordCorners documentation.
                this._wordCorners[0] = new Graphics.PdfPoint(this._textFragments[0].FragmentCorners[0]);
                this._wordCorners[3] = new Graphics.PdfPoint(this._textFragments[0].FragmentCorners[3]);

                this._wordCorners[1] = new Graphics.PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[1]);
                this._wordCorners[2] = new Graphics.PdfPoint(this._textFragments[this._textFragments.Count - 1].FragmentCorners[2]);
            }
        }

        private Graphics.PdfPoint[] _wordCorners;
        /// <summary>
        /// Gets array of <see cref="Mivoza.Pdf.Graphics.PdfPoint">points</see> that represent word corners in the following order: top left, bottom left, bottom right, top right.
        /// </summary>
        public Graphics.PdfPoint[] WordCorners
        {
            get
            {
                return this._wordCorners;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents word text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents word text.
        /// </returns>
        public override string ToString()
        {
            return this._word;
        }
    }

    /// <summary>
    /// Represents text word collection.
    /// </summary>
    public sealed class PdfTextWordCollection : ReadOnlyCollection<PdfTextWord>
    {
        internal PdfTextWordCollection(IList<PdfTextWord> words)
            : base(words)
        {
        }
    }
}
