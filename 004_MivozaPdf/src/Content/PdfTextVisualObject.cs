using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the PDF file visual object that represents text that consists of the only type of font at the same rendering mode.
    /// </summary>
    public class PdfTextVisualObject : PdfVisualObject
    {
        /// <summary>
        /// The fragment may be null; ToString checks for it, but VisualBounds does not.
        /// </summary>
        internal PdfTextVisualObject(PdfTextFragment fragment, PdfContentStreamContainer owner)
            : base(owner)
        {
            this.textFragment = fragment;
            this.type = PdfVisualObjectType.Text;
        }
        
        private PdfTextFragment textFragment;
        /// <summary>
        /// Gets text fragment.
        /// </summary>
        public PdfTextFragment TextFragment
        {
            get
            {
                return this.textFragment;
            }
        }

        private PdfTextRenderingMode renderingMode;
        /// <summary>
        /// Gets text rendering mode.
        /// </summary>
        public PdfTextRenderingMode RenderingMode
        {
            get
            {
                return this.renderingMode;
            }
            internal set
            {
                this.renderingMode = value;
            }
        }

        private double characterSpacing;
        /// <summary>
        /// Gets a value that specifies the extra spacing between glyphs.
        /// </summary>
        public double CharacterSpacing
        {
            get
            {
                return this.characterSpacing;
            }
            internal set
            {
                this.characterSpacing = value;
            }
        }

        private double wordSpacing;
        /// <summary>
        /// Gets a value that specifies the extra spacing applied to glyphs for the ASCII character code 32.    
        /// </summary>
        public double WordSpacing
        {
            get
            {
                return this.wordSpacing;
            }
            internal set
            {
                this.wordSpacing = value;
            }
        }

        /// <summary>
        /// The graphics state values below hold what was in force when this text was drawn, copied
        /// from the state during parsing.
        /// </summary>
        private double horizontalScaling;
        /// <summary>
        /// Gets a value that specifies the percentage by which the normal glyph width is expanded or condensed in the direction of the writing.
        /// </summary>
        public double HorizontalScaling
        {
            get
            {
                return this.horizontalScaling;
            }
            internal set
            {
                this.horizontalScaling = value;
            }
        }

        private double leading;
        /// <summary>
        /// Gets a value that specifies the vertical distance between the baselines of adjacent lines of text in the direction of the writing.   
        /// </summary>
        public double TextLeading
        {
            get
            {
                return this.leading;
            }
            internal set
            {
                this.leading = value;
            }
        }

        private double rise;
        /// <summary>
        /// Gets a value that specifies the distance in text space units by which the baseline shifts for superscripts and subscripts.
        /// </summary>
        public double TextRise
        {
            get
            {
                return this.rise;
            }
            internal set
            {
                this.rise = value;
            }
        }

        private PdfMatrix tm;
        /// <summary>
        /// Gets a value that defines the position and orientation of the text being used at the beginning of the each characters row.
        /// </summary>
        public PdfMatrix TextMatrix
        {
            get
            {
                return this.tm;
            }
            internal set
            {
                this.tm = value;
            }
        }

        /// <summary>
        /// Gets bounding rectangle for the visual object.
        /// </summary>
        public override PdfVisualRectangle VisualBounds
        {
            get
            {
                // Bounds come from the fragment's corner points on every read.
                return NetStandard.AssistantHelper.ReduceTreeNode(this.textFragment.FragmentCorners);
            }
        }

        /// <summary>
        /// Internal-only copies of values gathered during parsing; the public API does not expose
        /// them.
        /// </summary>
        private string _textDump;
        internal string TextDump
        {
            get
            {
                return this._textDump;
            }
            set
            {
                this._textDump = value;
            }
        }

        /// <summary>
        /// Resource name of the font the text is shown in.
        /// </summary>
        internal string FontDictionaryID { get; set; }

        private Core.Cos.PdfCosDictionary _xObject;
        internal Core.Cos.PdfCosDictionary Form
        {
            get
            {
                return this._xObject;
            }
            set
            {
                this._xObject = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents text of the text visual ojbect.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents text of the text visual ojbect.
        /// </returns>
        public override string ToString()
        {
            if (this.textFragment == null)
            {
                // A null fragment yields an empty string, never null.
                return "";
            }

            return this.textFragment.ToString();
        }
    }
}
