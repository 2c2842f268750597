using System;
using System.IO;
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF graphics state.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfGraphicsState
    {
        PdfColorSpace strokeColorSpace;

        string strokeColorSpaceId;

        string strokeColorPatternId;

        double[] strokeColor;

        PdfColorSpace fillColorSpace;

        string fillColorSpaceId;

        string fillColorPatternId;

        double[] fillColor;

        double lineWidth;

        double miterLimit;

        PdfLineCap lineCap;

        PdfLineJoin lineJoin;

        PdfBlendMode blendMode;

        double strokeAlpha;

        double fillAlpha;

        double dashPhase;

        double[] dashPattern;

        PdfMatrix ctm;

        PdfCosDictionary fontDictionary;

        double fontSize;

        string fontDictionaryId;

        PdfMatrix textMatrix;

        PdfMatrix textLineMatrix;

        double textCharSpacing;

        double textWordSpacing;

        double textHorizScaling;

        double textLeading;

        PdfTextRenderingMode textRenderMode;

        double textRise;

        int clipDepth;

        PdfPathVisualObject clipPath;
        string strVersion;

        /// <summary>
        /// Initializes new instance of <see cref="PdfGraphicsState"/> class.
        /// </summary>
        public PdfGraphicsState()
        {
            // The default state: DeviceGray black with full opacity, a width 1 solid line with
            // flat caps and miter joins, a miter limit of 10, identity matrices and no clipping.
            // The writers below compare against these values, so settings that equal them are
            // never written.
            strokeColorSpace = new PdfGrayColorSpace();
            strokeColorSpaceId = "/DeviceGray";
            strokeColorPatternId = string.Empty;
            strokeColor = new double[] { 0 };

            fillColorSpace = new PdfGrayColorSpace();
            fillColorSpaceId = "/DeviceGray";
            fillColorPatternId = string.Empty;
            fillColor = new double[] { 0 };

            strokeAlpha = 1.0;
            fillAlpha = 1.0;

            lineWidth = 1.0;
            lineCap = PdfLineCap.Flat;
            lineJoin = PdfLineJoin.Miter;
            dashPhase = 0.0;
            // An empty array rather than null means a solid line.
            dashPattern = new double[] { };
            miterLimit = 10.0;

            ctm = new PdfMatrix();

            textMatrix = new PdfMatrix();
            textLineMatrix = new PdfMatrix();
            textCharSpacing = 0;
            textWordSpacing = 0;
            // Horizontal scaling is stored as a factor, so 1 means unscaled.
            textHorizScaling = 1;
            textLeading = 0.0;
            textRenderMode = PdfTextRenderingMode.FillText;
            textRise = 0;

            clipDepth = 0;

            blendMode = PdfBlendMode.Normal;

            this.strVersion = string.Empty;
            // There is no clip path until one is assigned through CloseFile.
            this.clipPath = null;
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfGraphicsState"/> class. Creates a copy of source.
        /// </summary>
        /// <param name="source">Source <see cref="PdfGraphicsState"/> object.</param>
        public PdfGraphicsState(PdfGraphicsState source)
        {
            strokeColorSpace = source.StrokeColorSpace;
            strokeColorSpaceId = source.StrokeColorSpaceID;
            strokeColorPatternId = source.StrokePatternColorID;
            // A null colour array stays null in the copy rather than being replaced by a default.
            if (source.StrokeColor != null)
            {
                strokeColor = (double[])source.StrokeColor.Clone();
            }

            fillColorSpace = source.FillColorSpace;
            fillColorSpaceId = source.FillColorSpaceID;
            fillColorPatternId = source.FillPatternColorID;
            if (source.FillColor != null)
            {
                fillColor = (double[])source.FillColor.Clone();
            }

            strokeAlpha = source.StrokeAlpha;
            fillAlpha = source.FillAlpha;

            lineWidth = source.LineWidth;
            lineCap = source.LineCap;
            lineJoin = source.LineJoin;
            dashPhase = source.DashPhase;
            if (source.DashPattern != null)
            {
                dashPattern = (double[])source.DashPattern.Clone();
            }
            miterLimit = source.MiterLimit;

            // The matrix is copied here, so an unconditional source.CTM must not be null.
            ctm = new PdfMatrix(source.CTM);

            textMatrix = new PdfMatrix(source.Tm);
            textLineMatrix = new PdfMatrix(source.Tlm);
            textCharSpacing = source.CharacterSpacing;
            textWordSpacing = source.WordSpacing;
            textHorizScaling = source.HorizontalScaling;
            textLeading = source.TextLeading;
            textRenderMode = source.TextRenderingMode;
            textRise = source.TextRise;
            fontSize = source.FontSize;
            fontDictionaryId = source.FontDictionaryID;
            // The font size, font resource id and font dictionary are copied here, although the
            // parameterless constructor leaves them unset.
            fontDictionary = source.FontDictionary;

            clipDepth = source.ClipDepth;

            blendMode = source.BlendMode;
            strVersion = source.RebuildMethod;
            this.clipPath = source.clipPath;
        }

        internal PdfPathVisualObject CloseFile
        {
            get
            {
                return this.clipPath;
            }

            set
            {
                this.clipPath = value;
            }
        }

        internal string RebuildMethod
        {
            get
            {
                return this.strVersion;
            }

            set
            {
                this.strVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets stroke CIE-based color value.
        /// </summary>
        public virtual double[] StrokeColor
        {
            get { return strokeColor; }
            set { strokeColor = value; }
        }

        /// <summary>
        /// Gets or sets stroking colour space.
        /// </summary>
        public PdfColorSpace StrokeColorSpace
        {
            get { return strokeColorSpace; }
            set { strokeColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets id of stroking pattern if exists.
        /// </summary>
        public string StrokePatternColorID
        {
            get { return strokeColorPatternId; }
            set { strokeColorPatternId = value; }
        }

        /// <summary>
        /// Gets or sets stroking colour space resource id.
        /// </summary>
        public string StrokeColorSpaceID
        {
            get { return strokeColorSpaceId; }
            set { strokeColorSpaceId = value; }
        }

        /// <summary>
        /// Gets or sets the color value for fill operations.
        /// </summary>
        public virtual double[] FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }

        /// <summary>
        /// Gets or sets color space for fill operation.
        /// </summary>
        public PdfColorSpace FillColorSpace
        {
            get { return fillColorSpace; }
            set { fillColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets id of fill pattern if exists.
        /// </summary>
        public string FillPatternColorID
        {
            get { return fillColorPatternId; }
            set { fillColorPatternId = value; }
        }

        /// <summary>
        /// Gets or sets fill color space resource id.
        /// </summary>
        public string FillColorSpaceID
        {
            get { return fillColorSpaceId; }
            set { fillColorSpaceId = value; }
        }

        /// <summary>
        /// Gets or sets the thickness of the path to be stroked.
        /// </summary>
        public double LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of mitered line joins for stroked paths.
        /// </summary>
        public double MiterLimit
        {
            get { return miterLimit; }
            set { miterLimit = value; }
        }

        /// <summary>
        /// Gets or sets linecap style for stroked paths.
        /// </summary>
        public PdfLineCap LineCap
        {
            get { return lineCap; }
            set { lineCap = value; }
        }

        /// <summary>
        /// Gets or sets the line join style for stroked paths.
        /// </summary>
        public PdfLineJoin LineJoin
        {
            get { return lineJoin; }
            set { lineJoin = value; }
        }

        /// <summary>
        /// Gets or sets blend mode.
        /// </summary>
        public PdfBlendMode BlendMode
        {
            get { return blendMode; }
            set { blendMode = value; }
        }

        /// <summary>
        /// Gets or sets the transparency opacity for stroked paths. Default value is 1.
        /// </summary>
        public double StrokeAlpha
        {
            get { return strokeAlpha; }
            set { strokeAlpha = value; }
        }

        /// <summary>
        /// Gets or sets the transparency opacity for fill operations. Default value is 1.
        /// </summary>
        public double FillAlpha
        {
            get { return fillAlpha; }
            set { fillAlpha = value; }
        }

        /// <summary>
        /// Gets or sets distance into the dash pattern at which to start.
        /// </summary>
        public double DashPhase
        {
            get { return dashPhase; }
            set { dashPhase = value; }
        }

        /// <summary>
        /// Gets or sets display dash patterns.
        /// </summary>
        public double[] DashPattern
        {
            get { return dashPattern; }
            set { dashPattern = value; }
        }

        /// <summary>
        /// Gets or sets the current transformation matrix.
        /// </summary>
        public PdfMatrix CTM
        {
            get { return ctm; }
            set { ctm = value; }
        }

        /// <summary>
        /// Gets or sets current font dictionary.
        /// </summary>
        public PdfCosDictionary FontDictionary
        {
            get { return fontDictionary; }
            set { fontDictionary = value; }
        }

        /// <summary>
        /// Gets or sets font size.
        /// </summary>
        public double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        /// <summary>
        /// Gets or sets font dictionary resource id.
        /// </summary>
        public string FontDictionaryID
        {
            get { return fontDictionaryId; }
            set { fontDictionaryId = value; }
        }

        /// <summary>
        /// Gets or sets the text matrix. The text matrix defines the current text transformation for glyph rendering. At the beginning of each text object, the text matrix is initialized to the identity matrix.
        /// </summary>
        public PdfMatrix Tm
        {
            get { return textMatrix; }
            set { textMatrix = value; }
        }

        /// <summary>
        /// Gets or sets the text line matrix which must be used to start next line of text.
        /// </summary>
        public PdfMatrix Tlm
        {
            get { return textLineMatrix; }
            set { textLineMatrix = value; }
        }

        /// <summary>
        /// Gets or sets character spacing.
        /// </summary>
        public double CharacterSpacing
        {
            get { return textCharSpacing; }
            set { textCharSpacing = value; }
        }

        /// <summary>
        /// Gets or sets word spacing.
        /// </summary>
        public double WordSpacing
        {
            get { return textWordSpacing; }
            set { textWordSpacing = value; }
        }

        /// <summary>
        /// Gets or sets horizontal scaling.
        /// </summary>
        public double HorizontalScaling
        {
            get { return textHorizScaling; }
            set { textHorizScaling = value; }
        }

        /// <summary>
        /// Gets or sets the vertical distance between text lines.
        /// </summary>
        public double TextLeading
        {
            get { return textLeading; }
            set { textLeading = value; }
        }

        /// <summary>
        /// Gets or sets the text rendering mode.
        /// </summary>
        public PdfTextRenderingMode TextRenderingMode
        {
            get { return textRenderMode; }
            set { textRenderMode = value; }
        }

        /// <summary>
        /// Gets or sets the text rise.
        /// </summary>
        public double TextRise
        {
            get { return textRise; }
            set { textRise = value; }
        }

        /// <summary>
        /// Gets or sets clip depth.
        /// </summary>
        public int ClipDepth
        {
            get { return clipDepth; }
            set { clipDepth = value; }
        }

        /// <summary>
        /// Writes only the stroke settings of the pen that differ from this state, then records
        /// them here. The next call compares against the updated values, so this state must match
        /// what the stream has already received. A null pen writes nothing.
        /// </summary>
        internal void CopyPciture(Stream stream, PdfPen pen, PdfContentStreamContainer container)
        {
            if (pen == null)
            {
                return;
            }

            // A pen with no colour keeps the current stroke colour, but its width, cap, join and
            // dash are still applied.
            if (pen.Color != null)
            {
                string colorSpaceName = string.Empty;
                string patternName = null;
                double[] paintColorComponents = null;
                // Pattern colours need a pattern resource name as well as a colour space name.
                // patternName stays null for every other colour space, and the code below uses
                // that to choose which writer to call.
                if (pen.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
                {
                    PdfPattern pattern = (pen.Color.ColorSpace as PdfPatternColorSpace).Pattern;
                    // An uncoloured tiling pattern takes its paint colour from the pen. The pen is
                    // cast to PdfPatternPen without a type check, so any other pen type leads to a
                    // null reference here.
                    if (pattern is PdfUncoloredTilingPattern)
                    {
                        PdfPatternPen patternPen = pen as PdfPatternPen;
                        if (patternPen.UncoloredPatternPaintColor == null)
                        {
                            throw new ArgumentException("The pattern pen uses an uncolored pattern but it does not specify a color for painting the pattern.");
                        }

                        paintColorComponents = patternPen.UncoloredPatternPaintColor.BatchBuildEmulator;
                        var colorSpaceId = container.ChangeMenu(patternPen.UncoloredPatternPaintColor.ColorSpace);
                        // This sets the pattern colour space's RebuildPane[1] to the name returned
                        // for the paint colour's space. It runs on every call, even when the
                        // stroke colour does not change.
                        colorSpaceName = container.ChangeMenu(pen.Color.ColorSpace);
                        (pen.Color.ColorSpace as PdfPatternColorSpace).RebuildPane[1] = new PdfCosName(colorSpaceId);
                    }
                    else
                    {
                        // Coloured patterns use the generic Pattern colour space name.
                        colorSpaceName = "/Pattern";
                    }

                    patternName = container.CloseFile(pattern);
                }
                else
                {
                    colorSpaceName = container.ChangeMenu(pen.Color.ColorSpace);
                }

                // The colour is written only when ShowBitmap reports a difference from the current
                // stroke colour. When it does not, the colour space and pattern are not written
                // either.
                if (!pen.Color.ShowBitmap(this.strokeColor))
                {
                    // The colour space is switched only when it differs. A pattern change within
                    // the same pattern space writes only the colour operator.
                    if (!pen.Color.ColorSpace.Equals(this.strokeColorSpace))
                    {
                        FunctionEditor.ResolvePciture(stream, colorSpaceName);
                    }

                    // The pen's component array is stored by reference. It is not cloned as the
                    // dash pattern is.
                    this.strokeColor = pen.Color.BatchBuildEmulator;
                    strokeColorSpace = pen.Color.ColorSpace;
                    if (patternName == null)
                    {
                        FunctionEditor.RebuildPane(stream, strokeColorSpace, this.strokeColor, 0, this.strokeColor.Length);
                    }
                    else
                    {
                        // Coloured patterns pass no components, with a count of 0. Uncoloured
                        // patterns pass the pen's paint colour components.
                        if (paintColorComponents == null)
                        {
                            FunctionEditor.ListDialog(stream, strokeColorSpace, patternName, null, 0, 0);
                        }
                        else
                        {
                            FunctionEditor.ListDialog(stream, strokeColorSpace, patternName, paintColorComponents, 0, paintColorComponents.Length);
                        }
                    }
                }
            }

            // The exact double comparison means any difference, however small, writes the width
            // again.
            if (pen.Width != lineWidth)
            {
                lineWidth = pen.Width;
                FunctionEditor.CopyResource(stream, lineWidth);
            }

            if (pen.LineCap != this.lineCap)
            {
                this.lineCap = pen.LineCap;
                // The enum's integer value is written as the line cap operand.
                FunctionEditor.DetachDockingPane(stream, (int)this.lineCap);
            }

            if (pen.LineJoin != this.lineJoin)
            {
                this.lineJoin = pen.LineJoin;
                FunctionEditor.BatchBuildEmulator(stream, (int)this.lineJoin);
            }

            // The dash arrays are compared by reference. The pen's array is cloned before it is
            // stored, so a later change to the pen's array does not alter this state.
            if (pen.DashOffset != this.dashPhase || pen.DashPattern != this.dashPattern)
            {
                this.dashPhase = pen.DashOffset;
                this.dashPattern = pen.DashPattern != null ? (double[])pen.DashPattern.Clone() : null;
                FunctionEditor.ShowBitmap(stream, this.dashPattern, this.dashPhase);
            }
        }

        /// <summary>
        /// The fill counterpart of the pen writer. It writes the brush colour only when it differs
        /// from the current fill colour, and records it afterwards. A null brush or a brush with no
        /// colour writes nothing.
        /// </summary>
        internal void CopyPciture(Stream stream, PdfBrush brush, PdfContentStreamContainer container)
        {
            if (brush == null || brush.Color == null)
            {
                return;
            }

            string colorSpaceName = string.Empty;
            string patternName = null;
            double[] paintColorComponents = null;
            if (brush.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                PdfPattern pattern = (brush.Color.ColorSpace as PdfPatternColorSpace).Pattern;
                // An uncoloured tiling pattern needs its paint colour from a PdfPatternBrush. The
                // cast is unchecked, so any other brush type leads to a null reference.
                if (pattern is PdfUncoloredTilingPattern)
                {
                    PdfPatternBrush patternBrush = brush as PdfPatternBrush;
                    if (patternBrush.UncoloredPatternPaintColor == null)
                    {
                        throw new ArgumentException("The pattern brush uses an uncolored pattern but it does not specify a color for painting the pattern.");
                    }

                    paintColorComponents = patternBrush.UncoloredPatternPaintColor.BatchBuildEmulator;
                    var colorSpaceId = container.ChangeMenu(patternBrush.UncoloredPatternPaintColor.ColorSpace);
                    // This overwrites RebuildPane[1] on the shared pattern colour space on every
                    // call. A pen and a brush that use the same space both write to it.
                    colorSpaceName = container.ChangeMenu(brush.Color.ColorSpace);
                    (brush.Color.ColorSpace as PdfPatternColorSpace).RebuildPane[1] = new PdfCosName(colorSpaceId);
                }
                else
                {
                    colorSpaceName = "/Pattern";
                }

                patternName = container.CloseFile(pattern);
            }
            else
            {
                colorSpaceName = container.ChangeMenu(brush.Color.ColorSpace);
            }

            // The comparison is made against the stored fill components. The brush's array is then
            // stored by reference.
            if (!brush.Color.ShowBitmap(this.fillColor))
            {
                if (!brush.Color.ColorSpace.Equals(this.fillColorSpace))
                {
                    FunctionEditor.SortComponent(stream, colorSpaceName);
                }

                this.fillColor = brush.Color.BatchBuildEmulator;
                this.fillColorSpace = brush.Color.ColorSpace;
                if (patternName == null)
                {
                    FunctionEditor.TestDialog(stream, this.fillColorSpace, this.fillColor, 0, this.fillColor.Length);
                }
                else
                {
                    if (paintColorComponents == null)
                    {
                        FunctionEditor.RemoveForm(stream, this.fillColorSpace, patternName, null, 0, 0);
                    }
                    else
                    {
                        FunctionEditor.RemoveForm(stream, this.fillColorSpace, patternName, paintColorComponents, 0, paintColorComponents.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the BaseFont name with any text up to and including the first '+' removed.
        /// Otherwise it drops a leading '/'. Example: "/ABCDEF+Arial" becomes "Arial" and "/Arial"
        /// becomes "Arial". It returns an empty string when there is no font dictionary or no
        /// BaseFont entry.
        /// </summary>
        internal string BuildSymbol()
        {
            string fontName = "";
            if (fontDictionary != null)
            {
                fontName = fontDictionary.ExtractRegistry("/BaseFont", "");
                // When a '+' is present, the leading '/' goes with the removed prefix, so the else
                // branch is not needed.
                if (fontName.Contains("+"))
                {
                    fontName = fontName.Substring(fontName.IndexOf("+") + 1);
                }
                else if (fontName.StartsWith("/"))
                {
                    fontName = fontName.Substring(1);
                }
            }

            return fontName;
        }
    }
}
