/*
 * Regenerates the normal appearance stream of a text box field widget. ConnectDevice sizes the
 * appearance from the widget rectangle, swapping sides for quarter-turn rotations, and draws the
 * frame and, when shown, the comb grid. It registers the font in the field's DR and in the
 * appearance resources and stores the DA string. It then writes the text operators inside a "/Tx"
 * marked-content BT/ET block. A font size of 0 means auto-fit: the size starts at 10, single-line
 * text is scaled to the box, and the widget font's size is set back to 0 afterward. Multiline text
 * is wrapped into lines, comb text is placed one character per cell, and setting Align triggers a
 * rebuild.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents PDF text box field widget annotation.  
    /// </summary>
    public class PdfTextBoxWidget : PdfFieldWidget
    {
        /// <summary>
        /// Constructs empty PdfTextBoxWidget instance.
        /// </summary>
        public PdfTextBoxWidget()
            : base()
        {

        }

        /// <summary>
        /// Constucts PdfTextBoxWidget instance based on passed handler.
        /// </summary>
        /// <param name="handler">COS object handler.</param>
        internal PdfTextBoxWidget(PdfCosDictionary handler)
            : base(handler)
        {

        }

        /// <summary>
        /// The widget's field as a text box field, or null when the field has another type.
        /// </summary>
        internal PdfTextBoxField SplitComponent
        {
            get
            {
                return Field as PdfTextBoxField;
            }
        }

        /// <summary>
        /// Gets or sets the PdfStringHorizontalAlign value for text box widget.
        /// </summary>
        public PdfStringHorizontalAlign Align
        {
            get
            {
                PdfCosDictionary handler = NavigateConfig[PdfNames.Parent] as PdfCosDictionary;

                // -1 marks "no Q entry" while the lookup climbs from the widget through its Parent
                // dictionaries.
                int align = NavigateConfig.AttachControl(PdfNames.Q, -1);

                // The nearest ancestor that defines Q wins; the walk stops at the first value
                // found or at the top of the chain.
                while (align == -1 && handler != null)
                {
                    align = handler.AttachControl(PdfNames.Q, -1);

                    handler = handler[PdfNames.Parent] as PdfCosDictionary;
                }

                // With no Q anywhere in the chain, the value defaults to 0.
                if (align == -1)
                {
                    align = 0;
                }

                return (PdfStringHorizontalAlign)align;
            }

            set
            {
                // Q is written on the widget itself, and the appearance is rebuilt, only when the
                // effective value actually changes.
                if (value != this.Align)
                {
                    NavigateConfig[PdfNames.Q] = new PdfCosNumber((int)value);

                    ConnectDevice();
                }
            }
        }

        internal override void ConnectDevice()
        {
            // An empty rectangle produces no appearance at all.
            if (CloneNode.IsEmpty == true)
            {
                return;
            }

            PdfStandardRectangle appearanceBBox = this.CloneNode;

            int rotation = this.Rotation;

            double width = appearanceBBox.Width;

            double height = appearanceBBox.Height;

            // For rotations of 90 or 270 degrees the sides are swapped; for example, a 100 by 20
            // widget gets a 20 by 100 appearance.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
                    double buffer = width;

                    width = height;

                    height = buffer;

                    break;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);

            this.NormalAppearance.Graphics.BatchBuildConnection();

            PdfCosArray matrix = this.QuoteStream();

            this.appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            this.RebuildAssistant(this.appearance);

            // Four border widths are returned. Entries 0 and 2 are subtracted from the width and
            // entries 1 and 3 from the height, giving the inner area below.
            double[] borderWidths = this.RebuildMenuItem(this.appearance, false);

            FunctionEditor.BuildSymbol(this.appearance.Graphics.RemoveIcon.InternalStream, borderWidths[0], borderWidths[1], width - borderWidths[0] - borderWidths[2], height - borderWidths[1] - borderWidths[3], 0.0d);

            FunctionEditor.DisposeEmulator(this.appearance.Graphics.RemoveIcon.InternalStream);

            double combWidth = 0.0d;

            if (this.SplitComponent.Comb)
            {
                // Each comb cell gets an equal share of the width; for example, a width of 100
                // with MaxLength 5 gives cells 20 wide.
                combWidth = width / this.SplitComponent.MaxLength;

                if (this.SplitComponent.CopyResource["/XFld"] != null && borderWidths[0] > 0)
                {
                    PdfPen gridPen = new PdfPen(this.BorderColor, 1.0d);

                    // Only the inner separators are drawn, at 20, 40, 60 and 80 in that example;
                    // the outer edges come from the border.
                    for (int i = 1; i < this.SplitComponent.MaxLength; ++i)
                    {
                        this.appearance.Graphics.DrawLine(gridPen, i * combWidth, 0, i * combWidth, height);
                    }
                }
            }

            // Without a font, the appearance keeps only the frame drawn above and no text.
            if (this.Font == null)
            {
                return;
            }

            PdfCosDictionary dr = null;

            dr = NavigateConfig[PdfNames.DR] as PdfCosDictionary;

            if (dr == null)
            {
                dr = new PdfCosDictionary();
                NavigateConfig[PdfNames.DR] = dr;
            }

            // A fresh Font dictionary replaces any existing one, so DR ends up listing only the
            // widget font.
            PdfCosDictionary fonts = new PdfCosDictionary();
            dr[PdfNames.Font] = fonts;
            fonts[this.Font.PrintDockingPane] = this.Font.RegisterComponent;

            string cmd = this.ExtractCommand(this.Font, this.TextColor);

            this.NavigateConfig[PdfNames.DA] = new PdfCosString(cmd);

            // The appearance font is preferred; otherwise the widget font is used. A TrueType
            // widget font is swapped for the CloseFile result when the text has a character above
            // 255 or when its CopyResource check on the text returns false.
            PdfFont usedFont = this.appearanceFont;

            string text = this.SplitComponent.Text != null ? this.SplitComponent.Text : "";

            if (usedFont == null)
            {
                usedFont = this.Font;

                PdfTrueTypeFont ttf = usedFont as PdfTrueTypeFont;

                if (ttf != null)
                {
                    bool unicode = false;

                    for (int t = 0; t < text.Length; ++t)
                    {
                        if (text[t] > 255)
                        {
                            unicode = true;

                            break;
                        }
                    }

                    if (unicode == true || ttf.DisconnectMenuItem.CopyResource(text) == false)
                    {
                        usedFont = ttf.CloseFile();

                        usedFont.SortComponent(text);
                    }
                }
            }
            else
            {
                usedFont.SortComponent(text);
            }

            // The appearance's Resources and Font dictionaries are created when missing, so the
            // font used below can always be registered.
            PdfCosDictionary resources = this.appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary();
                this.appearance.ContentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary usedFonts = resources[PdfNames.Font] as PdfCosDictionary;

            if (usedFonts == null)
            {
                usedFonts = new PdfCosDictionary();
                resources[PdfNames.Font] = usedFonts;
            }

            usedFonts[usedFont.PrintDockingPane] = usedFont.RegisterComponent;

            PdfCosArray procset = new PdfCosArray();

            procset.Add(PdfNames.PDF);
            procset.Add(PdfNames.Text);
            procset.Add(PdfNames.ImageC);
            procset.Add(PdfNames.ImageB);
            procset.Add(PdfNames.ImageI);

            resources[PdfNames.ProcSet] = procset;

            // Opens the marked-content block and the text object, with fill rendering and zero
            // character spacing.
            StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "/Tx BMC\nBT\n0 Tr\n0 Tc\n");

            string cmd2 = this.ExtractCommand(usedFont, this.TextColor);

            // A widget font size of 0 selects auto-fit; sizing starts from 10.
            bool autoFit = this.Font.Size == 0.0d;

            if (autoFit)
            {
                usedFont.Size = 10.0d;

                if (this.SplitComponent.Multiline == false)
                {
                    if (text != "")
                    {
                        double stringWidth = usedFont.RebuildPane(text);

                        // Single-line text is scaled to the width minus 4. For example, width 104
                        // and a string 200 wide at size 10 gives a ratio of 0.5 and size 5, with 4
                        // as the floor.
                        double sizeRatio = (width - 4.0d) / stringWidth;

                        usedFont.Size = usedFont.Size * sizeRatio;

                        if (usedFont.Size < 4.0d)
                        {
                            usedFont.Size = 4.0d;
                        }

                        double totalHeight = (usedFont.Metrics.BoundingBox.URY - usedFont.Metrics.BoundingBox.LLY) * usedFont.Size / 1000.0d;

                        // If the glyph box height reaches the widget height, the size is cut to
                        // 80% of it. With a box of 1000 units, size 30 and height 20, the glyph
                        // height is 30, so the size becomes 30 * 16 / 30 = 16.
                        if (totalHeight >= height)
                        {
                            usedFont.Size = usedFont.Size * (0.8d * height) / totalHeight;
                        }
                    }
                }

                // The text state command is rebuilt so it carries the auto-fitted size.
                cmd2 = this.ExtractCommand(usedFont, this.TextColor);
            }

            StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, cmd2);

            StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "\n");

            // The form counts as XFA when its dictionary has an XFA entry.
            bool isXfa = (this.Field.Form != null ? this.Field.Form.CosDictionary[PdfNames.XFA] : null) != null;

            List<string> lines = null;

            double posY = 0;

            // Lines are spaced at 1.2 times the font size.
            double lineSpacingRatio = 1.2f;

            if (this.SplitComponent.Multiline == true)
            {
                PdfStringLayoutOptions sl = new PdfStringLayoutOptions();

                if (this.Field.Form == null || this.Field.Form.FormFillOptions.PaddingForMultilineTextBoxFields)
                {
                    sl.Width = width - 4.0d;
                }
                else
                {
                    sl.Width = width - 4.0d;
                }

                // Words too long for the line width are broken so no line overflows horizontally.
                sl.ForceLongWordsWrap = true;

                lines = FormInfo.SearchBuilder(text, usedFont, sl);

                if (isXfa == false)
                {
                    if (this.Field.Form == null || this.Field.Form.FormFillOptions.PaddingForMultilineTextBoxFields)
                    {
                        // The first baseline sits one spaced line below the top, with 2 units of
                        // padding; for example, height 100 and size 10 gives 100 - 2 - 12 = 86.
                        posY = height - 2.0d - usedFont.Size * lineSpacingRatio;
                    }
                    else
                    {
                        posY = height - usedFont.Size;
                    }
                }
                else
                {
                    posY = height - 1.0d - usedFont.BatchBuildTemplate;
                }
            }
            else
            {
                lines = new List<string>();

                lines.Add(text);

                // A single line is centered vertically.
                posY = (height - usedFont.BatchBuildTemplate) / 2.0d;

                if (usedFont.Metrics != null)
                {
                    double descent = -usedFont.Size * usedFont.Metrics.Descent / 1000.0d;

                    // If the descender would cross the bottom, the baseline is raised to the
                    // descent. If ascent plus descent exceeds the height, the height is split in
                    // proportion; for example, height 10, ascent 8 and descent 4 gives 10 * 4 / 12
                    // ≈ 3.33.
                    if (descent > posY)
                    {
                        posY = descent;

                        double ascent = usedFont.Size * usedFont.Metrics.Ascent / 1000.0d;

                        if (ascent + descent > height)
                        {
                            posY = height * descent / (ascent + descent);
                        }
                    }
                }
            }

            // A negative baseline is clamped to 1 so the text starts inside the box.
            if (posY < 0)
            {
                posY = 1;
            }

            double firstLineOffsetOutside = posY;

            double offsetX = borderWidths[0] * 2;

            // Td moves relative to the previous line's start, so the previous X is kept here and
            // subtracted.
            double k1 = 0.0d;

            if (this.SplitComponent.Comb == false)
            {
                for (int i = 0; i < lines.Count; ++i)
                {
                    switch (this.Align)
                    {
                        case PdfStringHorizontalAlign.Left:
                        case PdfStringHorizontalAlign.Justified:
                            // Left and justified text start at twice the left border width, with
                            // at least 2 units.
                            offsetX = Math.Max(borderWidths[0] * 2, 2.0d);
                            break;

                        case PdfStringHorizontalAlign.Center:
                            offsetX = (width - usedFont.RebuildPane(lines[i])) / 2.0d;
                            break;

                        case PdfStringHorizontalAlign.Right:
                            // Right-aligned text ends 2 units inside the right border.
                            offsetX = width - (borderWidths[2] + 2.0d) - usedFont.RebuildPane(lines[i]);
                            break;
                    }

                    // The first line moves to its absolute position; each later line moves down by
                    // one spaced line.
                    StreamSite.BatchBuildConnection(this.appearance.Graphics.RemoveIcon.InternalStream, new double[] { offsetX - k1, firstLineOffsetOutside });

                    StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "Td\n");

                    // Trailing CR and LF are removed before the line is encoded with the font.
                    byte[] bytes = usedFont.ExitImage(lines[i].TrimEnd(new char[] { '\r', '\n' }), false);

                    this.appearance.Graphics.RemoveIcon.InternalStream.Write(bytes, 0, bytes.Length);

                    StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, " Tj\n");

                    k1 = offsetX;

                    firstLineOffsetOutside = -usedFont.Size * lineSpacingRatio;
                }
            }
            else
            {
                int start = 0;

                // Text starts at cell 0 unless Align is Right, which shifts it to the last cells;
                // for example, MaxLength 5 with "ab" starts at cell 3.
                switch (this.Align)
                {
                    case PdfStringHorizontalAlign.Left:
                        start = 0;
                        break;

                    case PdfStringHorizontalAlign.Right:
                        start = this.SplitComponent.MaxLength - text.Length;
                        break;
                }

                double curOffset = 0.0d;

                for (int i = 0; i < text.Length; ++i)
                {
                    string str = this.SplitComponent.Text.Substring(i, 1);

                    double strWidth = usedFont.RebuildPane(str);

                    // Each character is centered in its cell; for example, cell 3 of width 20 and
                    // a glyph 6 wide gives 60 + 7 = 67.
                    offsetX = (start + i) * combWidth + (combWidth - strWidth) / 2;

                    // The move is relative to the previous character's position, and only the
                    // first move has a vertical component.
                    double goX = offsetX - curOffset;

                    StreamSite.BatchBuildConnection(this.appearance.Graphics.RemoveIcon.InternalStream, new double[] { goX, firstLineOffsetOutside });

                    StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "Td\n");

                    byte[] bytes = usedFont.ExitImage(text.Substring(i, 1), false);

                    this.appearance.Graphics.RemoveIcon.InternalStream.Write(bytes, 0, bytes.Length);

                    StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, " Tj\n");

                    curOffset = offsetX;

                    firstLineOffsetOutside = 0.0d;
                }
            }

            if (autoFit == true)
            {
                // The widget font's size is set back to 0 only when that same object was resized,
                // so auto-fit still applies next time.
                if (object.ReferenceEquals(this.Font, usedFont) == true)
                {
                    this.Font.Size = 0.0d;
                }
            }

            // Closes the text object and the marked-content block opened earlier.
            StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "ET\nEMC\n");

            this.appearance.Graphics.CompressAndClose();
        }
    }
}
