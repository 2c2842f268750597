using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF TrueType font.
    /// </summary>
    public class PdfTrueTypeFont
        : PdfFont
    {
        // OTF font
        private OtfFont otfFont;

        // parser settings
        internal CommandSettings propStoreHeader;

        // glyph widths
        private ushort[] glyphWidths;

        // enable text copy
        protected bool enableTextCopy;

        // font is supported
        private bool isSupported;

        // font name
        private string fontName;

        /// <summary>
        /// Create PdfTrueTypeFont
        /// </summary>
        internal PdfTrueTypeFont(PdfCosDictionary fontDictionary, bool loadFontFile)
        {
            // save font
            RegisterComponent = fontDictionary;
            // get font descriptor
            var descriptor = this.RegisterComponent[PdfNames.FontDescriptor] as PdfCosDictionary;
            // test font descriptor
            if (descriptor != null)
            {
                // get font file 2
                var fontFile = descriptor[PdfNames.FontFile2] as PdfCosStream;
                // The embedded font program is parsed only when the caller asks for it; otherwise
                // the name comes from /BaseFont with any subset tag before the first '+' removed,
                // so "ABCDEF+Arial" becomes "Arial".
                if (fontFile != null && loadFontFile)
                {
                    // create font parser
                    var parser = new OtfStreamParser(fontFile.DecodedStream, 0, null);
                    // load font
                    this.otfFont = parser.LoadFont();
                    // save font name
                    this.fontName = this.otfFont.FontName;
                }
                else
                {
                    // save font name
                    this.fontName = fontDictionary.ExtractRegistry("/BaseFont", "/").Substring(1);
                    // 1-st plus symbol index
                    var plusIndex = this.fontName.IndexOf("+");
                    // test plus
                    if (plusIndex != -1)
                    {
                        // remove prefix
                        this.fontName = this.fontName.Substring(plusIndex + 1);
                    }
                }
            }
            // get encoding name
            var encodingName = fontDictionary[PdfNames.Encoding] as PdfCosName;
            // test encoding
            if (encodingName == null)
            {
                // /Encoding may be a name or a dictionary; for a dictionary only its /BaseEncoding
                // is used, and with neither the encoding is looked up by an empty name.
                var encodingDictionary = fontDictionary[PdfNames.Encoding] as PdfCosDictionary;
                if (encodingDictionary != null)
                {
                    encodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
                }
            }
            // get name
            var name = (encodingName != null) ? encodingName.Value : "";
            // create encoding
            this.encoding = PdfEncoding.EnableToolbox(name);
            // enable text copy
            this.enableTextCopy = true;
            // load font metrics
            this.LoadMetrics();
        }

        /// <summary>
        /// Create PdfTrueTypeFont by file
        /// </summary>
        internal PdfTrueTypeFont(string path, int index, double size, bool embed, bool unicode, CommandSettings settings)
        {
            // open file
            using (var stream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                // load font
                this.InitializeFont(stream, index, size, embed, unicode, settings);
            }
        }

        /// <summary>
        /// Create PdfTrueTypeFont by stream
        /// </summary>
        internal PdfTrueTypeFont(Stream stream, int index, double size, bool embed, bool unicode, CommandSettings settings)
        {
            // The stream is left open here; the caller keeps ownership of it, unlike the path
            // constructor, which disposes its own file stream.
            this.InitializeFont(stream, index, size, embed, unicode, settings);
        }

        /// <summary>
        /// Create PdfTrueTypeFont by font. Creates a new subset.
        /// </summary>
        internal PdfTrueTypeFont(PdfTrueTypeFont font)
        {
            // save font size
            this.Size = font.Size;
            // save font
            this.otfFont = font.ToggleDatabase;
            // save font dictionary
            this.RegisterComponent = font.RegisterComponent;
            // save font metrics
            this.fontMetrics = font.fontMetrics;
            // save encoding
            this.encoding = font.DisconnectMenuItem;
            // save other options
            this.enableTextCopy = font.enableTextCopy;
        }

        /// <summary>
        /// Get OTF font.
        /// </summary>
        internal OtfFont ToggleDatabase
        {
            // May be null for a font read from a document without its font program loaded; every
            // OTF-based path below checks for that first.
            get
            {
                // return result
                return this.otfFont;
            }
            set
            {
                // save font
                this.otfFont = value;
            }
        }

        /// <summary>
        /// If true then font contains kerning data.
        /// </summary>
        internal override bool UpdateCondition => (this.propStoreHeader == null || !this.propStoreHeader.SearchBuilder || this.otfFont == null) ? false : this.otfFont.Tables.ContainsKey(OtfTableTag.Kern);

        /// <summary>
        /// Get or set is PDF OTF font is supported.
        /// </summary>
        internal bool AddDomain
        {
            get
            {
                // return result
                return this.isSupported;
            }
            // The flag can only ever be cleared: once false, later sets are ignored. Clearing it
            // also removes the subset tag from /BaseFont and copies the result into /Name.
            set
            {
                // test is font supported
                if (this.isSupported)
                {
                    // save value
                    this.isSupported = value;
                    // save value
                    this.otfFont.BatchBuildTemplate = this.isSupported;
                    // test is font supported
                    if (!this.isSupported)
                    {
                        // get font name
                        var baseFont = this.RegisterComponent.ExtractRegistry("/BaseFont", "");
                        // subset tag index
                        var plusIndex = baseFont.IndexOf("+");
                        // test index
                        if (plusIndex >= 0)
                        {
                            // The leading '/' is put back because the '+' search ran on the full
                            // name string, and the text after '+' lost it.
                            baseFont = "/" + baseFont.Substring(plusIndex + 1);
                        }
                        // save font base name
                        this.RegisterComponent[PdfNames.BaseFont] = new PdfCosName(baseFont);
                        // save font name
                        this.RegisterComponent[PdfNames.Name] = new PdfCosName(baseFont);
                    }
                }
            }
        }

        /// <summary>
        /// Get ascent in 1000 EM.
        /// </summary>
        internal override double BatchBuildTemplate
        {
            get
            {
                // 750 per 1000 em is the fallback when the descriptor gives neither a non-negative
                // /Ascent nor a non-negative /CapHeight.
                double ascent = 750;
                PdfCosDictionary descriptor = null;
                // A simple TrueType font keeps its descriptor on itself; otherwise it lives on the
                // first descendant font, and a missing entry there throws.
                if (this.QuoteNode)
                {
                    descriptor = this.RegisterComponent[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                else
                {
                    var parent = this.RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray;
                    descriptor = parent[0] as PdfCosDictionary;
                    descriptor = descriptor[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                ascent = descriptor.OpenMemory("/Ascent", -1);
                if (ascent < 0)
                {
                    ascent = descriptor.OpenMemory("/CapHeight", -1);
                    if (ascent < 0)
                    {
                        ascent = 750;
                    }
                }

                // Descriptor values are in thousandths of the font size, so an ascent of 800 at
                // size 12 gives 9.6.
                return this.Size * ascent / 1000;
            }
        }

        /// <summary>
        /// Get line height.
        /// </summary>
        internal override double EnableToolbox
        {
            get
            {
                double height = this.Size;
                // Descent is usually negative, so its absolute value is added to get the full em
                // box height.
                double emHeight = this.fontMetrics.Ascent + Math.Abs(this.fontMetrics.Descent);
                // The font size alone is the line height unless ascent plus descent goes past
                // 1000; for example 1100 at size 10 gives 11.
                if (emHeight > 1000)
                {
                    height = emHeight / 1000 * this.Size;
                }
                return height;
            }
        }

        /// <summary>
        /// True only for a simple /TrueType subtype; composite fonts take the glyph-id hex paths in
        /// the encoding methods.
        /// </summary>
        internal override bool QuoteNode => this.RegisterComponent.ExtractRegistry("/Subtype", "") == "/TrueType";

        /// <summary>
        /// Get font name.
        /// </summary>
        public string Name => this.fontName;

        /// <summary>
        /// Load font from stream
        /// </summary>
        private void InitializeFont(Stream stream, int index, double size, bool embed, bool unicode, CommandSettings settings)
        {
            // get font size
            this.Size = size;
            // save preferences
            this.propStoreHeader = settings;
            // add tags
            var tags = OtfParser.handler;
            // Extra tables asked for by the settings are appended to the default tag list so the
            // parser also loads them; duplicates with the defaults are not removed.
            if (settings != null)
            {
                var extraTags = settings.RemoveIcon();
                if (extraTags.Length != 0)
                {
                    var allTags = new OtfTableTag[tags.Length + extraTags.Length];
                    Array.Copy(tags, allTags, tags.Length);
                    Array.Copy(extraTags, 0, allTags, tags.Length, extraTags.Length);
                    tags = allTags;
                }
            }
            // create font parser
            var parser = new OtfStreamParser(stream, index, tags);
            // test prefs
            if (settings == null)
            {
                // Settings are defaulted only after the parser is built, so a null argument adds
                // no extra tags and leaves the font with no stored settings, which turns kerning
                // off.
                settings = new CommandSettings();
            }
            // load opentype font
            this.otfFont = parser.SearchBuilder(settings, unicode);
            // initialize from opentype font
            this.InitializeFromOtf(embed, unicode);
        }

        /// <summary>
        /// Initialize from OTF font
        /// </summary>
        private void InitializeFromOtf(bool embed, bool unicode)
        {
            // save results
            this.isSupported = true;
            // enable text copy
            this.enableTextCopy = true;
            // save encoding
            this.encoding = StoreSettings.SaveStore;
            // save font name
            this.fontName = this.otfFont.FontName;
            // save arg
            this.RegisterComponent = this.otfFont.GetDescendantFontMetric(embed, unicode);
            // load font metrics
            this.LoadMetrics();
        }

        /// <summary>
        /// Load font metrics
        /// </summary>
        private void LoadMetrics()
        {
            // create widths
            this.LoadWidths();

            // get font descriptor
            var descriptor = this.RegisterComponent[PdfNames.FontDescriptor] as PdfCosDictionary;
            // Composite fonts have no descriptor of their own, so the first descendant font's
            // descriptor is used instead.
            if (descriptor == null)
            {
                var descendantFonts = this.RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts != null)
                {
                    var descendantFont = descendantFonts[0] as PdfCosDictionary;
                    if (descendantFont != null)
                    {
                        descriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
                    }
                }
            }

            // With no descriptor anywhere, fontMetrics keeps its previous value, which may be
            // null.
            if (descriptor != null)
            {
                // get font name
                var name = OutlineResolver.SplitMenu(descriptor.ExtractRegistry("/FontName", "/").Substring(1));
                // get font bbox
                var bbox = descriptor[PdfNames.FontBBox] as PdfCosArray;
                // A missing /FontBBox becomes four zeros so the metrics always get a box.
                if (bbox == null)
                {
                    bbox = new PdfCosArray(new double[4]);
                }
                // get ascent
                var ascent = descriptor.OpenMemory("/Ascent", 0);
                // get descent
                var descent = descriptor.OpenMemory("/Descent", 0);
                // get leading
                var leading = descriptor.OpenMemory("/Leading", 0);
                // get cap height
                var capHeight = descriptor.OpenMemory("/CapHeight", 0);
                // get Xheight
                var xHeight = descriptor.OpenMemory("/XHeight", 0);
                // get stem V
                var stemV = descriptor.OpenMemory("/StemV", 0);
                // get stem H
                var stemH = descriptor.OpenMemory("/StemH", 0);
                // get Avg Width
                var avgWidth = descriptor.OpenMemory("/AvgWidth", 0);
                // get Max Width
                var maxWidth = descriptor.OpenMemory("/MaxWidth", 0);

                // save font metrics
                this.fontMetrics = new PdfFontMetrics(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bbox.ExtractXmlFile());
            }
        }

        /// <summary>
        /// Create widths
        /// </summary>
        private void LoadWidths()
        {
            // create new glyph widths
            var ranges = new List<ushort>();
            // create widths
            PdfCosArray cidWidths = null;
            // Widths are stored as flat triples (first code, last code, width); ShowBitmap walks
            // them three at a time.
            PdfCosNumber defaultWidth = null;

            // get widths
            var widths = this.RegisterComponent[PdfNames.Widths] as PdfCosArray;
            // /W and /DW are read only when there is no simple /Widths array, so a simple font
            // never falls back to them.
            if (widths == null)
            {
                // get descendant font
                var descendantFonts = this.RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts != null)
                {
                    // get parent dictionary
                    var descendantFont = descendantFonts[0] as PdfCosDictionary;
                    if (descendantFont != null)
                    {
                        // get widths
                        cidWidths = descendantFont[PdfNames.W] as PdfCosArray;

                        // get default width
                        defaultWidth = descendantFont[PdfNames.DW] as PdfCosNumber;
                    }
                }
            }

            // test widths
            if (widths != null)
            {
                // get 1-st char
                int charCode = this.RegisterComponent.AttachControl("/FirstChar", 0);
                // sort widths
                for (int i = 0; i < widths.Length; i++)
                {
                    // get width
                    var width = widths.GetElementAsNumber(i);
                    // add range
                    ranges.Add((ushort)charCode);
                    // add range
                    ranges.Add((ushort)charCode);
                    // add glyph width
                    ranges.Add((ushort)width);
                    // next char code
                    charCode++;
                }

            }
            else if (cidWidths != null)
            {
                // create sub array
                PdfCosArray subArray = null;
                // get range array length
                var length = cidWidths.Length;
                // sort each element in widths array
                var index = 0;
                // A /W entry is either "c [w1 w2 ...]", one width per code starting at c, or
                // "cFirst cLast w", one width for the whole range; the index steps by 2 or 3 to
                // match.
                while (index < length)
                {
                    // get char code
                    var firstCode = (ushort)cidWidths.GetElementAsNumber(index);
                    // get possible sub array
                    subArray = cidWidths[index + 1] as PdfCosArray;
                    // test range
                    if (subArray != null)
                    {
                        // get range array length
                        var subLength = subArray.Length;
                        // sort each element
                        ushort offset, width;
                        // Each width in the sub array becomes a one-code triple; for example 10
                        // [500 600] gives (10,10,500) and (11,11,600).
                        for (offset = 0; offset < subLength; offset++)
                        {
                            // get glyph width
                            width = (ushort)subArray.GetElementAsNumber(offset);
                            // add char
                            ranges.Add((ushort)(firstCode + offset));
                            // add char
                            ranges.Add((ushort)(firstCode + offset));
                            // add glyph width
                            ranges.Add(width);
                        }
                        // skip item
                        index += 2;
                    }
                    else
                    {
                        // get char code
                        var lastCode = (ushort)cidWidths.GetElementAsNumber(index + 1);
                        // get width
                        var width = (ushort)cidWidths.GetElementAsNumber(index + 2);
                        // add char
                        ranges.Add(firstCode);
                        // add char
                        ranges.Add(lastCode);
                        // add glyph width
                        ranges.Add(width);
                        // skip triplet
                        index += 3;
                    }
                }
            }
            else if (defaultWidth != null)
            {
                // add char
                ranges.Add((ushort)0);
                // add char
                ranges.Add((ushort)65535);
                // add glyph width
                ranges.Add((ushort)(defaultWidth.Value));
            }

            // fix widths
            this.glyphWidths = ranges.ToArray();
        }

        /// <summary>
        /// Close file.
        /// </summary>
        internal PdfTrueTypeFont CloseFile()
        {
            // create new file
            var result = this;
            // test font
            if (this.otfFont == null)
            {
                // get font descriptor
                var descriptor = this.RegisterComponent[PdfNames.FontDescriptor] as PdfCosDictionary;
                // The font program is taken from /FontFile2 when present; otherwise it is loaded
                // through OtfParser by font name.
                if (descriptor != null)
                {
                    // get font file 2
                    var fontFile = descriptor[PdfNames.FontFile2] as PdfCosStream;
                    if (fontFile != null)
                    {
                        // create font parser
                        var parser = new OtfStreamParser(fontFile.DecodedStream, 0, null);
                        // load font
                        this.otfFont = parser.LoadFont();
                    }
                    else
                    {
                        // load font stream
                        var stream = OtfParser.RemoveIcon(this.PrintDockingPane, 0);
                        // test stream
                        if (stream != null)
                        {
                            // create OTF font parser
                            var parser = new OtfStreamParser(stream);
                            // load font
                            this.otfFont = parser.LoadFont();
                            // reset
                            stream = null;
                        }
                    }
                }
            }
            // test is font changed
            if (this.otfFont != null)
            {
                // create new font
                result = new PdfTrueTypeFont(this.RegisterComponent, false);
                // save font
                result.otfFont = this.otfFont;
                // save info
                result.RegisterComponent = this.otfFont.GetDescendantFontMetric(true, true);
                // save size
                result.Size = this.Size;
                // load font metrics
                result.LoadMetrics();
            }
            // return new font
            return result;
        }

        /// <summary>
        /// Get width for specifies char codes array in document units.
        /// </summary>
        internal override double RebuildPane(string text)
        {
            // Kerning-aware measuring is used only when kerning was asked for in the settings and
            // the font has a kern table; otherwise the base class measures.
            if (this.UpdateCondition)
            {
                // create width
                double width = 0;
                // enable font
                if (text != null)
                {
                    // test string length
                    if (text.Length == 1)
                    {
                        // A single character has no pair to kern, so only its own width is taken.
                        width = this.ShowBitmap(text[0]);
                    }
                    else
                    {
                        // get code
                        var previous = this.otfFont.CharacterToGlyphID(text[0]);
                        // add width
                        width = this.otfFont.GetAdvanceWidth(previous);
                        // Each pair adds the kern value between the previous and current glyph, so
                        // text of n characters adds n-1 kern values.
                        for (int i = 1; i < text.Length; i++)
                        {
                            // get 2-nd code
                            var current = this.otfFont.CharacterToGlyphID(text[i]);
                            // add width
                            width += this.otfFont.GetAdvanceWidth(current);
                            // get kerning
                            var kerning = this.otfFont.GetKerning(previous, current);
                            // add kerning
                            width += kerning;
                            // save code
                            previous = current;
                        }
                    }
                }
                // Bold italic text gets a fixed extra of 3.9% of the font size; for example size
                // 10 adds 0.39.
                double extra = 0;
                if (Bold == true && Italic == true)
                {
                    extra = (this.Size / 10) * 0.39;
                }
                // return width
                return (width * this.Size) / 1000 + extra;
            }
            else
            {
                // get base width
                return base.RebuildPane(text);
            }
        }

        /// <summary>
        /// Encode string to char codes
        /// </summary>
        public override byte[] EncodeString(string text)
        {
            // test text
            if (text == null)
            {
                // EncodeString rejects null text, while the other encoding methods do not check
                // for it.
                throw new ArgumentNullException("text");
            }
            // create result
            byte[] result = null;
            // test is TrueType
            if (this.QuoteNode)
            {
                // prepare text
                text = this.ResolvePciture(text);
                // write text
                result = StoreSettings.SaveStore.SplitProject(text);
            }
            else
            {
                // TrueType OTF font
                if (this.otfFont != null)
                {
                    // create array
                    result = new byte[text.Length * 2];
                    // get char codes
                    for (int i = 0; i < text.Length; i++)
                    {
                        // get char code
                        var code = this.otfFont.CharacterToGlyphID(text[i]);
                        // test char code
                        if (code >= 0)
                        {
                            // save char code high byte
                            result[(2 * i) + 0] = (byte)((code >> 8) & 0xFF);
                            // save char code low byte
                            result[(2 * i) + 1] = (byte)(code & 0xFF);

                        }
                    }
                }
                else
                {
                    // just encode
                    result = this.encoding.SplitProject(text);
                }
            }
            // return result
            return result;
        }

        /// <summary>
        /// Encode text to glyphs
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="kerning">Apply kerning.</param>
        internal override byte[] ExitImage(string text, bool kerning)
        {
            // create result
            byte[] result = null;
            // test is TrueType
            if (this.QuoteNode)
            {
                // Simple TrueType text is written as a literal string in parentheses; composite
                // text is written below as a hex string of two-byte glyph ids.
                text = '(' + this.ResolvePciture(text) + ')';
                result = this.encoding.SplitProject(text);
            }
            else
            {
                // page stream
                StringBuilder page = new StringBuilder("<");
                // TrueType OTF font
                if (this.otfFont != null)
                {
                    // convert text to char codes
                    int[] codes = this.JoinPackage(text);
                    // test is kerning needed
                    if (kerning == true && codes.Length > 1)
                    {
                        // get glyph id
                        var previous = this.otfFont.GetGlyphID(codes[0]);
                        // Glyph ids are written as two hex bytes, high byte first, so 300 becomes
                        // "012C".
                        page.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (previous >> 8) & 0xFF, previous & 0xFF);
                        // test 2-nd char
                        for (int i = 1; i < codes.Length; i++)
                        {
                            // get glyph id
                            var current = this.otfFont.GetGlyphID(codes[i]);
                            // kerning
                            var adjustment = this.otfFont.GetKerning(previous, current);
                            // test
                            if (adjustment != 0)
                            {
                                // Kerning is written between the hex runs as a TJ number with its
                                // sign flipped, since a positive TJ value moves the next glyph
                                // left.
                                page.AppendFormat(CultureInfo.InvariantCulture, ">{0:0.####}<", -adjustment);
                            }
                            // add glyph id
                            page.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (current >> 8) & 0xFF, current & 0xFF);
                            // save id
                            previous = current;
                        }
                    }
                    else
                    {
                        // convert text to glyph ids
                        for (int i = 0; i < codes.Length; i++)
                        {
                            // get id
                            var glyph = this.otfFont.GetGlyphID(codes[i]);
                            // test glyph
                            if (glyph >= 0)
                            {
                                // add glyph
                                page.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xFF, glyph & 0xFF);
                            }
                        }
                    }
                }
                else
                {
                    // convert text to encoding
                    result = this.encoding.SplitProject(text);
                    // write encoded bytes
                    for (int i = 0; i < result.Length; i++)
                    {
                        // With no OTF font loaded, the bytes of the font encoding are written one
                        // hex byte each inside the same brackets.
                        page.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", result[i]);
                    }
                }
                // close string
                page.Append(">");
                // write text
                result = StoreSettings.SaveStore.SplitProject(page.ToString());
            }
            // return result
            return result;
        }

        /// <summary>
        /// Writes given glyph ids straight as a hex string, dropping negative ids, with no lookup
        /// or kerning.
        /// </summary>
        internal byte[] RebuildMethod(int[] glyphs)
        {
            // page stream
            StringBuilder page = new StringBuilder("<");
            // write glyph ids
            for (int i = 0; i < glyphs.Length; i++)
            {
                // get id
                var glyph = glyphs[i];
                // test glyph
                if (glyph >= 0)
                {
                    // add glyph
                    page.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xFF, glyph & 0xFF);
                }
            }
            // close string
            page.Append(">");
            // write text
            return StoreSettings.SaveStore.SplitProject(page.ToString());
        }

        /// <summary>
        /// Encode text to glyphs with word spacing
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="width">Width.</param>
        /// <param name="align">Align.</param>
        internal override byte[] DisposeEmulator(string text, double width, bool align)
        {
            // create result
            byte[] preview = null;
            // test is TrueType
            if (this.QuoteNode)
            {
                // The align flag is not passed on for simple TrueType fonts; the base class always
                // gets false.
                preview = base.DisposeEmulator(text, width, false);
            }
            else
            {
                // get spaces count
                var spaces = 0;
                int i;
                for (i = 0; i < text.Length; i++)
                {
                    // test space
                    if (text[i] == ' ')
                    {
                        spaces += 1;
                    }
                }
                // add word space to words
                // x = ((W - w) * 1000) / (c * f)
                var wordSpace = "";
                // The space adjustment is (W - w) * 1000 / (spaces * size); for example 10 units
                // of slack, 4 spaces and size 10 give 250 per space.
                if (spaces > 0)
                {
                    // A negative value, when the text is wider than the target, makes spaces
                    // narrower; with no spaces nothing is added.
                    var spacing = (1000 * (width - this.RebuildPane(text))) / spaces / this.Size;
                    wordSpace = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", spacing);
                }
                // page stream
                StringBuilder start = new StringBuilder("<");
                // align
                if (align == true && text.Length > 1)
                {
                    // code
                    var previous = this.otfFont.CharacterToGlyphID(text[0]);
                    // add code
                    start.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (previous >> 8) & 0xFF, previous & 0xFF);
                    // add code
                    for (i = 1; i < text.Length; i++)
                    {
                        // get 2-nd code
                        var current = this.otfFont.CharacterToGlyphID(text[i]);
                        // get kerning
                        var kerning = this.otfFont.GetKerning(previous, current);
                        // test kerning
                        if (kerning != 0)
                        {
                            // write kerning
                            start.AppendFormat(CultureInfo.InvariantCulture, ">{0:0.####}<", -kerning);
                        }
                        // test char
                        if (text[i] == ' ')
                        {
                            // write space
                            start.Append(wordSpace);
                        }
                        // write code
                        start.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (current >> 8) & 0xFF, current & 0xFF);
                        // save code
                        previous = current;
                    }
                }
                else
                {
                    // write text
                    for (i = 0; i < text.Length; i++)
                    {
                        // test char
                        if (text[i] == ' ')
                        {
                            // write space
                            start.Append(wordSpace);
                        }
                        // get code
                        var code = this.otfFont.CharacterToGlyphID(text[i]);
                        // security
                        if (code == -1) code = 0;
                        // write code
                        start.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (code >> 8) & 0xFF, code & 0xFF);
                    }
                }
                // close string
                start.Append(">");
                // write text
                preview = StoreSettings.SaveStore.SplitProject(start.ToString());
            }
            // return result
            return preview;
        }

        /// <summary>
        /// Fill cache.
        /// </summary>
        internal void CopyPciture(int[] glyphs)
        {
            // fill glyph ids
            this.otfFont.MarkGlyphs(glyphs);
            // test is not TrueType
            if (!this.QuoteNode)
            {
                // get font CIDs
                var widths = ((this.RegisterComponent[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)[PdfNames.W] as PdfCosArray;

                // create CID glyph widths
                for (int i = 0; i < glyphs.Length; i++)
                {
                    // test is CID in array
                    bool found = false;
                    // get CID
                    var cid = glyphs[i];
                    // test CID
                    if (cid >= 0)
                    {
                        // search CID in array
                        for (int k = 0; k < widths.Length; k++)
                        {
                            // get lowest CID value
                            double low = widths.GetElementAsNumber(k);
                            // get 2-nd element
                            PdfCosNumber highNumber = widths.Join(k + 1) as PdfCosNumber;
                            // test 2-nd element
                            if (highNumber != null)
                            {
                                // get highest CID value
                                double high = highNumber.Value;
                                // test CID
                                if (low <= cid && cid <= high)
                                {
                                    // Each /W entry is checked as either a "low high width" triple
                                    // or a "low [widths]" pair; a hit means this CID already has a
                                    // width.
                                    found = true;
                                    break;
                                }
                                // skip CID, range pair
                                k += 2;
                            }
                            else
                            {
                                // test 2-nd element
                                PdfCosArray subArray = widths[k + 1] as PdfCosArray;
                                // The loop's own k++ adds one more, so the index steps 3 for a
                                // triple and 2 for an array pair.
                                if (subArray != null)
                                {
                                    // test CID
                                    if (low <= cid)
                                    {
                                        // test CID
                                        if (cid < (low + subArray.Length))
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    // skip CID, array pair
                                    k += 1;
                                }
                            }
                        }
                        // test CID was found
                        if (!found)
                        {
                            // get CID width
                            double width = this.otfFont.GetAdvanceWidth(cid);
                            // save CID width
                            PdfCosArray widthArray = new PdfCosArray(new double[] { width });
                            // add code, width pair
                            widths.Add(new PdfCosNumber(cid));
                            // A missing CID is added as "cid [width]", so later lookups find it in
                            // the array form.
                            widths.Add(widthArray);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill cache by specified chars.
        /// </summary>
        /// <param name="text">Chars.</param>
        internal override void SortComponent(string text)
        {
            // test is OTF font is active
            if (this.otfFont != null)
            {
                // convert text to char codes
                var codes = this.JoinPackage(text);
                // create glyph list
                List<int> glyphs = new List<int>();
                // convert char codes
                for (int i = 0; i < codes.Length; i++)
                {
                    // get glyph id
                    var glyph = this.otfFont.GetGlyphID(codes[i]);
                    // test glyph id
                    if (glyph >= 0)
                    {
                        // save glyph id
                        glyphs.Add(glyph);
                    }
                }
                // process glyph ids
                this.CopyPciture(glyphs.ToArray());
                // test enable text copy
                if (this.enableTextCopy == true)
                {
                    // fill Unicode to Glyph ID map
                    this.otfFont.SetValidCharacters(text);
                }
            }
        }

        /// <summary>
        /// Get glyph width.
        /// </summary>
        /// <param name="code">Glyph code</param>
        internal ushort BuildSymbol(int code)
        {
            // create width
            ushort result = 0;
            // test OTF is active
            if (this.otfFont != null)
            {
                // get width
                result = (ushort)this.otfFont.GetAdvanceWidth(code);
            }
            // return result
            return result;
        }

        /// <summary>
        /// Calculate glyph ids array width.
        /// </summary>
        internal int ViewMemory(int[] glyphs)
        {
            // width
            int width = 0;
            // Widths add up in em units with no size scaling and no kerning.
            for (int i = 0; i < glyphs.Length; i++)
            {
                // add char width
                width += this.BuildSymbol(glyphs[i]);
            }
            // return calculated width
            return width;
        }

        /// <summary>
        /// Get glyph width in EM.
        /// </summary>
        /// <param name="glyph">Glyph.</param>
        public int GetGlyphEmWidth(int glyph)
        {
            // create width
            int width = 0;
            // test font is OTF
            if (this.otfFont != null)
            {
                // get width
                width = this.otfFont.GetAdvanceWidth(glyph);
            }
            // return result
            return width;
        }

        /// <summary>
        /// Create glyph subset
        /// </summary>
        public void UpdateCharsSubset(char[] chars)
        {
            // create chars
            string text = new string(chars);
            // process chars
            this.SortComponent(text);
        }

        /// <summary>
        /// Create glyph subset
        /// </summary>
        public void UpdateGlyphsSubset(int[] glyphs)
        {
            // process glyphs
            this.CopyPciture(glyphs);
        }

        /// <summary>
        /// Calculate char width.
        /// </summary>
        /// <param name="ch">Char.</param>
        internal override double ShowBitmap(char ch)
        {
            // create width
            double width = 0;
            // TrueType OTF font
            if (this.otfFont != null)
            {
                // convert char to char code
                var code = this.otfFont.CharacterToGlyphID(ch);
                // convert char code to glyph width
                width = this.otfFont.GetAdvanceWidth(code);
            }
            else
            {
                // get widths
                if (this.glyphWidths != null)
                {
                    // iterate widths
                    for (int i = 0; i < this.glyphWidths.Length; i += 3)
                    {
                        // get current char
                        if (ch >= this.glyphWidths[i] && ch <= this.glyphWidths[i + 1])
                        {
                            // save width
                            width = this.glyphWidths[i + 2];
                            // width was found
                            break;
                        }
                    }
                }
                // width was not found
                if (width == 0)
                {
                    // set default width
                    width = 1000;
                }
            }
            // return result
            return width;
        }

        /// <summary>
        /// Convert chars to Unicode code points.
        /// </summary>
        /// <param name="text">Text.</param>
        internal int[] JoinPackage(string text)
        {
            // get bytes
            var bytes = System.Text.Encoding.UTF32.GetBytes(text);
            // create int array
            int[] codes = new int[bytes.Length / 4];
            // copy chars
            Buffer.BlockCopy(bytes, 0, codes, 0, bytes.Length);
            // return code array
            return codes;
        }
    }
}
