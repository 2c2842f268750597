/*
 * Holds redaction settings: whether partly covered characters count as hits, the colour to paint,
 * and which content kinds to redact. The defaults are partial characters included, no colour, and
 * both text and images, with flags combined by bitwise or.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Redaction
{
    /// <summary>
    /// Represents content redaction options.
    /// </summary>
    public class PdfContentRedactionOptions
    {

        bool includePartialCharacters;
        PdfColor redactColor;
        PdfContentRedactType redactType;


        public PdfContentRedactionOptions()
        {
            includePartialCharacters = true;
            redactColor = null;
            redactType = PdfContentRedactType.Text | PdfContentRedactType.Image;
        }

        public bool IncludePartialCharacters
        {
            get { return includePartialCharacters; }
            set { includePartialCharacters = value; }
        }

        public PdfColor RedactionColor
        {
            get { return redactColor; }
            set { redactColor = value; }
        }

        public PdfContentRedactType ContentRedactType
        {
            get { return redactType; }
            set { redactType = value; }
        }

    }

}
