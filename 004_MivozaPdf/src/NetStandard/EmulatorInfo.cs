/*
 * Chooses a text encoding for a PDF font dictionary and uses it to split a string of content bytes
 * into glyphs that carry a code value and Unicode text. The constructor calls LoadEncoding, which
 * starts from the /Encoding entry and defaults to WinAnsiEncoding when that entry is absent. The
 * entry can be a predefined name, a name matched in the supplied collection, or a dictionary with
 * /Differences. A /ToUnicode stream then replaces that choice with a MenuConverter that ParseCMap
 * fills through ParseBfChar and ParseBfRange. DeleteQueue later reads the chosen encoding's type
 * to decide how many bytes form each code.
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
    /// <summary>
    /// Keeps one encoding per font. The field is assigned during construction by LoadEncoding and
    /// its helpers, and afterwards is only read, through LoadAction and DeleteQueue.
    /// </summary>
    internal class EmulatorInfo
    {
        /// <summary>
        /// Written inside LoadEncoding and then again by the constructor with LoadEncoding's return
        /// value. It stays null when /Encoding holds a name that is neither predefined nor in the
        /// collection and there is no ToUnicode stream.
        /// </summary>
        PdfEncoding encoding;

        /// <summary>
        /// The encodings collection may be null. It is only searched for an /Encoding name that
        /// LoadPredefinedEncoding does not know.
        /// </summary>
        internal EmulatorInfo(PdfCosDictionary fontDictionary, PdfEncodingCollection encodings)
        {
            encoding = LoadEncoding(fontDictionary, encodings);
        }

        /// <summary>
        /// Returns the encoding picked at construction, which may be null.
        /// </summary>
        internal PdfEncoding LoadAction
        {
            get { return encoding; }
        }

        /// <summary>
        /// Walks the bytes left to right and builds one glyph per code. How many bytes make a code,
        /// and how text is found, depends on the encoding type tested below. A null encoding falls
        /// through to the last branch.
        /// </summary>
        internal List<PdfTextGlyph> DeleteQueue(byte[] data)
        {
            List<PdfTextGlyph> textGlyphs = new List<PdfTextGlyph>();

            // One byte per code, with the text taken from the encoding's DeployContext.
            if (encoding is DialogSite)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    PdfTextGlyph glyph = new PdfTextGlyph();
                    glyph.OpenPane = data[i];
                    glyph.Text = new string(encoding.DeployContext(data[i]));
                    textGlyphs.Add(glyph);
                }
            }
            else if (encoding is ConditionEditor)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    PdfTextGlyph glyph = new PdfTextGlyph();

                    // Bytes below 0x80 are single-byte codes. A lead byte that is the last byte of
                    // the data is also kept as a single code. For example, 0x41 stays 0x41, while
                    // 0x82 0xA0 becomes 0x82A0 and consumes both bytes.
                    if (data[i] < 0x80 || i + 1 >= data.Length)
                    {
                        glyph.OpenPane = data[i];
                        glyph.Text = new string(encoding.DeployContext(data[i]));
                    }
                    else
                    {
                        glyph.OpenPane = data[i] * 256 + data[i + 1];
                        glyph.ExtractDomain = 2;
                        glyph.Text = new string(encoding.DeployContext(glyph.OpenPane));
                        i++;
                    }

                    textGlyphs.Add(glyph);
                }
            }
            else if (encoding is MenuConverter)
            {
                MenuConverter unicodeEncoding = encoding as MenuConverter;

                for (int i = 0; i < data.Length; i++)
                {
                    PdfTextGlyph glyph = new PdfTextGlyph();
                    // ShowGroup accepts the byte as a one-byte code. If ExtractPciture also
                    // accepts the two-byte value starting here, that wider code replaces it, so
                    // two-byte codes win. If neither accepts, OpenPane keeps whatever value the
                    // new glyph started with.
                    if (unicodeEncoding.ShowGroup(data[i]))
                    {
                        glyph.OpenPane = data[i];
                    }
                    if (i + 1 < data.Length)
                    {
                        int cid = (data[i] * 256) + data[i + 1];
                        if (unicodeEncoding.ExtractPciture(cid))
                        {
                            i++;
                            glyph.OpenPane = cid;
                            glyph.ExtractDomain = 2;
                        }
                    }

                    // DeployContext can return null for an unmapped code. In that case Text is
                    // left unset rather than set to an empty string.
                    char[] chars = encoding.DeployContext(glyph.OpenPane);

                    if (chars != null)
                    {
                        glyph.Text = new string(chars);
                    }

                    textGlyphs.Add(glyph);
                }
            }
            else if (encoding is ToolbarSerializer || encoding is PaneSet)
            {
                // Fixed two-byte codes, high byte first. Integer division drops an odd trailing
                // byte, so five bytes give two glyphs.
                for (int i = 0; i < data.Length / 2; i++)
                {
                    PdfTextGlyph glyph = new PdfTextGlyph();
                    glyph.ExtractDomain = 2;
                    glyph.OpenPane = (data[2 * i] * 256 + data[2 * i + 1]);
                    glyph.Text = new string(encoding.DeployContext(glyph.OpenPane));
                    textGlyphs.Add(glyph);
                }
            }
            else
            {
                // Each byte becomes the char with the same numeric value, so 0xE9 gives U+00E9.
                for (int i = 0; i < data.Length; i++)
                {
                    PdfTextGlyph glyph = new PdfTextGlyph();
                    glyph.OpenPane = data[i];
                    glyph.Text = ((char)(data[i])).ToString();
                    textGlyphs.Add(glyph);
                }
            }

            return textGlyphs;
        }

        /// <summary>
        /// /Encoding is handled first and /ToUnicode last, so a ToUnicode CMap always overrides
        /// whatever /Encoding chose. The helpers write the field directly, and the method returns
        /// it as well.
        /// </summary>
        PdfEncoding LoadEncoding(PdfCosDictionary fontDictionary, PdfEncodingCollection encodings)
        {
            // Cleared so that the null check after LoadPredefinedEncoding reflects only this call.
            encoding = null;

            PdfCosStream toUnicodeStream;

            if (fontDictionary[PdfNames.Encoding] != null)
            {
                // predefined encoding name or encoding dictionary
                PdfCosName encodingName = fontDictionary[PdfNames.Encoding] as PdfCosName;

                if (encodingName != null)
                {
                    // predefined encoding name
                    LoadPredefinedEncoding(encodingName, false);

                    // Fallback for names LoadPredefinedEncoding leaves unset. ChangeToolbar is
                    // compared with the full name value, which keeps its leading slash. The first
                    // match wins.
                    if (encoding == null && encodings != null)
                    {
                        for (int i = 0; i < encodings.Count; i++)
                        {
                            if (encodingName.Value == encodings[i].ChangeToolbar)
                            {
                                encoding = encodings[i];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    PdfCosDictionary encodingDictionary = fontDictionary[PdfNames.Encoding] as PdfCosDictionary;

                    if (encodingDictionary != null)
                    {
                        // encoding dictionary
                        LoadEncodingDictionary(encodingDictionary);
                    }
                }
            }
            else
            {
                // With no /Encoding entry the font uses the RegistryInfo encoding reached through
                // DeleteSolution.
                LoadPredefinedEncoding(PdfNames.WinAnsiEncoding, false);
            }

            toUnicodeStream = fontDictionary[PdfNames.ToUnicode] as PdfCosStream;

            // A new MenuConverter is created because ParseCMap adds mappings to it with AddMethod
            // and AddDockingPane.
            if (toUnicodeStream != null)
            {
                // toUnicode CMap
                encoding = new MenuConverter();
                ParseCMap(toUnicodeStream);
            }

            return encoding;
        }

        /// <summary>
        /// Sets the field from a name value that includes its leading slash. An unknown name leaves
        /// the field untouched. With createNew, a fresh object is built that /Differences can edit,
        /// instead of the static DeleteSolution instance.
        /// </summary>
        void LoadPredefinedEncoding(PdfCosName encodingName, bool createNew)
        {
            if (encodingName.Value == "/StandardEncoding" ||
                encodingName.Value == "/AdobeStandardEncoding" ||
                encodingName.Value == "/WinAnsiEncoding")
            {
                // These three names all map to RegistryInfo.
                encoding = createNew ? (PdfEncoding)new RegistryInfo() : RegistryInfo.DeleteSolution;
            }
            else if (encodingName.Value == "/PdfDocEncoding")
            {
                encoding = createNew ? (PdfEncoding)new ActivityQueue() : ActivityQueue.DeleteSolution;
            }
            else if (encodingName.Value == "/MacRomanEncoding")
            {
                encoding = createNew ? (PdfEncoding)new VectorSet() : VectorSet.DeleteSolution;
            }
            else if (encodingName.Value == "/UniGB-UCS2-H" ||
                encodingName.Value == "/UniGB-UCS2-V" ||
                encodingName.Value == "/UniGB-UTF16-H" ||
                encodingName.Value == "/UniGB-UTF16-V" ||
                encodingName.Value == "/UniCNS-UCS2-H" ||
                encodingName.Value == "/UniCNS-UCS2-V" ||
                encodingName.Value == "/UniCNS-UTF16-H" ||
                encodingName.Value == "/UniCNS-UTF16-V" ||
                encodingName.Value == "/UniJIS-UCS2-H" ||
                encodingName.Value == "/UniJIS-UCS2-V" ||
                encodingName.Value == "/UniJIS-UTF16-H" ||
                encodingName.Value == "/UniJIS-UTF16-V" ||
                encodingName.Value == "/UniKS-UCS2-H" ||
                encodingName.Value == "/UniKS-UCS2-V" ||
                encodingName.Value == "/UniKS-UTF16-H" ||
                encodingName.Value == "/UniKS-UTF16-V" ||
                encodingName.Value == "/Identity-H" ||
                encodingName.Value == "/Identity-V")
            {
                // The Unicode CMaps listed and Identity-H/V map to PaneSet, which DeleteQueue
                // reads as fixed two-byte codes. This branch returns DeleteSolution whatever
                // createNew is.
                encoding = PaneSet.DeleteSolution;
            }

        }

        /// <summary>
        /// Builds the base encoding first, then applies /Differences on top of it with AddMethod.
        /// </summary>
        void LoadEncodingDictionary(PdfCosDictionary encodingDictionary)
        {
            PdfCosName baseEncodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;

            if (baseEncodingName == null)
            {
                baseEncodingName = PdfNames.WinAnsiEncoding;
            }

            // createNew is true so that the Differences edits land on a private copy.
            LoadPredefinedEncoding(baseEncodingName, true);

            PdfCosArray differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;

            if (differences != null)
            {
                // Codes start at 0 until the array gives a number. For example, [32 /space
                // /uni0041] maps 32 through the glyph list and 33 to 'A'.
                int code = 0;
                for (int i = 0; i < differences.Length; i++)
                {
                    PdfCosName name = differences[i] as PdfCosName;

                    if (name != null)
                    {
                        char unicode;
                        // The name value keeps its slash, so it is stripped before the lookup.
                        string glyphName = name.Value.Substring(1);

                        if (PdfAdobeGlyphList.LoadAction.TryGetValue(glyphName, out unicode))
                        {
                            encoding.AddMethod(code, unicode.ToString());
                        }
                        else if (glyphName.StartsWith("uni"))
                        {
                            glyphName = glyphName.Substring(3);

                            // Only exactly four hex digits after "uni" are used. Longer or shorter
                            // forms map nothing.
                            if (glyphName.Length == 4)
                            {
                                int scalar = 0;

                                if (Int32.TryParse(glyphName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out scalar))
                                {
                                    encoding.AddMethod(code, ((char)scalar).ToString());
                                }
                            }
                        }

                        // The code advances for every name, even one that could not be resolved,
                        // so later names keep their positions.
                        code++;
                    }
                    else
                    {
                        PdfCosNumber codeNumber = differences[i] as PdfCosNumber;

                        if (codeNumber != null)
                        {
                            // A number restarts the running code. The cast drops any fractional
                            // part.
                            code = (int)codeNumber.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the decoded CMap in 64 KB chunks and searches each chunk for the begin and end
        /// keywords of bfrange and bfchar blocks. The flags record whether the reader is inside a
        /// block. A chunk inside a block that holds no end keyword is handed whole to ParseBfRange
        /// or ParseBfChar.
        /// </summary>
        void ParseCMapBlocks(PdfCosStream cmapObject)
        {
            byte[] buffer = new byte[64 * 1024];
            byte[] beginbfrange = { (byte)'b', (byte)'e', (byte)'g', (byte)'i', (byte)'n', (byte)'b', (byte)'f', (byte)'r', (byte)'a', (byte)'n', (byte)'g', (byte)'e' };
            bool bfrange = false;
            byte[] endbfrange = { (byte)'e', (byte)'n', (byte)'d', (byte)'b', (byte)'f', (byte)'r', (byte)'a', (byte)'n', (byte)'g', (byte)'e' };
            byte[] beginbfchar = { (byte)'b', (byte)'e', (byte)'g', (byte)'i', (byte)'n', (byte)'b', (byte)'f', (byte)'c', (byte)'h', (byte)'a', (byte)'r' };
            bool bfchar = false;
            byte[] endbfchar = { (byte)'e', (byte)'n', (byte)'d', (byte)'b', (byte)'f', (byte)'c', (byte)'h', (byte)'a', (byte)'r' };

            PdfBlockStream cmapStream = cmapObject.DecodedStream as PdfBlockStream;

            int length = 0;

            // NavigateAction fills the buffer and returns how many bytes it wrote. The loop stops
            // when that count is zero or less.
            while ((length = cmapStream.NavigateAction(buffer)) > 0)
            {
                // Each search starts at offset 0 of the buffer. The code treats a negative result
                // as not found.
                int index = IconSettings.SaveReference(buffer, 0, beginbfrange);

                // A chunk holding beginbfrange only sets the flag. Nothing else in that chunk is
                // parsed or searched.
                if (index >= 0)
                {
                    bfrange = true;
                    continue;
                }
                else
                {
                    if (bfrange)
                    {
                        index = IconSettings.SaveReference(buffer, 0, endbfrange);

                        if (index >= 0)
                        {
                            bfrange = false;
                            continue;
                        }
                        else
                        {
                            this.ParseBfRange(buffer, length);
                        }
                    }

                    // The bfchar checks run for every chunk that did not hold beginbfrange, even
                    // after the bfrange branch has parsed it.
                    index = IconSettings.SaveReference(buffer, 0, beginbfchar);

                    if (index >= 0)
                    {
                        bfchar = true;
                    }
                    else
                    {
                        if (bfchar)
                        {
                            index = IconSettings.SaveReference(buffer, 0, endbfchar);

                            if (index >= 0)
                            {
                                bfchar = false;
                            }
                            else
                            {
                                this.ParseBfChar(buffer, length);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tokenizes the CMap and rebuilds each mapping entry as text such as
        /// "&lt;0041&gt;&lt;0041&gt;" in outputBuffer. Each complete entry is handed to ParseBfChar
        /// or ParseBfRange. index counts the hex strings in the current entry, and currentOffset is
        /// how far outputBuffer is filled.
        /// </summary>
        void ParseCMap(PdfCosStream cmapObject)
        {
            // Both buffers hold 16 KB. If a token or entry would overflow outputBuffer, the method
            // returns at once, and mappings added before that point remain.
            byte[] dataBuffer = new byte[4 * 4 * 1024];
            byte[] outputBuffer = new byte[4 * 4 * 1024];
            int currentOffset = 0;
            // Uppercase hex digits used to write the bytes of a decoded string back out as text.
            byte[] hexsDigits = { (byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7', (byte)'8', (byte)'9', (byte)'A', (byte)'B', (byte)'C', (byte)'D', (byte)'E', (byte)'F' };
            bool bfrange = false;
            bool bfchar = false;

            PdfBlockStream cmapStream = cmapObject.DecodedStream as PdfBlockStream;

            bool end = false;
            int length = 0;
            int index = 0;
            DatabaseConverter tokenizer = new DatabaseConverter(cmapStream);
            while (!end)
            {
                AspectQueue token;
                // DeployFunction fills dataBuffer with the token's bytes, returns their length and
                // reports the token kind.
                length = tokenizer.OpenPane.DeployFunction(dataBuffer, out token);

                // A negative length ends parsing.
                if (length < 0)
                {
                    end = true;
                    return;
                }
                switch (token)
                {
                    // Either of these token kinds ends parsing.
                    case AspectQueue.parentManager:
                    case AspectQueue.previousWindow:
                        end = true;
                        break;
                    // A bfrange whose destination is an array, for example
                    // <0020><0022>[<0041><0042><0043>]. The start and end strings are already in
                    // outputBuffer, and the array is appended so that ParseBfRange sees its
                    // brackets.
                    case AspectQueue.outputEnabled:
                        {
                            // copy the array up to its closing delimiter
                            while (token != AspectQueue.sessionList && token != AspectQueue.parentManager && token != AspectQueue.previousWindow)
                            {
                                // On the first pass this copies the opening token itself. Later
                                // tokens of the same kind are copied raw too.
                                if (token == AspectQueue.outputEnabled)
                                {
                                    if (currentOffset + length > outputBuffer.Length)
                                    {
                                        return;
                                    }
                                    Array.Copy(dataBuffer, 0, outputBuffer, currentOffset, length);
                                    currentOffset += length;
                                }
                                else if (token == AspectQueue.nextTimer)
                                {
                                    // Each byte needs two digits, plus the two angle brackets.
                                    // Bytes 0x00 0x41 become "<0041>".
                                    if (currentOffset + 2 * length + 2 > outputBuffer.Length)
                                    {
                                        return;
                                    }
                                    outputBuffer[currentOffset++] = (byte)'<';
                                    for (int i = 0; i < length; i++)
                                    {
                                        outputBuffer[currentOffset++] = hexsDigits[dataBuffer[i] / 16];
                                        outputBuffer[currentOffset++] = hexsDigits[dataBuffer[i] % 16];
                                    }
                                    outputBuffer[currentOffset++] = (byte)'>';
                                }

                                length = tokenizer.OpenPane.DeployFunction(dataBuffer, out token);
                            }

                            // The array is parsed only inside a bfrange block; otherwise it is
                            // dropped. Either way the entry is reset.
                            if (token == AspectQueue.sessionList)
                            {
                                if (currentOffset + length > outputBuffer.Length)
                                {
                                    return;
                                }
                                Array.Copy(dataBuffer, 0, outputBuffer, currentOffset, length);
                                currentOffset += length;

                                if (bfrange)
                                {
                                    this.ParseBfRange(outputBuffer, currentOffset);
                                }

                                index = 0;
                                currentOffset = 0;
                            }
                            else
                            {
                                // Input ended before the closing token, so parsing stops.
                                end = true;
                            }
                        }
                        break;
                    // A hex string outside an array is appended in the same "<..>" form, and index
                    // counts it.
                    case AspectQueue.nextTimer:
                        {
                            if (currentOffset + 2 * length + 2 > outputBuffer.Length)
                            {
                                return;
                            }
                            outputBuffer[currentOffset++] = (byte)'<';
                            for (int i = 0; i < length; i++)
                            {
                                outputBuffer[currentOffset++] = hexsDigits[dataBuffer[i] / 16];
                                outputBuffer[currentOffset++] = hexsDigits[dataBuffer[i] % 16];
                            }
                            outputBuffer[currentOffset++] = (byte)'>';

                            index++;

                            // Inside bfchar, two strings make an entry: a source code and its
                            // destination. Outside both blocks, pairs are thrown away. Inside
                            // bfrange, the buffer is kept until the third string arrives.
                            if (index == 2)
                            {
                                if (bfchar)
                                {
                                    this.ParseBfChar(outputBuffer, currentOffset);
                                    index = 0;
                                    currentOffset = 0;
                                }
                                else if (!bfrange)
                                {
                                    index = 0;
                                    currentOffset = 0;
                                }
                            }

                            // Start, end and destination complete a bfrange entry.
                            if (index == 3)
                            {
                                if (bfrange)
                                {
                                    this.ParseBfRange(outputBuffer, currentOffset);
                                }

                                index = 0;
                                currentOffset = 0;
                            }
                        }
                        break;
                    case AspectQueue.generatorCollection:
                        {
                            // Keywords are turned into text by RegistryInfo's RemoveAddin. Any
                            // other keyword, such as the ones that open or close the CMap, is
                            // ignored.
                            string keyword = RegistryInfo.DeleteSolution.RemoveAddin(dataBuffer, 0, length);

                            if (keyword == "beginbfchar")
                            {
                                bfchar = true;

                                index = 0;
                                currentOffset = 0;
                            }

                            if (keyword == "beginbfrange")
                            {
                                bfrange = true;

                                index = 0;
                                currentOffset = 0;
                            }

                            if (keyword == "endbfchar")
                            {
                                bfchar = false;
                            }

                            if (keyword == "endbfrange")
                            {
                                bfrange = false;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Parses one bfrange entry held as text. It assumes the encoding is a MenuConverter, as
        /// LoadEncoding sets it before ParseCMap runs. It adds a mapping and a code byte width for
        /// each code in the range.
        /// </summary>
        void ParseBfRange(byte[] data, int dataLength)
        {
            // cid holds the start and end codes. cidspan holds their widths in bytes, which is
            // half the digit count.
            int[] cid = new int[2], cidspan = new int[2];
            int rangeIndex = 0;

            List<List<char>> unicode = new List<List<char>>();
            List<char> seedName = new List<char>();

            int seed = 0;
            int index = 0;

            bool hex = false, array = false;

            for (int i = 0; i < dataLength; i++)
            {
                if (data[i] == '<')
                {
                    hex = true;
                }
                else if (data[i] == '>')
                {
                    hex = false;

                    if (array)
                    {
                        // Leftover digits that did not make four are flushed as one char, so <41>
                        // gives 'A'.
                        if (index > 0)
                        {
                            seedName.Add((char)seed);
                            seed = 0;
                            index = 0;
                        }

                        unicode.Add(seedName);
                        seedName = new List<char>();
                    }
                    else if (rangeIndex < cid.Length)
                    {
                        // <0020> has four digits and gives width 2; <20> gives width 1.
                        cidspan[rangeIndex] = index >> 1;
                        cid[rangeIndex++] = seed;

                        // After the two codes, every later string is read as destination text, so
                        // a bare third string acts like a one-element array.
                        if (rangeIndex >= 2)
                        {
                            array = true;
                        }
                    }

                    seed = 0;
                    index = 0;
                }
                else if (data[i] == '[')
                {
                    array = true;
                }
                else if (data[i] == ']')
                {
                    array = false;
                }
                else if (hex)
                {
                    // Each hex character adds its value from FileToken.DeleteQueue as the next
                    // four bits.
                    seed = ((seed << 4) + FileToken.DeleteQueue(data[i]));
                    index++;

                    // Every four digits form one UTF-16 unit, so <D835DC00> yields two chars.
                    if (index == 4 && array)
                    {
                        seedName.Add((char)seed);
                        seed = 0;
                        index = 0;
                    }
                }
            }

            // A negative start code maps nothing.
            if (cid[0] < 0)
            {
                return;
            }

            // glyph codes are at most two bytes wide
            int lastCid = Math.Min(cid[1], 0xFFFF);

            // With one destination, the last UTF-16 unit steps up by one per code. For example,
            // <0020><0022><0041> maps 0x20 to "A", 0x21 to "B" and 0x22 to "C". Earlier units in a
            // multi-unit destination stay fixed.
            if (unicode.Count == 1)
            {
                List<char> buffer = unicode[0];

                if (buffer.Count > 0)
                {
                    int last = buffer[buffer.Count - 1];

                    for (int i = cid[0]; i <= lastCid; i++)
                    {
                        string us = new string(buffer.ToArray());
                        encoding.AddMethod(i, us);
                        (encoding as MenuConverter).AddDockingPane(i, cidspan[0]);
                        last = last + 1;
                        buffer[buffer.Count - 1] = (char)last;
                    }
                }
            }
            else
            {
                // With an array, codes take the array elements in order. The loop stops at the end
                // code or the end of the array, whichever comes first. An empty list maps nothing.
                for (int i = cid[0]; i <= lastCid && i - cid[0] < unicode.Count; i++)
                {
                    string us = new string(unicode[i - cid[0]].ToArray());
                    encoding.AddMethod(i, us);
                    (encoding as MenuConverter).AddDockingPane(i, cidspan[0]);
                }
            }
        }

        /// <summary>
        /// Parses one bfchar entry such as &lt;03&gt;&lt;0041&gt;, which maps code 3 with width 1
        /// to "A". It assumes a MenuConverter encoding, as ParseBfRange does.
        /// </summary>
        void ParseBfChar(byte[] data, int dataLength)
        {
            int[] cid = new int[1], cidspan = new int[1];
            int rangeIndex = 0;

            List<List<char>> unicode = new List<List<char>>();
            List<char> seedName = new List<char>();

            int seed = 0;
            int index = 0;

            bool hex = false, array = false;

            for (int i = 0; i < dataLength; i++)
            {
                if (data[i] == '<')
                {
                    hex = true;
                }
                else if (data[i] == '>')
                {
                    hex = false;

                    if (array)
                    {
                        unicode.Add(seedName);
                        seedName = new List<char>();
                    }
                    else
                    {
                        cidspan[rangeIndex] = index >> 1;
                        cid[rangeIndex++] = seed;

                        // Once the source code is read, every later string is treated as
                        // destination text.
                        if (rangeIndex >= 1)
                        {
                            array = true;
                        }
                    }

                    seed = 0;
                    index = 0;
                }
                else if (hex)
                {
                    seed = ((seed << 4) + FileToken.DeleteQueue(data[i]));
                    index++;

                    if (index == 4 && array)
                    {
                        seedName.Add((char)seed);
                        seed = 0;
                        index = 0;
                    }
                }
            }

            // A mapping is added only when exactly one destination string was found.
            if (unicode.Count == 1)
            {
                string us = new string(unicode[0].ToArray());
                encoding.AddMethod(cid[0], us);
                (encoding as MenuConverter).AddDockingPane(cid[0], cidspan[0]);
            }
        }
    }
}
