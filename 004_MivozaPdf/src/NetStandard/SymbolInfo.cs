/*
 * Tokenizes PDF syntax read byte by byte from a PdfStream. SplitPackage is the entry point: it
 * skips whitespace and comments, then hands the first significant byte to a reader for numbers,
 * names, literal strings, hex strings or bare words. Each reader copies the token's bytes into the
 * caller's buffer and returns how many it wrote, and the token kind comes back through the out
 * MemoryHelper. A reader that meets a byte belonging to the next token seeks the stream back one
 * position, so that byte is read again on the next call. Static helpers classify hex digits and
 * match keyword bytes.
 */
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class SymbolInfo
    {
        private PdfStream handler;

        internal SymbolInfo(PdfStream handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// True for the hex digit bytes '0'-'9', 'A'-'F' and 'a'-'f'. It takes an int, so the -1
        /// end-of-stream value from ReadByte can be passed in and simply yields false.
        /// </summary>
        internal static bool CheckActivator(int handler)
        {
            if (handler >= 48 && handler <= 57 || handler >= 65 && handler <= 70)
                return true;
            return handler >= 97 && handler <= 102;
        }

        /// <summary>
        /// Returns the value of a hex digit byte; for example, 99 ('c') gives 99 - 97 + 10 = 12. A
        /// byte that is not a hex digit gives 0, so callers test with CheckActivator first.
        /// </summary>
        internal static int ReduceTreeNode(int handler)
        {
            if (handler >= 48 && handler <= 57)
                return handler - 48;
            if (handler >= 65 && handler <= 70)
                return handler - 65 + 10;
            if (handler >= 97 && handler <= 102)
                return handler - 97 + 10;
            return 0;
        }

        /// <summary>
        /// Maps the first syncObjectLength bytes of a bare word to a keyword kind. The switch on
        /// the first byte narrows the candidates, then each test compares the exact length and
        /// every byte, so a longer or shorter word sharing a prefix does not match. An empty word
        /// or an unmatched word gives MemoryHelper.messageHeader.
        /// </summary>
        internal static MemoryHelper BatchBuildConnection(byte[] handler, int syncObjectLength)
        {
            if (syncObjectLength > 0)
            {
                switch (handler[0])
                {
                    case 82:
                        if (syncObjectLength == 1 && handler[0] == 82)
                            return MemoryHelper.firstName;
                        break;
                    case 110:
                        if (syncObjectLength == 4 && handler[0] == 110 && handler[1] == 117 && handler[2] == 108 && handler[3] == 108)
                            return MemoryHelper.firstVersion;
                        break;
                    case 111:
                        if (syncObjectLength == 3 && handler[0] == 111 && handler[1] == 98 && handler[2] == 106)
                            return MemoryHelper.uri;
                        break;
                    case 116:
                        if (syncObjectLength == 4 && handler[0] == 116 && handler[1] == 114 && handler[2] == 117 && handler[3] == 101)
                            return MemoryHelper.uriCollection;
                        if (syncObjectLength == 7 && handler[0] == 116 && handler[1] == 114 && handler[2] == 97 && handler[3] == 105 && handler[4] == 108 && handler[5] == 101 && handler[6] == 114)
                            return MemoryHelper.nextAddress;
                        break;
                    case 101:
                        if (syncObjectLength == 6 && handler[0] == 101 && handler[1] == 110 && handler[2] == 100 && handler[3] == 111 && handler[4] == 98 && handler[5] == 106)
                            return MemoryHelper.lastName;
                        if (syncObjectLength == 9 && handler[0] == 101 && handler[1] == 110 && handler[2] == 100 && handler[3] == 115 && handler[4] == 116 && handler[5] == 114 && handler[6] == 101 && handler[7] == 97 && handler[8] == 109)
                            return MemoryHelper.cancelLength;
                        break;
                    case 102:
                        if (syncObjectLength == 5 && handler[0] == 102 && handler[1] == 97 && handler[2] == 108 && handler[3] == 115 && handler[4] == 101)
                            return MemoryHelper.containerAvailable;
                        break;
                    case 115:
                        if (syncObjectLength == 6 && handler[0] == 115 && handler[1] == 116 && handler[2] == 114 && handler[3] == 101 && handler[4] == 97 && handler[5] == 109)
                            return MemoryHelper.keywordsPosition;
                        if (syncObjectLength == 9 && handler[0] == 115 && handler[1] == 116 && handler[2] == 97 && handler[3] == 114 && handler[4] == 116 && handler[5] == 120 && handler[6] == 114 && handler[7] == 101 && handler[8] == 102)
                            return MemoryHelper.lastPath;
                        break;
                    case 120:
                        if (syncObjectLength == 4 && handler[0] == 120 && handler[1] == 114 && handler[2] == 101 && handler[3] == 102)
                            return MemoryHelper.lockLength;
                        break;
                }
            }
            
            return MemoryHelper.messageHeader;
        }

        /// <summary>
        /// Skips bytes while OutlineResolver.ReduceTreeNode accepts them, then steps back one so
        /// the first rejected byte is the next one read. At end of stream it makes no step back,
        /// because ReadByte did not advance.
        /// </summary>
        internal void SearchBuilder()
        {
            int current;
            do
            {
                current = this.handler.ReadByte();
            }
            while (OutlineResolver.ReduceTreeNode(current));
            if (current == -1)
            {
                return;
            }
            
            this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
        }

        /// <summary>
        /// Skips the rest of a comment line, stopping right after a line feed or a carriage return,
        /// or at end of stream. After a carriage-return and line-feed pair, the line feed is left
        /// in the stream for the next whitespace skip.
        /// </summary>
        internal void SplitMenu()
        {
            int current;
            do
            {
                current = this.handler.ReadByte();
                if (current == 10)
                {
                    return;
                }
            }
            while (current != 13 && current != -1);
        }

        /// <summary>
        /// Reads a number into the buffer and reports MemoryHelper.handler for a whole number, or
        /// MemoryHelper.syncObjectLength once a '.' is seen. For "-12.5 " the buffer gets the five
        /// bytes "-12.5", the kind is syncObjectLength, and the space stays unread. Reading also
        /// stops, without pushback, when the buffer is full.
        /// </summary>
        internal int RemoveIcon(byte[] handler, out MemoryHelper syncObjectLength)
        {
            int length = 0;
            syncObjectLength = MemoryHelper.handler;
            bool hasFraction = false;
            bool hasInteger = false;
            
            int first = this.handler.ReadByte();
            // A leading '.' starts the fraction part at once, as in ".5".
            if (first == 46)
            {
                handler[length++] = (byte)first;
                syncObjectLength = MemoryHelper.syncObjectLength;
                hasFraction = true;
            }
            else if (first == 43 || first == 45 || (first >= 48 && first <= 57))
            {
                handler[length++] = (byte)first;
                hasInteger = true;
            }
            else if (first != -1)
            {
                // This byte cannot start a number, so it is put back for the caller and the method
                // returns 0 with kind handler.
                this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
            }
            
            if (hasInteger)
            {
                bool done = false;
                while (length < handler.Length)
                {
                    int current = this.handler.ReadByte();
                    if (current != -1)
                    {
                        // The integer part accepts signs and digits in any position, a '.' hands
                        // over to the fraction part, and the first other byte is put back.
                        switch (current)
                        {
                            case 43:
                            case 45:
                            case 48:
                            case 49:
                            case 50:
                            case 51:
                            case 52:
                            case 53:
                            case 54:
                            case 55:
                            case 56:
                            case 57:
                                handler[length++] = (byte)current;
                                break;
                            // The point ends the integer loop, and the fraction loop below then
                            // takes only digits.
                            case 46:
                                handler[length++] = (byte)current;
                                syncObjectLength = MemoryHelper.syncObjectLength;
                                hasFraction = true;
                                done = true;
                                break;
                            default:
                                this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                                done = true;
                                break;
                        }
                    }
                    else
                        done = true;
                    if (done)
                        break;
                }
            }
            
            if (hasFraction)
            {
                bool done = false;
                while (length < handler.Length)
                {
                    int current = this.handler.ReadByte();
                    if (current != -1)
                    {
                        if (current >= 48 && current <= 57)
                        {
                            handler[length++] = (byte)current;
                        }
                        else
                        {
                            this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                            done = true;
                        }
                    }
                    else
                        done = true;
                    
                    if (done)
                        break;
                }
            }
            
            return length;
        }

        /// <summary>
        /// Reads a name body, meaning the bytes after '/' or a bare word, up to whitespace, a
        /// delimiter or end of stream, and pushes the stopping byte back. A '#' followed by two hex
        /// digits becomes one byte; for example, "#41" gives (4 &lt;&lt; 4) + 1 = 65. When a byte
        /// after '#' is not a hex digit, the '#' and the bytes read so far are copied instead of
        /// decoded.
        /// </summary>
        internal int DisposePane(byte[] handler)
        {
            int length = 0;
            bool done = false;
            while (length < handler.Length)
            {
                int current = this.handler.ReadByte();
                switch (current)
                {
                    case -1:
                        done = true;
                        break;
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                    case 37:
                    case 40:
                    case 41:
                    case 47:
                    case 60:
                    case 62:
                    case 91:
                    case 93:
                    case 123:
                    case 125:
                        this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                        done = true;
                        break;
                    case 35:
                        // An escape can write up to three bytes, so with fewer than three free
                        // slots the '#' is put back and the name ends here.
                        if (handler.Length - length < 3)
                        {
                            this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                            done = true;
                            break;
                        }
                        {
                            bool isEscape = true;
                            int high = -1;
                            int low = -1;
                            int first = this.handler.ReadByte();
                            if (first == -1)
                            {
                                handler[length++] = 35;
                                handler[length++] = (byte)first;
                                done = true;
                            }
                            else if (SymbolInfo.CheckActivator(first))
                            {
                                // The first digit supplies the high four bits, so its value is
                                // shifted left by 4.
                                high = SymbolInfo.ReduceTreeNode(first) << 4;
                            }
                            else
                            {
                                handler[length++] = 35;
                                handler[length++] = (byte)first;
                                isEscape = false;
                            }
                            
                            if (!done && isEscape)
                            {
                                int second = this.handler.ReadByte();
                                if (second == -1)
                                {
                                    handler[length++] = 35;
                                    handler[length++] = (byte)first;
                                    done = true;
                                }
                                else if (SymbolInfo.CheckActivator(second))
                                {
                                    low = SymbolInfo.ReduceTreeNode(second);
                                }
                                else
                                {
                                    handler[length++] = 35;
                                    handler[length++] = (byte)first;
                                    handler[length++] = (byte)second;
                                }
                            }
                            
                            // The combined byte is stored only when both digits were valid hex.
                            if (!done && high != -1 && low != -1)
                            {
                                handler[length++] = (byte)(high + low);
                            }
                        }
                        break;
                    default:
                        handler[length++] = (byte)current;
                        break;
                }
                
                if (done)
                    break;
            }
            
            return length;
        }

        /// <summary>
        /// Reads a literal string body after the opening '(' has been consumed, which is why depth
        /// starts at 1. Nested unescaped parentheses are kept and counted, and the ')' that brings
        /// depth to 0 ends the string without being stored. The returned length is the position
        /// reached at that ')' or at end of stream. Setting position to the buffer length is how
        /// those cases leave the loop.
        /// </summary>
        internal int IncreaseDrive(byte[] handler)
        {
            int position = 0;
            int length = 0;
            int depth = 1;
            int octal = 0;
            int current = 0;
            
            while (position < handler.Length)
            {
                current = this.handler.ReadByte();
                switch (current)
                {
                    case -1:
                        length = position;
                        position = handler.Length;
                        break;
                    case 40:
                        ++depth;
                        handler[position++] = (byte)current;
                        break;
                    case 41:
                        --depth;
                        if (depth == 0)
                        {
                            length = position;
                            position = handler.Length;
                            break;
                        }
                        
                        handler[position++] = (byte)current;
                        break;
                    // In a backslash escape, n, r, t, b and f become control bytes, and a
                    // backslash before a line end joins lines and stores nothing. Digits start an
                    // octal code. Any other byte, such as '(' or another backslash, is stored as
                    // itself without changing depth.
                    case 92:
                        current = this.handler.ReadByte();
                        switch (current)
                        {
                            case -1:
                                length = position;
                                position = handler.Length;
                                break;
                            case 10:
                                break;
                            // A carriage return may be followed by a line feed as part of the same
                            // line break, so a following line feed is consumed and any other byte
                            // is put back.
                            case 13:
                                current = this.handler.ReadByte();
                                if (current != 10 && current != -1)
                                    this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                                break;
                            case 110:
                                handler[position++] = 10;
                                break;
                            case 114:
                                handler[position++] = 13;
                                break;
                            case 116:
                                handler[position++] = 9;
                                break;
                            case 98:
                                handler[position++] = 8;
                                break;
                            case 102:
                                handler[position++] = 12;
                                break;
                            case 48:
                            case 49:
                            case 50:
                            case 51:
                            case 52:
                            case 53:
                            case 54:
                            case 55:
                            case 56:
                            case 57:
                                // Up to three digits are read, and each further digit multiplies
                                // the value so far by 8. For "\101" the value goes 1, then 1*8+0 =
                                // 8, then 8*8+1 = 65. The first non-digit is put back, and the
                                // value is cast to a byte.
                                octal = current - 48;
                                current = this.handler.ReadByte();
                                if (current >= 48 && current <= 57)
                                {
                                    octal = octal * 8 + (current - 48);
                                    current = this.handler.ReadByte();
                                    if (current >= 48 && current <= 57)
                                        octal = octal * 8 + (current - 48);
                                    else if (current != -1)
                                        this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                                }
                                else if (current != -1)
                                {
                                    this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                                }
                                
                                handler[position++] = (byte)octal;
                                break;
                            default:
                                handler[position++] = (byte)current;
                                break;
                        }
                        break;
                    default:
                        handler[position++] = (byte)current;
                        break;
                }
            }
            
            return length;
        }

        /// <summary>
        /// Reads a hex string body after '&lt;' up to a '&gt;' or end of stream, and the '&gt;' is
        /// consumed. Digits are taken in pairs, high digit first, and any other byte such as
        /// whitespace is skipped, so "4 1&gt;" stores 4*16+1 = 65. A trailing lone digit is
        /// dropped, because a byte is stored only when its second digit arrives.
        /// </summary>
        internal int SelectReference(byte[] handler)
        {
            int position = 0;
            int length = 0;
            bool hasHighDigit = false;
            int highDigit = 0;
            while (position < handler.Length)
            {
                int current = this.handler.ReadByte();
                switch (current)
                {
                    case -1:
                    case 62:
                        length = position;
                        position = handler.Length;
                        break;
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                    case 70:
                    case 97:
                    case 98:
                    case 99:
                    case 100:
                    case 101:
                    case 102:
                        if (hasHighDigit)
                        {
                            handler[position] = (byte)(highDigit * 16 + SymbolInfo.ReduceTreeNode(current));
                            ++position;
                        }
                        else
                            highDigit = SymbolInfo.ReduceTreeNode(current);
                        // Flipping the flag makes the next digit the other half of the pair.
                        hasHighDigit = !hasHighDigit;
                        break;
                }
            }
            
            return length;
        }

        /// <summary>
        /// Reads the next token into the buffer and returns its length, with its kind in the out
        /// parameter. Whitespace and comments are skipped by looping, and every other first byte
        /// returns after one token. Single-byte tokens such as '[' or '{' return length 0 and only
        /// a kind. At end of stream the kind is MemoryHelper.propStoreHeader and the length is 0.
        /// </summary>
        internal int SplitPackage(byte[] handler, out MemoryHelper syncObjectLength)
        {
            int length = 0;
            int current = 0;
            bool reading = true;
            while (reading)
            {
                current = this.handler.ReadByte();
                switch (current)
                {
                    case -1:
                        syncObjectLength = MemoryHelper.propStoreHeader;
                        return length;
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                        this.SearchBuilder();
                        continue;
                    case 37:
                        this.SplitMenu();
                        continue;
                    case 40:
                        length = this.IncreaseDrive(handler);
                        syncObjectLength = MemoryHelper.generatorInitialized;
                        return length;
                    case 41:
                        syncObjectLength = MemoryHelper.pathAvailable;
                        reading = false;
                        continue;
                    case 43:
                    case 45:
                    case 46:
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                        // The sign, point or digit belongs to the number, so it is put back for
                        // RemoveIcon, which decides between the integer and fractional kinds
                        // itself.
                        this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                        length = this.RemoveIcon(handler, out syncObjectLength);
                        return length;
                    // The '/' is not stored, because DisposePane reads only the name after it.
                    case 47:
                        length = this.DisposePane(handler);
                        syncObjectLength = MemoryHelper.variableHeader;
                        return length;
                    // A second '<' forms the dictionary opener. Otherwise the byte is put back and
                    // the text is read as a hex string, which reports the same kind as a literal
                    // string.
                    case 60:
                        current = this.handler.ReadByte();
                        if (current == 60)
                        {
                            syncObjectLength = MemoryHelper.address;
                            return length;
                        }
                        this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                        length = this.SelectReference(handler);
                        syncObjectLength = MemoryHelper.generatorInitialized;
                        return length;
                    // A second '>' forms the dictionary closer. A lone '>' ends the loop in the
                    // same way as a stray ')'.
                    case 62:
                        current = this.handler.ReadByte();
                        if (current == 62)
                        {
                            syncObjectLength = MemoryHelper.lastData;
                            return length;
                        }
                        syncObjectLength = MemoryHelper.pathAvailable;
                        reading = false;
                        continue;
                    case 91:
                        syncObjectLength = MemoryHelper.messageMap;
                        return length;
                    case 93:
                        syncObjectLength = MemoryHelper.firstReason;
                        return length;
                    case 123:
                        syncObjectLength = MemoryHelper.nextTimer;
                        return length;
                    case 125:
                        syncObjectLength = MemoryHelper.nodeDisposed;
                        return length;
                    default:
                        // Any other byte starts a bare word. It is put back, read with the name
                        // rules, and then classified by BatchBuildConnection.
                        this.handler.Seek(-1L, System.IO.SeekOrigin.Current);
                        length = this.DisposePane(handler);
                        syncObjectLength = SymbolInfo.BatchBuildConnection(handler, length);
                        return length;
                }
            }
            // Reached only after a ')' or a single '>' set reading to false. Returning -1 tells
            // the caller that no token was read.
            syncObjectLength = MemoryHelper.pathAvailable;
            return -1;
        }
    }
}
