/*
 * Models a PDF free text annotation whose settings live as entries in the NavigateConfig
 * dictionary, and whose normal appearance is rebuilt by ConnectDevice each time a visual property
 * changes. Colors are stored as component arrays: C for the interior, and BC inside the BS
 * dictionary for the border. They are read back by component count, with one meaning gray, three
 * RGB and four CMYK. Font and text color are written together into the DA string by
 * BuildDefaultAppearance, and TextColor and ExtractRegistry parse that string back by scanning its
 * tokens from the end. ConnectDevice does nothing while CloneNode is empty; otherwise it draws
 * border, background and wrapped text and rewrites DA and the DR font resources.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a free text PDF annotation.
    /// </summary>
    public class PdfFreeTextAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// The font used to draw the annotation appearance.
        /// </summary>
        protected PdfFont appearanceFont;

        /// <summary>
        /// The font of the annotation.
        /// </summary>
        private PdfFont annotationFont;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFreeTextAnnotation" /> class.
        /// </summary>
        public PdfFreeTextAnnotation()
        {
            // The subtype and DA entries are written before any property setter runs, because the
            // setters below read NavigateConfig and call ConnectDevice. ConnectDevice returns at
            // once while CloneNode is empty.
            NavigateConfig[PdfNames.Subtype] = PdfNames.FreeText;
            // This seed DA string is what TextColor parses when the Font setter below rebuilds DA.
            // The "rg" token with components 0 0 0 gives black, so the rebuilt DA keeps a black
            // text color.
            NavigateConfig[PdfNames.DA] = new PdfCosString("/Courier 12 Tf 0 0 0 rg");
            BorderColor = new PdfRgbColor(0, 0, 0);
            BorderWidth = 1;
            // The Font setter calls UpdateDefaultAppearance, which replaces the seed DA and adds
            // this font to the DR dictionary's Font entry.
            Font = new PdfStandardFont(PdfStandardFontFace.Courier, 12);
            annotationType = PdfAnnotationType.FreeText;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFreeTextAnnotation" /> class.
        /// </summary>
        /// <param name="dictionary">The PDF COS dictionary.</param>
        internal PdfFreeTextAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            // The annotation type is set here because this constructor does not run the public
            // constructor's defaults.
            annotationType = PdfAnnotationType.FreeText;
            // Loads annotationFont from the DA string and the DR resources of the existing
            // dictionary, so that Font reflects the stored annotation.
            ExtractRegistry();
        }

        /// <summary>
        /// Gets or sets the text that will be displayed in the annotation.
        /// </summary>
        /// <value>The text that will be displayed in the annotation.</value>
        public override string Contents { get { return base.Contents; } set { if (value != Contents) { if (value != null) { NavigateConfig[PdfNames.Contents] = new PdfCosString(value); } else { NavigateConfig[PdfNames.Contents] = null; } ConnectDevice(); } } }

        /// <summary>
        /// Gets or sets the font that will be used to draw the annotation appearance.
        /// </summary>
        /// <value>The font that will be used to draw the annotation appearance.</value>
        public PdfFont AppearanceFont { get { return appearanceFont; } set { appearanceFont = value; } }

        /// <summary>
        /// Gets or sets the color to fill on the annotation. The color is RGB, CMYK or Gray. If color is null the interior color is transparent.
        /// </summary>
        /// <value>The color to fill the annotation.</value>
        public PdfColor InteriorColor
        {
            get
            {
                // Stays null when the C entry is missing or has a component count other than 1, 3
                // or 4, such as 0 or 2. Callers then treat the interior as transparent, and
                // ConnectDevice draws no background.
                PdfColor result = null;
                var color = NavigateConfig[PdfNames.C] as PdfCosArray;
                if (color != null)
                {
                    var comp = color.ExtractXmlFile();
                    switch (comp.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(comp[0]);
                            break;

                        case 3:
                            // Components in 0..1 are scaled to bytes with rounding. For example,
                            // 0.5, 1 and 0 become (byte)128, 255 and 0, since 127.5 + 0.5 = 128
                            // and 255 + 0.5 truncates to 255.
                            result = new PdfRgbColor((byte)(255 * comp[0] + 0.5), (byte)(255 * comp[1] + 0.5), (byte)(255 * comp[2] + 0.5));
                            break;

                        case 4:
                            result = new PdfCmykColor(comp[0], comp[1], comp[2], comp[3]);
                            break;

                        default:
                            break;
                    }
                }

                return result;
            }

            set
            {
                // A null value clears the C entry. Any other color must be in a gray, RGB or CMYK
                // color space, because the getter only maps those component counts back to colors.
                if (value != null)
                {
                    // interior color can be GRAY, RGB or CMYK
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                    }

                    var comp = value.BatchBuildEmulator;
                    NavigateConfig[PdfNames.C] = new PdfCosArray(comp);
                }
                else
                {
                    NavigateConfig[PdfNames.C] = null;
                }

                // The appearance is regenerated on every set, including when the color is
                // unchanged.
                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the border color of the annotation. Color is RGB, CMYK or Gray. If color is null the border is not drawn.
        /// </summary>
        /// <value>The color of the annotation border.</value>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor result = null;
                // The border color is read from BC inside the BS dictionary, not from the top
                // level. A missing BS or BC gives null, which means no border is drawn.
                var bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (bs != null)
                {
                    PdfCosArray bc = bs[PdfNames.BC] as PdfCosArray;
                    if (bc != null)
                    {
                        var comp = bc.ExtractXmlFile();
                        switch (comp.Length)
                        {
                            case 1:
                                result = new PdfGrayColor(comp[0]);
                                break;

                            case 3:
                                result = new PdfRgbColor((byte)(255 * comp[0] + 0.5), (byte)(255 * comp[1] + 0.5), (byte)(255 * comp[2] + 0.5));
                                break;

                            case 4:
                                result = new PdfCmykColor(comp[0], comp[1], comp[2], comp[3]);
                                break;

                            default:

                                break;
                        }
                    }
                }

                return result;
            }

            set
            {
                // The BS dictionary is created on demand, even when the value is null, so setting
                // a null color still leaves an empty-colored BS entry in place.
                var bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (bs == null)
                {
                    bs = new PdfCosDictionary();
                    NavigateConfig[PdfNames.BS] = bs;
                    bs[PdfNames.S] = PdfNames.S;
                }

                if (value != null)
                {
                    // border color can be GRAY, RGB or CMYK
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }

                    var comp = value.BatchBuildEmulator;
                    bs[PdfNames.BC] = new PdfCosArray(comp);
                }
                else
                {
                    bs[PdfNames.BC] = null;
                }

                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the border line width of the annotation.
        /// </summary>
        /// <value>The border line width of the annotation.</value>
        public double BorderWidth
        {
            get
            {
                // Defaults to 1.0 when there is no BS dictionary. The /W lookup is passed 1.0 as
                // its second argument.
                var bw = 1.0;
                var bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                if (bs != null)
                {
                    bw = bs.OpenMemory("/W", 1.0);
                }

                return bw;
            }

            set
            {
                // Zero is accepted. DrawBorder skips drawing when the width is 0 and returns zero
                // margins.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                // Compares against the current stored width, so setting the same value neither
                // writes /W nor regenerates the appearance.
                if (value != BorderWidth)
                {
                    var bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
                    if (bs == null)
                    {
                        bs = new PdfCosDictionary();
                        NavigateConfig[PdfNames.BS] = bs;
                        bs[PdfNames.S] = PdfNames.S;
                    }

                    bs[PdfNames.W] = new PdfCosNumber(value);
                    ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets the font that will be used to draw the annotation.
        /// </summary>
        /// <value>The font that will be used to draw the annotation.</value>
        public PdfFont Font { get { return annotationFont; } set { annotationFont = value; UpdateDefaultAppearance(annotationFont, TextColor); ConnectDevice(); } }

        /// <summary>
        /// Gets or sets the color of the text that will be drawn on the annotation.
        /// </summary>
        /// <value>The color of the text that will be drawn on the annotation.</value>
        public PdfColor TextColor
        {
            get
            {
                PdfColor result = null;
                // DA is parsed as whitespace-separated tokens. The scan starts at the last token,
                // so the last color operator in the string determines the result.
                var da = PluginInfo.ReduceTreeNode(NavigateConfig);
                if (da != "")
                {
                    var operators = da.Split(new char[] { ' ', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
                    for (var i = operators.Length - 1; i >= 0; i--)
                    {
                        var op = operators[i];
                        // Each operator takes its operands from the tokens just before it. For
                        // "/Courier 12 Tf 0 0 0 rg", "rg" is found at index 6, and indexes 5, 4
                        // and 3 are read as blue, green and red.
                        if (op == "g")
                        {
                            double gray;
                            bool parsed = Double.TryParse(operators[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out gray);
                            result = new PdfGrayColor(gray);
                            break;
                        }
                        else if (op == "rg")
                        {
                            double blue;
                            double green;
                            double red;
                            Double.TryParse(operators[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out blue);
                            Double.TryParse(operators[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out green);
                            Double.TryParse(operators[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out red);
                            // Parsed RGB components are scaled from 0..1 to bytes with rounding,
                            // the same way as InteriorColor.
                            result = new PdfRgbColor((byte)(red * 255 + 0.5), (byte)(green * 255 + 0.5), (byte)(blue * 255 + 0.5));
                            break;
                        }
                        else if (op == "k")
                        {
                            double black;
                            double yellow;
                            double magenta;
                            double cyan;
                            // For "k", the four preceding tokens are read in reverse as black,
                            // yellow, magenta and cyan, then passed to the CMYK color in
                            // cyan-first order.
                            Double.TryParse(operators[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out black);
                            Double.TryParse(operators[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out yellow);
                            Double.TryParse(operators[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out magenta);
                            Double.TryParse(operators[i - 4], NumberStyles.Float, CultureInfo.InvariantCulture, out cyan);
                            result = new PdfCmykColor(cyan, magenta, yellow, black);
                            break;
                        }
                        else if (op == "sc")
                        {
                            // For "sc", operands are collected backwards until a token fails to
                            // parse as a number, so the count depends on how many numbers precede
                            // the operator. Insert(0, ...) restores their original order.
                            var comp = new List<double>();
                            for (var j = i - 1; j >= 0; j--)
                            {
                                double c = 0;
                                if (!Double.TryParse(operators[j], out c))
                                {
                                    break;
                                }

                                comp.Insert(0, c);
                            }

                            // A "sc" run of 2 or of more than 4 numbers leaves result null, and
                            // the scan continues toward the start of the string.
                            switch (comp.Count)
                            {
                                case 1:
                                    result = new PdfGrayColor(comp[0]);
                                    break;

                                case 3:
                                    result = new PdfRgbColor((byte)(comp[0] * 255 + 0.5), (byte)(comp[1] * 255 + 0.5), (byte)(comp[2] * 255 + 0.5));
                                    break;

                                case 4:
                                    result = new PdfCmykColor(comp[0], comp[1], comp[2], comp[3]);
                                    break;
                            }
                        }

                        // Stops at the first color found from the end. This check matters only for
                        // the "sc" branch, since the other branches already break.
                        if (result != null)
                        {
                            // found
                            break;
                        }
                    }
                }

                return result;
            }

            set
            {
                // Null is allowed. BuildDefaultAppearance then writes only the font part of DA,
                // and the getter returns null afterwards.
                if (value != null)
                {
                    // text color can be GRAY, RGB or CMYK
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
                    }
                }

                // Text color has no storage of its own: it exists only inside the DA string,
                // combined with the current annotation font.
                UpdateDefaultAppearance(annotationFont, value);
                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the annotation clone node.
        /// </summary>
        /// <value>The annotation clone node.</value>
        internal override PdfStandardRectangle CloneNode { get { return base.CloneNode; } set { base.CloneNode = value; ConnectDevice(); } }

        /// <summary>
        /// Extracts annotation properties from PDF dictionary.
        /// </summary>
        internal override void ExtractRegistry()
        {
            base.ExtractRegistry();
            var fontNameKey = "";
            var fontSize = 0.0;
            string da = PluginInfo.ReduceTreeNode(NavigateConfig);
            if (da != "")
            {
                var operators = da.Split(new char[] { ' ', '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                // The loop does not stop at a match, and it runs from the end toward the start.
                // The Tf nearest the start of DA is therefore the one that remains. For "/Courier
                // 12 Tf 0 0 0 rg", the key becomes "/Courier" and the size 12.
                for (var i = operators.Length - 1; i >= 0; i--)
                {
                    if (operators[i] == "Tf")
                    {
                        if (i - 2 >= 0)
                        {
                            fontNameKey = "/" + operators[i - 2];
                        }

                        Double.TryParse(operators[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                    }
                }
            }

            // With no Tf operator, annotationFont stays unset and Font returns null.
            if (fontNameKey != "")
            {
                var fontDic = PluginInfo.BatchBuildConnection(NavigateConfig, fontNameKey);
                if (fontDic != null)
                {
                    // The font is built from the dictionary found under the key. The size parsed
                    // from DA is applied afterwards, because the DA string is the source of the
                    // size.
                    annotationFont = PdfFont.DisposeConfig(fontDic);
                    if (annotationFont != null)
                    {
                        annotationFont.Size = fontSize;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the DA command and the font resources for specified annotation font and color.
        /// </summary>
        /// <param name="textFont">The PDF font.</param>
        /// <param name="textColor">The color.</param>
        private void UpdateDefaultAppearance(PdfFont textFont, PdfColor textColor)
        {
            // DA is always rewritten, even when the font is null. In that case it holds only the
            // color part, or is empty when the color is null too.
            var da = BuildDefaultAppearance(textFont, textColor);
            NavigateConfig[PdfNames.DA] = new PdfCosString(da);
            if (textFont != null)
            {
                var dr = NavigateConfig[PdfNames.DR] as PdfCosDictionary;
                if (dr == null)
                {
                    dr = new PdfCosDictionary();
                    NavigateConfig[PdfNames.DR] = dr;
                }

                // A new Font dictionary replaces any existing one in DR, so DR ends up listing
                // only this font.
                var fonts = new PdfCosDictionary();
                fonts[textFont.PrintDockingPane] = textFont.RegisterComponent;
                dr[PdfNames.Font] = fonts;
            }
        }

        /// <summary>
        /// Creates DA command for specified annotation font and color.
        /// </summary>
        /// <param name="textFont">The PDF font.</param>
        /// <param name="textColor">The color.</param>
        /// <returns>DA command.</returns>
        private string BuildDefaultAppearance(PdfFont textFont, PdfColor textColor)
        {
            var font = "";
            if (textFont != null)
            {
                // The font part uses the font's PrintDockingPane value as the resource name. The
                // "0.######" format drops trailing zeros, so size 12 becomes "12" and 12.5 becomes
                // "12.5".
                font = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", textFont.PrintDockingPane, textFont.Size);
            }

            var color = "";
            if (textColor != null)
            {
                var comp = textColor.BatchBuildEmulator;
                // The operator follows the component count: one component gives "g", three give
                // "rg" and four give "k". Any other count writes no color. For example, RGB
                // components 1, 0, 0 give "1 0 0 rg ".
                switch (comp.Length)
                {
                    case 1:
                        color = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", comp[0]);
                        break;

                    case 3:
                        color = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", comp[0], comp[1], comp[2]);
                        break;

                    case 4:
                        color = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", comp[0], comp[1], comp[2], comp[3]);
                        break;
                }
            }

            // Both parts end with a space, so the result can be concatenated or followed by more
            // operators directly.
            return font + color;
        }

        /// <summary>
        /// Re-writes the annotation dictionary stream.
        /// </summary>
        internal override void ConnectDevice()
        {
            // Without a rectangle there is nothing to size the appearance from, so no appearance
            // is built. This is also why the constructor's setter calls are harmless.
            if (CloneNode.IsEmpty)
            {
                return;
            }

            var rect = CloneNode;
            int rotation = Rotation;
            double width = rect.Width;
            double height = rect.Height;
            // For quarter turns, width and height are swapped. A 200 by 100 rectangle rotated 90
            // degrees gets a 100 by 200 appearance, which QuoteStream's matrix is set next to in
            // the stream dictionary.
            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                var tmp = width;
                width = height;
                height = tmp;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.BatchBuildConnection();

            var matrix = QuoteStream();
            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            var resourcesDic = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resourcesDic == null)
            {
                resourcesDic = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = resourcesDic;
            }

            // The ProcSet array is replaced on every regeneration, not merged.
            var procSetArray = new PdfCosArray();
            procSetArray.Add(PdfNames.PDF);
            procSetArray.Add(PdfNames.Text);
            procSetArray.Add(PdfNames.ImageC);
            procSetArray.Add(PdfNames.ImageB);
            procSetArray.Add(PdfNames.ImageI);
            resourcesDic[PdfNames.ProcSet] = procSetArray;

            // An opacity in 0..1 (excluding 1) adds an ExtGState named Opacity that sets both
            // stroking (CA) and non-stroking (ca) alpha. "/Opacity gs" is written before any
            // drawing so that it applies to border, background and text.
            if (Opacity < 1 && Opacity >= 0)
            {
                var dic = new PdfCosDictionaryContainer();
                dic[PdfNames.Type] = PdfNames.ExtGState;
                dic[PdfNames.CA] = new PdfCosNumber(Opacity);
                dic[PdfNames.ca] = new PdfCosNumber(Opacity);
                var egs = new PdfCosDictionary();
                egs["/Opacity"] = dic;
                resourcesDic[PdfNames.ExtGState] = egs;
                StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, "/Opacity gs\r\n");
            }

            // The border is drawn first, and its margins come back as left, top, right, bottom.
            // With border width 1 on a 100 wide box, the next call receives x 1 and width 98.
            var bbox = DrawBorder(appearance, false);
            FunctionEditor.BuildSymbol(appearance.Graphics.RemoveIcon.InternalStream, bbox[0], bbox[1], width - bbox[0] - bbox[2], height - bbox[1] - bbox[3], 0);
            FunctionEditor.DisposeEmulator(appearance.Graphics.RemoveIcon.InternalStream);

            // The background is drawn after the border and the inset call, using the whole box.
            var color = InteriorColor;
            if (color != null)
            {
                DrawBackground(appearance, color);
            }

            // Without a font, only border and background are produced, and DA and DR are left as
            // they were.
            if (Font == null)
            {
                return;
            }

            var drDic = NavigateConfig[PdfNames.DR] as PdfCosDictionary;
            if (drDic == null)
            {
                drDic = new PdfCosDictionary();
                NavigateConfig[PdfNames.DR] = drDic;
            }

            // As in UpdateDefaultAppearance, DR's Font dictionary is replaced so it holds only
            // Font. DA is then rebuilt from Font and the color currently parsed from DA.
            var fontsDic = new PdfCosDictionary();
            drDic[PdfNames.Font] = fontsDic;
            fontsDic[Font.PrintDockingPane] = Font.RegisterComponent;

            var da = BuildDefaultAppearance(Font, TextColor);
            NavigateConfig[PdfNames.DA] = new PdfCosString(da);

            var contents = Contents;
            // appearanceFont, when set, is used for drawing as is. Otherwise Font is used, and a
            // TrueType font may be replaced by the result of ttf.CloseFile().
            var font = appearanceFont;
            if (font == null)
            {
                font = Font;
                var ttf = font as PdfTrueTypeFont;
                if (ttf != null)
                {
                    bool usedUniCode = false;
                    // Any character above 255 forces the replacement, as does a false result from
                    // ttf.DisconnectMenuItem.CopyResource for the text.
                    for (var i = 0; i < contents.Length; i++)
                    {
                        if (contents[i] > 255)
                        {
                            usedUniCode = true;
                            break;
                        }
                    }

                    if (usedUniCode || !ttf.DisconnectMenuItem.CopyResource(contents))
                    {
                        font = ttf.CloseFile();
                    }

                    // SortComponent receives the text on whichever font will actually draw it, the
                    // replaced one or the original.
                    font.SortComponent(contents);
                }
            }
            else
            {
                font.SortComponent(contents);
            }

            var fDic = resourcesDic[PdfNames.Font] as PdfCosDictionary;
            if (fDic == null)
            {
                fDic = new PdfCosDictionary();
                resourcesDic[PdfNames.Font] = fDic;
            }

            // The appearance stream's own resources name the drawing font, which may differ from
            // the Font listed in DR and DA.
            fDic[font.PrintDockingPane] = font.RegisterComponent;

            // The text is wrapped in a /Tx marked-content block and a BT/ET text object. The
            // drawing font and color are set first, through a DA-style string built for that font.
            StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, "/Tx BMC\nBT\n");

            var daFont = BuildDefaultAppearance(font, TextColor);
            StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, daFont);
            StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, "\n");

            List<string> lines = null;
            var dx = 0.0;
            var dy = 1.2f;
            var stringLayoutOptions = new PdfStringLayoutOptions();
            stringLayoutOptions.Width = width;
            lines = FormInfo.SearchBuilder(contents, font, stringLayoutOptions);
            // The first baseline is placed one font size below the top of the box. With height 100
            // and size 12, the first Td moves up 88. When the font is taller than the box, the
            // value falls back to 1.
            dx = height - font.Size;
            if (dx < 0)
            {
                dx = 1;
            }

            var dy2 = dx;
            // Lines are laid out against the full appearance width, not the width inside the
            // border.
            var prevTdx = bbox[0] * 2;
            var tdx2 = 0.0;
            for (var i = 0; i < lines.Count; i++)
            {
                // Td is relative, so the horizontal part is the difference from the previous
                // offset. With a border of 1, the first line moves by max(2, 2) = 2, and later
                // lines move by 2 - 2 = 0.
                prevTdx = Math.Max(bbox[0] * 2, 2);
                StreamSite.BatchBuildConnection(appearance.Graphics.RemoveIcon.InternalStream, new double[] { prevTdx - tdx2, dy2 });
                StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, "Td\n");
                // Trailing CR and LF are trimmed before encoding. The encoded bytes are written
                // directly between the Td and Tj operators.
                var buffer = font.ExitImage(lines[i].TrimEnd(new char[] { '\r', '\n' }), false);
                appearance.Graphics.RemoveIcon.InternalStream.Write(buffer, 0, buffer.Length);
                StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, " Tj\n");
                tdx2 = prevTdx;
                // After the first line, each line moves down by the size times 1.2. At size 12
                // that is about 14.4.
                dy2 = -font.Size * dy;
            }

            StreamSite.CheckActivator(appearance.Graphics.RemoveIcon.InternalStream, "ET\nEMC\n");
            // Called only on the path that draws text. The earlier returns at 514 and 455 exit
            // before reaching it.
            appearance.Graphics.CompressAndClose();
        }

        /// <summary>
        /// Draw border rectangle. Returns border rectangle margins.
        /// </summary>
        /// <returns>Array of 4 doubles.</returns>
        private double[] DrawBorder(PdfAnnotationAppearance annotationAppearance, bool option)
        {
            // Nothing is drawn, and the margins stay 0, when the border color is null or the width
            // is 0.
            var bc = BorderColor;
            var bw = BorderWidth;

            var bmargin_left = 0.0;
            var bmargin_top = 0.0;
            var bmargin_right = 0.0;
            var bmargin_bottom = 0.0;

            if (bc != null && bw > 0)
            {
                double width = annotationAppearance.Width;
                double height = annotationAppearance.Height;
                // The corner points are inset by half the line width, so a stroke centered on the
                // path stays inside the box. With width 2 on a 100 wide box, x runs from 1 to 99.
                FunctionEditor.ChangeMenu(annotationAppearance.Graphics.RemoveIcon.InternalStream, bw / 2, bw / 2);
                FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, width - bw / 2, bw / 2);
                FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, width - bw / 2, height - bw / 2);
                FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, bw / 2, height - bw / 2);
                FunctionEditor.AddDomain(annotationAppearance.Graphics.RemoveIcon.InternalStream);
                FunctionEditor.ResolvePciture(annotationAppearance.Graphics.RemoveIcon.InternalStream, bc.ColorSpace.SaveStore);

                // The color's components are taken through the shared doubleBuffer and handed,
                // with the color space, to the call that sets the border color in the stream.
                var colorValue = bc.DetachDockingPane(doubleBuffer, 0);
                FunctionEditor.RebuildPane(annotationAppearance.Graphics.RemoveIcon.InternalStream, bc.ColorSpace, doubleBuffer, 0, colorValue);

                FunctionEditor.CopyResource(annotationAppearance.Graphics.RemoveIcon.InternalStream, bw);
                FunctionEditor.DisableDisk(annotationAppearance.Graphics.RemoveIcon.InternalStream);
                // The margins equal the full line width on every side, not half of it, so content
                // placed inside clears the stroke.
                bmargin_top = bmargin_right = bmargin_bottom = bmargin_left = bw;
            }

            return new double[] { bmargin_left, bmargin_top, bmargin_right, bmargin_bottom };
        }

        /// <summary>
        /// Draws a background rectangle for the annotation.
        /// </summary>
        private void DrawBackground(PdfAnnotationAppearance annotationAppearance, PdfColor fillColor)
        {
            var width = annotationAppearance.Width;
            var height = annotationAppearance.Height;

            // The rectangle spans the whole appearance box from 0,0 to width,height, ignoring the
            // border margins.
            FunctionEditor.ChangeMenu(annotationAppearance.Graphics.RemoveIcon.InternalStream, 0, 0);
            FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, width, 0);
            FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, width, height);
            FunctionEditor.RemoveAspect(annotationAppearance.Graphics.RemoveIcon.InternalStream, 0, height);
            FunctionEditor.AddDomain(annotationAppearance.Graphics.RemoveIcon.InternalStream);
            FunctionEditor.SortComponent(annotationAppearance.Graphics.RemoveIcon.InternalStream, fillColor.ColorSpace.SaveStore);

            // The fill color reaches the stream the same way as the border color in DrawBorder,
            // through doubleBuffer and its color space.
            var colorValue = fillColor.DetachDockingPane(doubleBuffer, 0);
            FunctionEditor.TestDialog(annotationAppearance.Graphics.RemoveIcon.InternalStream, fillColor.ColorSpace, doubleBuffer, 0, colorValue);
            FunctionEditor.DisconnectMenuItem(annotationAppearance.Graphics.RemoveIcon.InternalStream);
        }
    }
}
