/*
 * Builds the character decoding for one PDF font and turns string bytes into glyphs with their
 * codes and Unicode text. The constructor resolves the font's Encoding entry, which may be a named
 * encoding, an encoding dictionary with Differences, or a custom encoding matched by name. When a
 * ToUnicode stream applies, it wraps the result in a DriveDesigner and fills it from the CMap.
 * ParseToUnicode tokenizes that stream and passes complete bfchar and bfrange entries to
 * ParseBfChar and ParseBfRange, which write mappings into the encoding. ReduceTreeNode then
 * chooses how to split bytes by the encoding's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
    internal class RegistryDictionary
    {
        /// <summary>
        /// Set by the constructor and also written step by step by BuildEncoding and both
        /// LoadEncoding overloads; null when no encoding could be resolved.
        /// </summary>
        private PdfEncoding encoding;

        /// <summary>
        /// customEncodings may be null; it is searched only when a named Encoding is not in the
        /// built-in table.
        /// </summary>
        internal RegistryDictionary(PdfCosDictionary fontDictionary, PdfEncodingCollection customEncodings)
        {
            this.encoding = BuildEncoding(fontDictionary, customEncodings);
        }

        internal PdfEncoding CheckActivator
        {
            get
            {
                return this.encoding;
            }
        }

        /// <summary>
        /// Splits data into glyphs according to the encoding's type. The type checks run in order,
        /// so the first match decides; a null encoding matches none and falls to the last branch.
        /// </summary>
        internal List<PdfTextGlyph> ReduceTreeNode(byte[] data)
        {
            var glyphs = new List<PdfTextGlyph>();
            // One glyph per byte, with its text looked up by the byte value.
            if (this.encoding is ActivityFactory)
            {
                for (var i = 0; i < data.Length; i++)
                {
                    var glyph = new PdfTextGlyph();
                    glyph.SearchBuilder = data[i];
                    glyph.Text = new string(this.encoding.SplitPackage(data[i]));
                    glyphs.Add(glyph);
                }
            }
            else if (this.encoding is DriveHelper)
            {
                // The whole byte array goes to SelectMenuItem, which builds the glyphs itself.
                var multiByteEncoding = this.encoding as DriveHelper;
                glyphs.AddRange(multiByteEncoding.SelectMenuItem(data));
            }
            else if (this.encoding is DriveDesigner)
            {
                // At each position a single byte is tried first. Then, if a following byte exists,
                // the two-byte code formed from both is tried; a two-byte match wins and consumes
                // the extra byte. For bytes 0x01 0x41 the two-byte code is 1*256+65 = 321.
                var toUnicodeEncoding = this.encoding as DriveDesigner;
                for (var i = 0; i < data.Length; i++)
                {
                    var glyph = new PdfTextGlyph();
                    if (toUnicodeEncoding.BatchBuildEmulator(data[i]))
                    {
                        glyph.SearchBuilder = data[i];
                    }

                    if (i + 1 < data.Length)
                    {
                        var twoByteCode = data[i] * 256 + data[i + 1];
                        if (toUnicodeEncoding.ShowBitmap(twoByteCode))
                        {
                            i++;
                            glyph.SearchBuilder = twoByteCode;
                            glyph.SplitMenu = 2;
                        }
                    }

                    var characters = this.encoding.SplitPackage(glyph.SearchBuilder);
                    // Text stays null when the encoding has no mapping for the code.
                    if (characters != null)
                    {
                        glyph.Text = new string(characters);
                    }

                    glyphs.Add(glyph);
                }
            }
            else if (this.encoding is ReferenceFactory || this.encoding is StreamScope)
            {
                // Fixed two-byte big-endian codes; integer division drops an odd trailing byte, so
                // 5 bytes yield 2 glyphs.
                for (var i = 0; i < data.Length / 2; i++)
                {
                    var glyph = new PdfTextGlyph();
                    glyph.SplitMenu = 2;
                    glyph.SearchBuilder = data[2 * i] * 256 + data[2 * i + 1];
                    glyph.Text = new string(this.encoding.SplitPackage(glyph.SearchBuilder));
                    glyphs.Add(glyph);
                }
            }
            else
            {
                // Fallback maps each byte to the char with the same numeric value.
                for (var i = 0; i < data.Length; i++)
                {
                    var glyph = new PdfTextGlyph();
                    glyph.SearchBuilder = data[i];
                    glyph.Text = ((char)data[i]).ToString();
                    glyphs.Add(glyph);
                }
            }

            return glyphs;
        }

        /// <summary>
        /// Resolves the encoding in steps. A named Encoding goes through the built-in name table
        /// and then through customEncodings; an Encoding dictionary goes through its BaseEncoding
        /// and Differences. An absent entry means WinAnsiEncoding, and any other entry type leaves
        /// the encoding null. A ToUnicode stream is applied last, unless ignoreToUnicode was set.
        /// </summary>
        private PdfEncoding BuildEncoding(PdfCosDictionary fontDictionary, PdfEncodingCollection customEncodings)
        {
            this.encoding = null;
            var ignoreToUnicode = false;
            if (fontDictionary[PdfNames.Encoding] != null)
            {
                var encodingName = fontDictionary[PdfNames.Encoding] as PdfCosName;
                if (encodingName != null)
                {
                    // ToUnicode is skipped for a WinAnsiEncoding font with no FontDescriptor or
                    // with no embedded font file; if FontFile, FontFile2 or FontFile3 is present,
                    // ToUnicode is used.
                    ignoreToUnicode = encodingName.Value == PdfNames.WinAnsiEncoding.Value;
                    if (ignoreToUnicode)
                    {
                        var fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                        if (fontDescriptor != null)
                        {
                            var fontFile = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
                            var fontFile2 = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
                            var fontFile3 = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
                            ignoreToUnicode = (fontFile ?? fontFile2 ?? fontFile3) == null;
                        }
                    }

                    // Passing false reuses the shared instance for the name; names the switch does
                    // not know leave the encoding null, which starts the custom search.
                    this.LoadEncoding(encodingName, false);
                    if (this.encoding == null && customEncodings != null)
                    {
                        for (var i = 0; i < customEncodings.Count; i++)
                        {
                            // The comparison uses the name's Value, which includes the leading
                            // slash, as the switch labels below show.
                            if (encodingName.Value == customEncodings[i].ExitImage)
                            {
                                this.encoding = customEncodings[i];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var encodingDictionary = fontDictionary[PdfNames.Encoding] as PdfCosDictionary;
                    if (encodingDictionary != null)
                    {
                        this.LoadEncoding(encodingDictionary);
                    }
                }
            }
            else
            {
                this.LoadEncoding(PdfNames.WinAnsiEncoding, false);
            }

            var toUnicode = fontDictionary[PdfNames.ToUnicode] as PdfCosStream;
            if (!ignoreToUnicode && toUnicode != null)
            {
                // ParseBfRange and ParseBfChar cast the encoding back to DriveDesigner, so this
                // wrapping must come before ParseToUnicode. The as cast passes null when the base
                // encoding is not an ActivityFactory.
                this.encoding = new DriveDesigner(this.encoding as ActivityFactory);
                this.ParseToUnicode(toUnicode);
            }

            return this.encoding;
        }

        /// <summary>
        /// Maps an encoding name to an instance. With createNew true, the three simple families get
        /// a fresh instance, so Differences can change it without touching the shared SaveStore
        /// one; the CMap names and the 90ms-RKSJ names ignore createNew. Unknown names leave the
        /// field as it was.
        /// </summary>
        private void LoadEncoding(PdfCosName encodingName, bool createNew)
        {
            switch (encodingName.Value)
            {
                case "/StandardEncoding":
                case "/AdobeStandardEncoding":
                case "/WinAnsiEncoding":
                    this.encoding = createNew ? new SymbolCollection() : StoreSettings.SaveStore;
                    return;
                case "/PDFDocEncoding":
                    this.encoding = createNew ? new LineToken() : LineToken.SaveStore;
                    return;
                case "/MacRomanEncoding":
                    this.encoding = createNew ? new GroupDesigner() : GroupDesigner.SaveStore;
                    return;
                case "/UniGB-UCS2-H":
                case "/UniGB-UCS2-V":
                case "/UniGB-UTF16-H":
                case "/UniGB-UTF16-V":
                case "/UniCNS-UCS2-H":
                case "/UniCNS-UCS2-V":
                case "/UniCNS-UTF16-H":
                case "/UniCNS-UTF16-V":
                case "/UniJIS-UCS2-H":
                case "/UniJIS-UCS2-V":
                case "/UniJIS-UCS2-HW-H":
                case "/UniJIS-UCS2-HW-V":
                case "/UniJIS-UTF16-H":
                case "/UniJIS-UTF16-V":
                case "/UniKS-UCS2-H":
                case "/UniKS-UCS2-V":
                case "/UniKS-UTF16-H":
                case "/UniKS-UTF16-V":
                case "/Identity-H":
                case "/Identity-V":
                    // All of these names share one instance, which ReduceTreeNode decodes as two
                    // bytes per code.
                    this.encoding = StreamScope.SaveStore;
                    return;
                case "/90ms-RKSJ-H":
                case "/90ms-RKSJ-V":
                    // A new instance per font rather than a shared one.
                    this.encoding = new SymbolEventArgs();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Starts from BaseEncoding, or from WinAnsiEncoding when it is absent, as a fresh
        /// instance, then applies Differences. A number sets the current code, and each following
        /// name maps to that code and advances it by one; [32 /space /A 65 /B] maps codes 32, 33
        /// and 65.
        /// </summary>
        private void LoadEncoding(PdfCosDictionary encodingDictionary)
        {
            var baseEncoding = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
            if (baseEncoding == null)
            {
                baseEncoding = PdfNames.WinAnsiEncoding;
            }

            this.LoadEncoding(baseEncoding, true);
            var differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;
            if (differences != null)
            {
                var code = 0;
                for (var i = 0; i < differences.Length; i++)
                {
                    var glyphName = differences[i] as PdfCosName;
                    if (glyphName != null)
                    {
                        // Removes the leading slash, then strips a ".sc" suffix so the base glyph
                        // name is looked up.
                        var name = glyphName.Value.Substring(1);
                        if (name.EndsWith(".sc"))
                        {
                            name = name.Remove(name.Length - 3);
                        }

                        // The glyph list is tried first, and names it lacks fall back to the
                        // uniXXXX and uXXXX forms; an unrecognised name still uses up its code.
                        if (PdfAdobeGlyphList.CheckActivator.TryGetValue(name, out var unicode))
                        {
                            this.encoding.ShowReference(code, unicode.ToString());
                        }
                        else if (name.StartsWith("uni"))
                        {
                            name = name.Substring(3);
                            // Only exactly four hex digits are accepted, so "uni0041" gives U+0041
                            // and longer uni names are skipped.
                            if (name.Length == 4)
                            {
                                if (int.TryParse(name, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var uniValue))
                                {
                                    this.encoding.ShowReference(code, ((char)uniValue).ToString());
                                }
                            }
                        }
                        else if (name.StartsWith("u"))
                        {
                            name = name.Substring(1);
                            if (name.Length > 0 && int.TryParse(name, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var codePoint))
                            {
                                // Code points up to 65535 become one char unless they lie in
                                // 55296–57343, the UTF-16 surrogate range. Code points up to
                                // 1114111 become a surrogate pair, so "u1F600" gives two chars,
                                // and larger values are ignored.
                                if (codePoint <= 65535)
                                {
                                    if (codePoint < 55296 || codePoint > 57343)
                                    {
                                        this.encoding.ShowReference(code, ((char)codePoint).ToString());
                                    }
                                }
                                else if (codePoint <= 1114111)
                                {
                                    this.encoding.ShowReference(code, char.ConvertFromUtf32(codePoint));
                                }
                            }
                        }

                        code++;
                    }
                    else
                    {
                        var startCode = differences[i] as PdfCosNumber;
                        if (startCode != null)
                        {
                            code = (int)startCode.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ToUnicode CMap token by token. generatorInitialized tokens are re-encoded into
        /// entry as hex digits between the bytes 60 and 62, and keywords switch the bfchar and
        /// bfrange states. hexCount counts runs in the current entry: two runs complete a bfchar
        /// entry, three complete a bfrange entry, and pairs outside both sections are discarded.
        /// </summary>
        private void ParseToUnicode(PdfCosStream stream)
        {
            // token has a fixed size, while entry grows through EnsureEntryCapacity.
            var token = new byte[16384];
            var entry = new byte[16384];
            var entryLength = 0;
            // Indexed by nibble value 0–15, giving one output byte per nibble.
            var hexDigits = new byte[]
            {
                48,
                49,
                50,
                51,
                52,
                53,
                54,
                55,
                56,
                57,
                65,
                66,
                67,
                68,
                69,
                70
            };
            var inBfRange = false;
            var inBfChar = false;
            var blockStream = stream.DecodedStream as PdfBlockStream;
            var done = false;
            var hexCount = 0;
            var reader = new PageStack(blockStream);
            while (!done)
            {
                // SplitPackage fills token and reports its length and type; a negative length ends
                // parsing.
                var tokenLength = reader.SearchBuilder.SplitPackage(token, out var type);
                if (tokenLength < 0)
                {
                    return;
                }

                switch (type)
                {
                    case MemoryHelper.cancelLength:
                    case MemoryHelper.propStoreHeader:
                        done = true;
                        continue;
                    // A messageMap token starts a run that copies raw token bytes and re-encoded
                    // generatorInitialized tokens into entry until a firstReason token arrives.
                    // The run is parsed only inside a bfrange section, and an end-type token
                    // before firstReason stops reading.
                    case MemoryHelper.messageMap:
                        do
                        {
                            if (type == MemoryHelper.messageMap)
                            {
                                EnsureEntryCapacity(ref entry, entryLength + tokenLength);
                                Array.Copy(token, 0, entry, entryLength, tokenLength);
                                entryLength += tokenLength;
                            }
                            else if (type == MemoryHelper.generatorInitialized)
                            {
                                EnsureEntryCapacity(ref entry, entryLength + 2 * tokenLength + 2);
                                entry[entryLength++] = 60;
                                for (var i = 0; i < tokenLength; i++)
                                {
                                    // High nibble first: a token byte 0x4A writes hexDigits[4] and
                                    // then hexDigits[10].
                                    entry[entryLength++] = hexDigits[token[i] / 16];
                                    entry[entryLength++] = hexDigits[token[i] % 16];
                                }

                                entry[entryLength++] = 62;
                            }

                            tokenLength = reader.SearchBuilder.SplitPackage(token, out type);
                        }
                        while (type != MemoryHelper.firstReason && type != MemoryHelper.cancelLength &&
                               type != MemoryHelper.propStoreHeader);

                        if (type == MemoryHelper.firstReason)
                        {
                            EnsureEntryCapacity(ref entry, entryLength + tokenLength);
                            Array.Copy(token, 0, entry, entryLength, tokenLength);
                            entryLength += tokenLength;
                            if (inBfRange)
                            {
                                this.ParseBfRange(entry, entryLength);
                            }

                            hexCount = 0;
                            entryLength = 0;
                            continue;
                        }

                        done = true;
                        continue;
                    case MemoryHelper.generatorInitialized:
                        EnsureEntryCapacity(ref entry, entryLength + 2 * tokenLength + 2);
                        entry[entryLength++] = 60;
                        for (var i = 0; i < tokenLength; i++)
                        {
                            entry[entryLength++] = hexDigits[token[i] / 16];
                            entry[entryLength++] = hexDigits[token[i] % 16];
                        }

                        entry[entryLength++] = 62;
                        hexCount++;
                        // In bfchar, two runs are the source and the destination; outside both
                        // sections the pair is dropped; in bfrange the count continues to three.
                        if (hexCount == 2)
                        {
                            if (inBfChar)
                            {
                                this.ParseBfChar(entry, entryLength);
                                hexCount = 0;
                                entryLength = 0;
                            }
                            else if (!inBfRange)
                            {
                                hexCount = 0;
                                entryLength = 0;
                            }
                        }

                        if (hexCount != 3)
                        {
                            continue;
                        }

                        // The third run completes the low bound, high bound and destination of a
                        // bfrange entry.
                        if (inBfRange)
                        {
                            this.ParseBfRange(entry, entryLength);
                        }

                        hexCount = 0;
                        entryLength = 0;
                        continue;
                    case MemoryHelper.messageHeader:
                        // The keyword is decoded with the shared StoreSettings instance; the begin
                        // keywords reset entry so that leftover runs are not carried into the
                        // section.
                        var keyword = StoreSettings.SaveStore.IncreasePath(token, 0, tokenLength);
                        if (keyword == "beginbfchar")
                        {
                            inBfChar = true;
                            hexCount = 0;
                            entryLength = 0;
                        }

                        if (keyword == "beginbfrange")
                        {
                            inBfRange = true;
                            hexCount = 0;
                            entryLength = 0;
                        }

                        if (keyword == "endbfchar")
                        {
                            inBfChar = false;
                        }

                        if (keyword == "endbfrange")
                        {
                            inBfRange = false;
                        }

                        continue;
                    case MemoryHelper.lastPath:
                    case MemoryHelper.lockLength:
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Grows to the larger of the required size and double the current size, so a 16384-byte
        /// buffer that needs 20000 becomes 32768. The buffer is passed by ref because Array.Resize
        /// replaces the array.
        /// </summary>
        private static void EnsureEntryCapacity(ref byte[] buffer, int required)
        {
            if (required > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(required, buffer.Length * 2));
            }
        }

        /// <summary>
        /// Scans one bfrange entry: a 60 byte opens a hex run, a 62 byte closes it, and each digit
        /// shifts value left four bits. The first two closed runs are the low and high source
        /// codes, with byte lengths of digits/2. After them, or after a 91 byte, runs are
        /// destinations, cut into one char per four digits, and a closing 62 flushes a shorter
        /// remainder. A 93 byte ends destination mode.
        /// </summary>
        private void ParseBfRange(byte[] data, int length)
        {
            var rangeBounds = new int[2];
            var codeLengths = new int[2];
            var boundCount = 0;
            var destinations = new List<List<char>>();
            var current = new List<char>();
            var value = 0;
            var digitCount = 0;
            var inHex = false;
            var inDestination = false;
            for (var i = 0; i < length; i++)
            {
                if (data[i] == 60)
                {
                    inHex = true;
                }
                else if (data[i] == 62)
                {
                    inHex = false;
                    if (inDestination)
                    {
                        if (digitCount > 0)
                        {
                            current.Add((char)value);
                            value = 0;
                            digitCount = 0;
                        }

                        destinations.Add(current);
                        current = new List<char>();
                    }
                    else
                    {
                        codeLengths[boundCount] = digitCount / 2;
                        rangeBounds[boundCount++] = value;
                        if (boundCount >= 2)
                        {
                            inDestination = true;
                        }
                    }

                    value = 0;
                    digitCount = 0;
                }
                else if (data[i] == 91)
                {
                    inDestination = true;
                }
                else if (data[i] == 93)
                {
                    inDestination = false;
                }
                else if (inHex)
                {
                    value = (value << 4) + SymbolInfo.ReduceTreeNode(data[i]);
                    digitCount++;
                    if (digitCount == 4 && inDestination)
                    {
                        current.Add((char)value);
                        value = 0;
                        digitCount = 0;
                    }
                }
            }

            // Codes are clamped to 0..65535, and the subtractions against the bounds below are
            // done in long.
            var firstCode = Math.Max(rangeBounds[0], 0);
            var lastCode = Math.Min(rangeBounds[1], 65535);
            // A single destination acts as a start value whose last char rises by one per code, so
            // <0020> <0022> <0041> maps 32, 33 and 34 to "A", "B" and "C". If clamping raised
            // firstCode, the last char is first advanced by the same amount.
            if (destinations.Count == 1)
            {
                var destination = destinations[0];
                if (destination.Count <= 0)
                {
                    return;
                }

                int lastChar = destination[destination.Count - 1];
                if (firstCode > rangeBounds[0])
                {
                    lastChar = (char)(lastChar + ((long)firstCode - rangeBounds[0]));
                    destination[destination.Count - 1] = (char)lastChar;
                }

                // Each code is mapped, and its source byte length, taken from the low bound, is
                // recorded with BatchBuildTemplate.
                for (var code = firstCode; code <= lastCode; code++)
                {
                    var text = new string(destination.ToArray());
                    this.encoding.ShowReference(code, text);
                    (this.encoding as DriveDesigner).BatchBuildTemplate(code, codeLengths[0]);
                    lastChar++;
                    destination[destination.Count - 1] = (char)lastChar;
                }
            }
            else
            {
                // Otherwise destination i belongs to code low+i, so <0001> <0003> with two
                // destinations maps codes 1 and 2 and stops at 3.
                for (var code = firstCode; code <= lastCode; code++)
                {
                    var index = (long)code - rangeBounds[0];
                    if (index >= destinations.Count)
                    {
                        break;
                    }

                    var destination = destinations[(int)index];
                    var text = new string(destination.ToArray());
                    this.encoding.ShowReference(code, text);
                    (this.encoding as DriveDesigner).BatchBuildTemplate(code, codeLengths[0]);
                }
            }
        }

        /// <summary>
        /// Scans one bfchar entry, a source run followed by destination runs, using the same
        /// hex-run rules as ParseBfRange but without 91/93 handling; &lt;03&gt; &lt;0041&gt; maps
        /// code 3, one byte long, to "A".
        /// </summary>
        private void ParseBfChar(byte[] data, int length)
        {
            var sourceCodes = new int[1];
            var codeLengths = new int[1];
            var codeCount = 0;
            var destinations = new List<List<char>>();
            var current = new List<char>();
            var value = 0;
            var digitCount = 0;
            var inHex = false;
            var inDestination = false;
            for (var i = 0; i < length; i++)
            {
                if (data[i] == 60)
                {
                    inHex = true;
                }
                else if (data[i] == 62)
                {
                    inHex = false;
                    if (inDestination)
                    {
                        destinations.Add(current);
                        current = new List<char>();
                    }
                    else
                    {
                        codeLengths[codeCount] = digitCount / 2;
                        sourceCodes[codeCount++] = value;
                        if (codeCount >= 1)
                        {
                            inDestination = true;
                        }
                    }

                    value = 0;
                    digitCount = 0;
                }
                else if (inHex)
                {
                    value = (value << 4) + SymbolInfo.ReduceTreeNode(data[i]);
                    digitCount++;
                    if (digitCount == 4 && inDestination)
                    {
                        current.Add((char)value);
                        value = 0;
                        digitCount = 0;
                    }
                }
            }

            // Entries that do not have exactly one destination are ignored.
            if (destinations.Count != 1)
            {
                return;
            }

            // Records the mapping and then the byte length of the source code.
            var text = new string(destinations[0].ToArray());
            this.encoding.ShowReference(sourceCodes[0], text);
            (this.encoding as DriveDesigner).BatchBuildTemplate(sourceCodes[0], codeLengths[0]);
        }
    }
}
