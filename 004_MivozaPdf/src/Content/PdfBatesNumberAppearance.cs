/*
 * Holds the font, brush, position and alignment that PdfBatesNumber uses to draw each page's
 * string.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    public class PdfBatesNumberAppearance
    {
        private PdfFont _font;
        private PdfBrush _brush;
        private PdfPoint _location;
        private PdfStringHorizontalAlign _horizontalAlign;
        private PdfStringVerticalAlign _verticalAlign;

        /// <summary>
        /// Defaults are 8-point Helvetica, a brush with a default-constructed PdfRgbColor, and
        /// location (0, 0); both alignments keep their enum default values.
        /// </summary>
        public PdfBatesNumberAppearance()
        {
            _font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 8);
            _brush = new PdfBrush(new PdfRgbColor());
            _location = new PdfPoint(0, 0);
        }

        /// <summary>
        /// Font, Brush and Location reject null with ArgumentNullException, so WriteBatesNumber
        /// always reads non-null values from them.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Font");

                _font = value;
            }
        }

        public PdfBrush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Brush");

                _brush = value;
            }
        }

        /// <summary>
        /// Supplies the X and Y that are copied into the string layout options for every page.
        /// </summary>
        public PdfPoint Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Location");

                _location = value;
            }
        }

        /// <summary>
        /// Passed unchanged, like VerticalAlign, into the layout options of each drawn string.
        /// </summary>
        public PdfStringHorizontalAlign HorizontalAlign
        {
            get
            {
                return _horizontalAlign;
            }
            set
            {
                _horizontalAlign = value;
            }
        }

        public PdfStringVerticalAlign VerticalAlign
        {
            get
            {
                return _verticalAlign;
            }
            set
            {
                _verticalAlign = value;
            }
        }
    }
}
