/*
 * Reads PDF COS objects from a PdfStream by pulling tokens from a FileToken lexer built over that
 * same stream. From those tokens it builds PdfCosArray, PdfCosDictionary, name, number, string,
 * boolean, null and DockingPaneInfo values. DeployFunction parses an object header of two numbers
 * and an activeLock token, then the value, and for a dictionary followed by a lineLength token it
 * reads the raw stream body through DeleteSolution. DeployContext and RemoveAddin recurse into
 * each other, directly and through ShowControl, to parse nested arrays and dictionaries, and all
 * of them share one caller-supplied byte buffer that holds the current token's bytes. Strings and
 * stream bodies go through the current security handler together with the object and generation
 * numbers, so those numbers must be known before the value is parsed; a lexer failure or an
 * unexpected token makes a parse return null.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class DatabaseConverter
    {
        /// <summary>
        /// The lexer is constructed over this same stream, and DeployFunction and DeleteSolution
        /// read it directly right after the lexer has returned the token that precedes the stream
        /// data.
        /// </summary>
        private Mivoza.Pdf.Core.PdfStream stream;
        private FileToken lexer;
        /// <summary>
        /// Receives the strings parsed by DeployContext, RemoveAddin and DeployFunction and,
        /// through DeployFunction, the stream bodies; it starts as a DeviceSet and can be replaced
        /// through ExtractDomain.
        /// </summary>
        private Mivoza.Pdf.Core.Security.PdfSecurityHandler securityHandler;

        internal DatabaseConverter(Mivoza.Pdf.Core.PdfStream stream)
        {
            this.stream = stream;
            this.lexer = new FileToken(stream);
            this.securityHandler = new DeviceSet();
        }

        internal Mivoza.Pdf.Core.PdfStream HideStream { get { return this.stream; } }
        internal FileToken OpenPane { get { return this.lexer; } }
        /// <summary>
        /// Replacing the handler affects only values parsed afterwards, because each string is
        /// built from the handler's output at parse time.
        /// </summary>
        internal Mivoza.Pdf.Core.Security.PdfSecurityHandler ExtractDomain
        {
            get { return this.securityHandler; }
            set { this.securityHandler = value; }
        }

        /// <summary>
        /// Parses array elements up to the sessionList token that closes the array; the opening
        /// token has already been consumed by the caller. It returns null on a lexer failure or on
        /// any token not allowed inside an array. Numbers are held back in first and second because
        /// two numbers followed by a userDataSet token form one DockingPaneInfo instead of two
        /// numbers. For example, the tokens 1 2 3 then sessionList give [1, 2, 3], while 5 0
        /// userDataSet gives a single DockingPaneInfo(5, 0).
        /// </summary>
        internal Mivoza.Pdf.Core.Cos.PdfCosArray DeployContext(byte[] buffer, long objectNumber, int generation)
        {
            Mivoza.Pdf.Core.Cos.PdfCosArray array = new Mivoza.Pdf.Core.Cos.PdfCosArray();
            // first and second hold up to pendingCount numbers (0 to 2) that have not yet been
            // added to the array.
            int first = 0;
            int second = 0;
            int pendingCount = 0;
            AspectQueue token;
            int length;
            while (true)
            {
                // The token's bytes are read from buffer starting at index 0 for length bytes, so
                // each call replaces what the previous token left there; a negative length ends
                // the parse with null.
                length = this.lexer.DeployFunction(buffer, out token);
                if (length < 0)
                {
                    return null;
                }
                switch (token)
                {
                    case AspectQueue.currentAddress: break;
                    case AspectQueue.userDataSet: break;
                    // Any token that cannot extend a number sequence flushes the held numbers in
                    // their original order, so a closing token or a nested value keeps the element
                    // order intact.
                    default:
                        if (pendingCount > 0)
                        {
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(first));
                        }
                        if (pendingCount > 1)
                        {
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(second));
                        }
                        pendingCount = 0;
                        break;
                }
                // A third number in a row means the oldest can no longer belong to a
                // DockingPaneInfo, so it is added and the window slides by one. In the 1 2 3
                // example, at 3 the array gets 1, first becomes 2, pendingCount drops to 1 and 3
                // lands in second below.
                if (token == AspectQueue.currentAddress && pendingCount == 2)
                {
                    array.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(first));
                    first = second;
                    pendingCount--;
                }
                switch (token)
                {
                    case AspectQueue.syncObjectToken:
                    case AspectQueue.activeLock:
                    case AspectQueue.filterEnabled:
                    case AspectQueue.containerID:
                    case AspectQueue.generatorID:
                    case AspectQueue.lineList:
                        // These tokens end the parse with null, and any held numbers are discarded
                        // along with the partly built array.
                        return null;
                    // The held numbers were already flushed by the first switch, since sessionList
                    // falls into its default case.
                    case AspectQueue.sessionList:
                        {
                            array.ViewMemory = false;
                            return array;
                        }
                    case AspectQueue.currentAddress:
                        {
                            // pendingCount is at most 1 here, because the slide above runs before
                            // this case whenever it was 2.
                            if (pendingCount == 0)
                            {
                                // The value is cast to int here, unlike the nextLine case, which
                                // keeps what HideStream returns.
                                first = (int)DatabaseHelper.HideStream(buffer, 0, length);
                            }
                            if (pendingCount == 1)
                            {
                                second = (int)DatabaseHelper.HideStream(buffer, 0, length);
                            }
                            pendingCount++;
                            break;
                        }
                    case AspectQueue.userDataSet:
                        {
                            // userDataSet needs exactly two held numbers; with one or none the
                            // whole array is rejected.
                            if (pendingCount != 2)
                            {
                                return null;
                            }
                            array.Add(new DockingPaneInfo(first, second));
                            pendingCount = 0;
                            break;
                        }
                    case AspectQueue.outputEnabled:
                        {
                            // The recursive call consumes tokens up to its own closing token and
                            // reuses the same buffer, so nothing from this level's buffer is
                            // needed after it returns.
                            Mivoza.Pdf.Core.Cos.PdfCosArray nestedArray = this.DeployContext(buffer, objectNumber, generation);
                            if (nestedArray == null)
                            {
                                return null;
                            }
                            array.Add(nestedArray);
                            break;
                        }
                    case AspectQueue.keywordsHandle:
                        {
                            Mivoza.Pdf.Core.Cos.PdfCosDictionary nestedDictionary = this.ShowControl(buffer, objectNumber, generation);
                            if (nestedDictionary == null)
                            {
                                return null;
                            }
                            array.Add(nestedDictionary);
                            break;
                        }
                    case AspectQueue.activeLine:
                        {
                            // The name text from RegistryInfo.DeleteSolution.RemoveAddin is
                            // prefixed with '/' before PdfNames.GetMatchingName looks it up.
                            array.Add(Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + RegistryInfo.DeleteSolution.RemoveAddin(buffer, 0, length)));
                            break;
                        }
                    case AspectQueue.nextLine:
                        {
                            // Numbers of this token kind keep whatever HideStream returns, without
                            // the int cast applied to currentAddress numbers.
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(DatabaseHelper.HideStream(buffer, 0, length)));
                            break;
                        }
                    case AspectQueue.nextTimer:
                        {
                            // The token bytes are copied out of the shared buffer before they go
                            // to the security handler, because later tokens overwrite buffer.
                            byte[] data = new byte[length];
                            System.Array.Copy(buffer, data, length);
                            data = this.securityHandler.RebuildProcess(data, (int)objectNumber, generation);
                            if (data == null)
                            {
                                // A null result from the handler becomes an empty string rather
                                // than a failed parse; BinaryValue keeps the handler output
                                // alongside the text form from LoadAction.
                                data = new byte[0];
                            }
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosString(DatabaseHelper.LoadAction(data, 0, data.Length)) { BinaryValue = data });
                            break;
                        }
                    case AspectQueue.messageHeader:
                        {
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosBoolean(true));
                            break;
                        }
                    case AspectQueue.valuesInstance:
                        {
                            array.Add(new Mivoza.Pdf.Core.Cos.PdfCosBoolean(false));
                            break;
                        }
                    case AspectQueue.wrapperAvailable:
                        {
                            array.Add(Mivoza.Pdf.Core.Cos.PdfCosNull.Instance);
                            break;
                        }
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Parses a dictionary body whose opening token is already consumed, using RemoveAddin, and
        /// wraps the collected entries in a PdfCosDictionary.
        /// </summary>
        internal Mivoza.Pdf.Core.Cos.PdfCosDictionary ShowControl(byte[] buffer, long objectNumber, int generation)
        {
            return new Mivoza.Pdf.Core.Cos.PdfCosDictionary(this.RemoveAddin(buffer, objectNumber, generation));
        }

        /// <summary>
        /// Reads key/value pairs until a containerID token, or a generatorCollection token whose
        /// bytes are exactly 'I','D', and returns the entries collected so far. Every key must be
        /// an activeLine token; otherwise the result is null. Values are parsed like array
        /// elements, except that a number token triggers a lookahead: two numbers followed by
        /// userDataSet become a DockingPaneInfo, while a number followed by a key or an end token
        /// is stored as a plain number.
        /// </summary>
        internal System.Collections.Generic.Dictionary<Mivoza.Pdf.Core.Cos.PdfCosName, Mivoza.Pdf.Core.Cos.PdfCosObject> RemoveAddin(byte[] buffer, long objectNumber, int generation)
        {
            AspectQueue token;
            string key = null;
            Mivoza.Pdf.Core.Cos.PdfCosObject value;
            int length;
            long number, generationNumber;
            bool again = true;
            System.Collections.Generic.Dictionary<Mivoza.Pdf.Core.Cos.PdfCosName, Mivoza.Pdf.Core.Cos.PdfCosObject> dictionary = new System.Collections.Generic.Dictionary<Mivoza.Pdf.Core.Cos.PdfCosName, Mivoza.Pdf.Core.Cos.PdfCosObject>();
            while (true)
            {
                length = this.lexer.DeployFunction(buffer, out token);
                if (length < 0)
                {
                    return null;
                }
                again = true;
                // The inner loop lets a token already read as lookahead be handled again as the
                // next key or end marker without another lexer call; only the number branch below
                // sets again and uses continue for this.
                while (again)
                {
                    again = false;
                    if (token == AspectQueue.containerID)
                    {
                        return dictionary;
                    }
                    // This end check compares the token bytes themselves, so it relies on buffer
                    // still holding the current token.
                    if (token == AspectQueue.generatorCollection && length == 2 && buffer[0] == 'I' && buffer[1] == 'D')
                    {
                        return dictionary;
                    }
                    if (token != AspectQueue.activeLine)
                    {
                        return null;
                    }
                    // The key text is taken now because the next lexer call overwrites buffer.
                    key = RegistryInfo.DeleteSolution.RemoveAddin(buffer, 0, length);
                    length = this.lexer.DeployFunction(buffer, out token);
                    if (length < 0)
                    {
                        return null;
                    }
                    switch (token)
                    {
                        case AspectQueue.outputEnabled:
                            {
                                value = this.DeployContext(buffer, objectNumber, generation);
                                if (value == null)
                                {
                                    return null;
                                }
                                break;
                            }
                        case AspectQueue.keywordsHandle:
                            {
                                value = this.ShowControl(buffer, objectNumber, generation);
                                if (value == null)
                                {
                                    return null;
                                }
                                break;
                            }
                        case AspectQueue.activeLine:
                            {
                                value = Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + RegistryInfo.DeleteSolution.RemoveAddin(buffer, 0, length));
                                break;
                            }
                        case AspectQueue.nextLine:
                            {
                                value = new Mivoza.Pdf.Core.Cos.PdfCosNumber(DatabaseHelper.HideStream(buffer, 0, length));
                                break;
                            }
                        case AspectQueue.nextTimer:
                            {
                                byte[] data = new byte[length];
                                System.Array.Copy(buffer, data, length);
                                data = this.securityHandler.RebuildProcess(data, (int)objectNumber, generation);
                                if (data != null)
                                {
                                    value = new Mivoza.Pdf.Core.Cos.PdfCosString(DatabaseHelper.LoadAction(data, 0, data.Length));
                                    ((Mivoza.Pdf.Core.Cos.PdfCosString)value).BinaryValue = data;
                                }
                                else
                                {
                                    value = new Mivoza.Pdf.Core.Cos.PdfCosString();
                                }
                                break;
                            }
                        case AspectQueue.messageHeader:
                            {
                                value = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(true);
                                break;
                            }
                        case AspectQueue.valuesInstance:
                            {
                                value = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(false);
                                break;
                            }
                        case AspectQueue.wrapperAvailable:
                            {
                                value = Mivoza.Pdf.Core.Cos.PdfCosNull.Instance;
                                break;
                            }
                        // Number value: one more token is read to tell a plain number from the
                        // start of a number-number-userDataSet triple. For example, key A, 42, key
                        // B stores A = 42 and then reprocesses B as the next key, while key A, 3,
                        // 0, userDataSet stores A = DockingPaneInfo(3, 0).
                        case AspectQueue.currentAddress:
                            {
                                number = (long)DatabaseHelper.HideStream(buffer, 0, length);
                                length = this.lexer.DeployFunction(buffer, out token);
                                if (length < 0)
                                {
                                    return null;
                                }
                                if (token == AspectQueue.containerID || token == AspectQueue.activeLine ||
                                    (token == AspectQueue.generatorCollection && length == 2 && buffer[0] == 'I' && buffer[1] == 'D'))
                                {
                                    Mivoza.Pdf.Core.Cos.PdfCosName numberKey = Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + key);
                                    // The number is stored right away under this key, because
                                    // continue skips the shared store step after the switch; a
                                    // repeated key overwrites the earlier entry.
                                    dictionary[numberKey] = new Mivoza.Pdf.Core.Cos.PdfCosNumber(number);
                                    // Setting again and continuing re-enters the inner loop with
                                    // the lookahead token still in token and buffer.
                                    again = true;
                                    continue;
                                }
                                if (token == AspectQueue.currentAddress)
                                {
                                    generationNumber = (long)DatabaseHelper.HideStream(buffer, 0, length);
                                    length = this.lexer.DeployFunction(buffer, out token);
                                    if (length < 0)
                                    {
                                        return null;
                                    }
                                    if (token == AspectQueue.userDataSet)
                                    {
                                        // Both numbers are cast to int for the DockingPaneInfo.
                                        value = new DockingPaneInfo((int)number, (int)generationNumber);
                                        break;
                                    }
                                }
                                // Two numbers not followed by userDataSet, or a number followed by
                                // anything other than a key, a second number or an end token,
                                // rejects the whole dictionary.
                                return null;
                            }
                        default:
                            {
                                return null;
                            }
                    }
                    // Entries with an empty key are dropped, and a repeated key keeps the later
                    // value because the indexer overwrites.
                    if (key != null)
                    {
                        if (key.Length > 0)
                        {
                            Mivoza.Pdf.Core.Cos.PdfCosName entryKey = Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + key);
                            dictionary[entryKey] = value;
                        }
                    }
                    key = null;
                    value = null;
                }
            }
        }

        /// <summary>
        /// Parses one value with no object header and no lookahead, so both number token kinds
        /// become plain PdfCosNumber values and three tokens such as 5 0 userDataSet are never
        /// combined here. Top-level strings are built straight from buffer without the security
        /// handler. Nested arrays and dictionaries are parsed with object number 0 and generation
        /// 0, which are the numbers their strings are given to the handler with. A dictionary comes
        /// back as a PdfCosDictionaryContainer carrying objectNumber in both SelectDrive and
        /// OriginalObjectNumber.
        /// </summary>
        internal Mivoza.Pdf.Core.Cos.PdfCosObject AddMethod(byte[] buffer, int objectNumber)
        {
            AspectQueue token;
            Mivoza.Pdf.Core.Cos.PdfCosObject result = null;
            int length = this.lexer.DeployFunction(buffer, out token);
            if (length < 0)
            {
                return null;
            }
            switch (token)
            {
                case AspectQueue.outputEnabled:
                    {
                        result = this.DeployContext(buffer, 0L, 0);
                        if (result == null)
                        {
                            return null;
                        }
                        break;
                    }
                case AspectQueue.keywordsHandle:
                    {
                        System.Collections.Generic.Dictionary<Mivoza.Pdf.Core.Cos.PdfCosName, Mivoza.Pdf.Core.Cos.PdfCosObject> entries = this.RemoveAddin(buffer, 0L, 0);
                        if (entries == null)
                        {
                            return null;
                        }
                        result = new Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer(entries) { SelectDrive = objectNumber, OriginalObjectNumber = objectNumber };
                        break;
                    }
                case AspectQueue.activeLine:
                    {
                        result = Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + RegistryInfo.DeleteSolution.RemoveAddin(buffer, 0, length));
                        break;
                    }
                case AspectQueue.currentAddress:
                case AspectQueue.nextLine:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosNumber(DatabaseHelper.HideStream(buffer, 0, length));
                        break;
                    }
                case AspectQueue.nextTimer:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosString(DatabaseHelper.LoadAction(buffer, 0, length));
                        break;
                    }
                case AspectQueue.messageHeader:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(true);
                        break;
                    }
                case AspectQueue.valuesInstance:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(false);
                        break;
                    }
                case AspectQueue.wrapperAvailable:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosNull();
                        break;
                    }
                default:
                    return null;
            }
            return result;
        }

        /// <summary>
        /// Parses a full object: object number, generation number, an activeLock token, the value,
        /// and then the token after the value; a lexer failure or an unexpected token at any step
        /// gives null. When that trailing token is lineLength, the raw bytes after the line end are
        /// read as the stream body using the dictionary's /Length entry, and the dictionary becomes
        /// a stream container holding that body and its start offset. Any other dictionary becomes
        /// a plain container, and every dictionary result gets the object and generation numbers
        /// attached.
        /// </summary>
        internal Mivoza.Pdf.Core.Cos.PdfCosObject DeployFunction(byte[] buffer)
        {
            Mivoza.Pdf.Core.Cos.PdfCosObject result = null;
            long objectNumber = 0, dataOffset = 0;
            int generation = 0;
            AspectQueue token;
            int first, second;
            Mivoza.Pdf.Core.PdfBlockStream streamData = null;
            int length = this.lexer.DeployFunction(buffer, out token);
            if (length < 0)
            {
                return null;
            }
            if (token != AspectQueue.currentAddress)
            {
                return null;
            }
            // The object number passes through an int cast, so it is limited to int range even
            // though it is held in a long.
            objectNumber = (int)DatabaseHelper.HideStream(buffer, 0, length);
            length = this.lexer.DeployFunction(buffer, out token);
            if (length < 0)
            {
                return null;
            }
            if (token != AspectQueue.currentAddress)
            {
                return null;
            }
            generation = (int)DatabaseHelper.HideStream(buffer, 0, length);
            length = this.lexer.DeployFunction(buffer, out token);
            if (length < 0)
            {
                return null;
            }
            if (token != AspectQueue.activeLock)
            {
                return null;
            }
            length = this.lexer.DeployFunction(buffer, out token);
            if (length < 0)
            {
                return null;
            }
            // Set when the lookahead made while parsing a number value, or a filterEnabled value
            // itself, already is the token after the value, so it must not be read again below.
            bool tokenConsumed = false;
            switch (token)
            {
                case AspectQueue.outputEnabled:
                    {
                        result = this.DeployContext(buffer, objectNumber, generation);
                        if (result == null)
                        {
                            return null;
                        }
                        break;
                    }
                case AspectQueue.keywordsHandle:
                    {
                        result = this.ShowControl(buffer, objectNumber, generation);
                        if (result == null)
                        {
                            return null;
                        }
                        break;
                    }
                case AspectQueue.activeLine:
                    {
                        result = Mivoza.Pdf.Core.PdfNames.GetMatchingName("/" + RegistryInfo.DeleteSolution.RemoveAddin(buffer, 0, length));
                        break;
                    }
                case AspectQueue.nextLine:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosNumber(DatabaseHelper.HideStream(buffer, 0, length));
                        break;
                    }
                case AspectQueue.nextTimer:
                    {
                        byte[] data = new byte[length];
                        System.Array.Copy(buffer, data, length);
                        data = this.securityHandler.RebuildProcess(data, (int)objectNumber, generation);
                        if (data != null)
                        {
                            result = new Mivoza.Pdf.Core.Cos.PdfCosString(DatabaseHelper.LoadAction(data, 0, data.Length));
                            ((Mivoza.Pdf.Core.Cos.PdfCosString)result).BinaryValue = data;
                        }
                        else
                        {
                            result = Mivoza.Pdf.Core.Cos.PdfCosNull.Instance;
                        }
                        break;
                    }
                case AspectQueue.messageHeader:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(true);
                        break;
                    }
                case AspectQueue.valuesInstance:
                    {
                        result = new Mivoza.Pdf.Core.Cos.PdfCosBoolean(false);
                        break;
                    }
                case AspectQueue.wrapperAvailable:
                    {
                        result = Mivoza.Pdf.Core.Cos.PdfCosNull.Instance;
                        break;
                    }
                case AspectQueue.currentAddress:
                    {
                        first = (int)DatabaseHelper.HideStream(buffer, 0, length);
                        length = this.lexer.DeployFunction(buffer, out token);
                        if (length < 0)
                        {
                            return null;
                        }
                        // A number followed by lineLength or filterEnabled is a complete numeric
                        // value, and that lookahead token serves as the trailing token.
                        if (token == AspectQueue.lineLength || token == AspectQueue.filterEnabled)
                        {
                            result = new Mivoza.Pdf.Core.Cos.PdfCosNumber(first);
                            tokenConsumed = true;
                        }
                        else
                        {
                            // Otherwise only number, number, userDataSet is accepted, e.g. 12 0
                            // userDataSet gives DockingPaneInfo(12, 0); anything else returns
                            // null.
                            if (token == AspectQueue.currentAddress)
                            {
                                second = (int)DatabaseHelper.HideStream(buffer, 0, length);
                                length = this.lexer.DeployFunction(buffer, out token);
                                if (length < 0)
                                {
                                    return null;
                                }
                                if (token == AspectQueue.userDataSet)
                                {
                                    result = new DockingPaneInfo(first, second);
                                    break;
                                }
                            }
                            return null;
                        }
                        break;
                    }
                // filterEnabled straight after the header gives a null value, and the same token
                // serves as the trailing token.
                case AspectQueue.filterEnabled:
                    {
                        result = Mivoza.Pdf.Core.Cos.PdfCosNull.Instance;
                        tokenConsumed = true;
                        break;
                    }
                default:
                    return null;
            }
            if (!tokenConsumed)
            {
                length = this.lexer.DeployFunction(buffer, out token);
                if (length < 0)
                {
                    return null;
                }
            }
            if (token == AspectQueue.lineLength)
            {
                // Stream data starts after the line end that follows the lineLength token. Spaces
                // are skipped and the first other byte is consumed; when that byte is a carriage
                // return, a directly following line feed is consumed too, checked with Peek so
                // that no other byte is taken.
                int nextByte = this.stream.ReadByte();
                while (nextByte == ' ')
                {
                    nextByte = this.stream.ReadByte();
                }
                if (nextByte == '\r')
                {
                    nextByte = this.stream.Peek();
                    if (nextByte == '\n')
                    {
                        nextByte = this.stream.ReadByte();
                    }
                }
                dataOffset = this.stream.Position;
                // AttachControl gets -1 as its fallback; when the value is negative, no body is
                // read and streamData stays null, while the offset is still stored below.
                int streamLength = ((Mivoza.Pdf.Core.Cos.PdfCosDictionary)result).AttachControl("/Length", -1);
                if (streamLength >= 0)
                {
                    streamData = this.DeleteSolution(streamLength, (int)objectNumber, generation, this.securityHandler, buffer);
                }
            }
            else if (token == AspectQueue.filterEnabled)
            {
                // No stream follows a filterEnabled or any other trailing token, so dataOffset
                // stays 0 and the check below chooses the plain container.
                dataOffset = 0;
            }
            else
            {
                dataOffset = 0;
            }
            // Only dictionaries are wrapped; names, numbers, arrays and the other values are
            // returned as parsed, without the object numbers.
            if (result.Type == Mivoza.Pdf.Core.Cos.PdfCosObjectType.Dictionary)
            {
                Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer container = null;
                if (dataOffset > 0)
                {
                    container = ((Mivoza.Pdf.Core.Cos.PdfCosDictionary)result).RebuildTreeNode();
                    ((Mivoza.Pdf.Core.Cos.PdfCosStream)container).InternalStream = streamData;
                    ((Mivoza.Pdf.Core.Cos.PdfCosStream)container).SaveCommand = dataOffset;
                }
                else
                {
                    container = ((Mivoza.Pdf.Core.Cos.PdfCosDictionary)result).NavigateResource();
                }
                // SelectDrive and OriginalObjectNumber both start as the parsed object number, and
                // SplitQueue holds the generation.
                container.SelectDrive = objectNumber;
                container.OriginalObjectNumber = objectNumber;
                container.SplitQueue = generation;
                result = container;
            }
            return result;
        }

        /// <summary>
        /// Copies length bytes from the stream into a new PdfBlockStream in chunks no larger than
        /// buffer, overwriting buffer along the way. It then rewinds the copy and passes it through
        /// handler.RebuildProcess with the object and generation numbers. For example, a length of
        /// 10000 with a 4096-byte buffer reads 4096, 4096 and 1808 bytes; a length of 0 runs one
        /// empty read.
        /// </summary>
        internal Mivoza.Pdf.Core.PdfBlockStream DeleteSolution(int length, int objectNumber, int generation, Mivoza.Pdf.Core.Security.PdfSecurityHandler handler, byte[] buffer)
        {
            int chunkSize = 0;
            int bytesRead = 0;
            Mivoza.Pdf.Core.PdfBlockStream data = new Mivoza.Pdf.Core.PdfBlockStream();
            do
            {
                chunkSize = buffer.Length < length ? buffer.Length : length;
                // A read shorter than the chunk ends the loop even if length is still above zero,
                // so an early end of data yields a shorter body rather than an error.
                bytesRead = this.stream.Read(buffer, 0, chunkSize);
                data.Write(buffer, 0, bytesRead);
                length -= bytesRead;
            }
            while (length > 0 && chunkSize == bytesRead);
            data.Position = 0;
            // The as cast makes the result null when the handler returns something other than a
            // PdfBlockStream.
            data = handler.RebuildProcess(data, objectNumber, generation) as Mivoza.Pdf.Core.PdfBlockStream;
            return data;
        }
    }
}
