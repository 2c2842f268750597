/*
 * Holds the character spacing for the PDF Tc operator, the extra space added after each glyph in
 * unscaled text space units. FindAction passes it as a one-element array to
 * StreamSite.BatchBuildConnection and then calls the base class.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCharacterSpacingOperator : PdfContentStreamOperator
    {
        private double characterSpacing;

        public PdfSetCharacterSpacingOperator()
            : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
        }

        public PdfSetCharacterSpacingOperator(double characterSpacing)
            : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
            this.characterSpacing = characterSpacing;
        }

        public double CharacterSpacing
        {
            get
            {
                return characterSpacing;
            }
            set
            {
                // There is no range check, so negative values, which pull glyphs closer, are
                // stored as given.
                characterSpacing = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            StreamSite.BatchBuildConnection(stream, new double[1]
            {
                characterSpacing
            });
            base.FindAction(stream);
        }
    }
}
