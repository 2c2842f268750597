/*
 * Turns the token stream of a PdfStream into COS objects: arrays, dictionaries, names, numbers,
 * strings, booleans, null, indirect references and stream objects. Every read goes through the
 * SymbolInfo tokenizer, which puts the current token's bytes into the caller's buffer and returns
 * their count; a negative count ends the parse. RemoveIcon and DecryptDictionaryElement call each
 * other for nested containers. SplitPackage reads a whole "number number keyword value" definition
 * and, when a stream keyword follows, reads the raw stream bytes through SplitProject. String and
 * stream bytes pass through the current PdfSecurityHandler together with the owning object and
 * generation numbers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// One instance holds one stream, one tokenizer and one security handler. All parse methods
	/// share the caller's buffer, so each token's bytes are only valid until the next SplitPackage
	/// call on _parnet.
	/// </summary>
	internal class PageStack
	{
		private PdfStream _pdfStream;
		/// <summary>
		/// Tokenizer built over the same PdfStream that SplitProject later reads raw bytes from.
		/// </summary>
		private SymbolInfo _parnet;
		private PdfSecurityHandler _securityHandler;

		internal PageStack(PdfStream pdfStream)
		{
			_pdfStream = pdfStream;
			_parnet = new SymbolInfo(pdfStream);
			// Default handler used for strings and streams until SplitMenu replaces it.
			_securityHandler = new BookmarkScope();
		}

		internal PdfStream BatchBuildConnection { get { return _pdfStream; } }

		internal SymbolInfo SearchBuilder { get { return _parnet; } }

		/// <summary>
		/// A handler assigned here affects every later string and stream decode by this instance.
		/// </summary>
		internal PdfSecurityHandler SplitMenu { get { return _securityHandler; } set { _securityHandler = value; } }

		/// <summary>
		/// Parses array items up to the closing firstReason token, so the opening token must
		/// already be consumed. It returns null on a negative token count, on any unexpected token,
		/// or when a nested container fails. Integer tokens are held back, up to two at a time,
		/// because two integers followed by firstName form an indirect reference. For "1 0 R 5 ]"
		/// the result is a reference to object 1 generation 0, followed by the number 5.
		/// </summary>
		internal PdfCosArray RemoveIcon(byte[] buffer, long rootObjectNumber, int rootGenerationNumber)
		{
			int first = 0;
			int second = 0;
			// Counts the pending integers held in first and second; it is always 0, 1 or 2.
			int arrayMode = 0;

			// Nested arrays and dictionaries recurse through this method and DisposePane. Deep
			// nesting therefore returns null here instead of overflowing the stack.
			if (!HasSufficientStack())
			{
				return null;
			}

			PdfCosArray retVal = new PdfCosArray();

			while (true)
			{
				MemoryHelper tokenType;
				int res = _parnet.SplitPackage(buffer, out tokenType);

				if (res < 0)
				{
					break;
				}

				switch (tokenType)
				{
					// Integers and firstName keep the pending integers; any other token first
					// writes them out as plain numbers.
					case MemoryHelper.handler:
					case MemoryHelper.firstName:
						break;
					default:
						{
							if (arrayMode > 0)
							{
								retVal.Add(new PdfCosNumber(first));

							}

							if (arrayMode > 1)
							{
								retVal.Add(new PdfCosNumber(second));
							}

							arrayMode = 0;
						}
						break;
				}

				// A third integer in a row means the oldest one cannot start a reference. It is
				// written out and the window shifts: for "3 4 5" the 3 is added and 4 becomes
				// first, and the 5 then becomes second in the next switch.
				if (tokenType == MemoryHelper.handler && arrayMode == 2)
				{
					retVal.Add(new PdfCosNumber(first));
					first = second;
					arrayMode--;
				}

				switch (tokenType)
				{
					case MemoryHelper.firstReason:
						// The parsed array starts unmodified, also when it is nested.
						retVal.ViewMemory = false;
						return retVal;
					case MemoryHelper.handler:
						if (arrayMode == 0)
						{
							first = (int)EditorTable.BatchBuildConnection(buffer, 0, res);
						}
						if (arrayMode == 1)
						{
							second = (int)EditorTable.BatchBuildConnection(buffer, 0, res);
						}
						arrayMode++;
						break;
					case MemoryHelper.firstName:
						// firstName is only valid right after exactly two integers; otherwise the
						// array is rejected.
						if (arrayMode != 2)
						{
							return null;
						}
						retVal.Add(new PdfCosIndirectReference(first, second));
						arrayMode = 0;
						break;
					case MemoryHelper.messageMap:
						PdfCosArray array = RemoveIcon(buffer, rootObjectNumber, rootGenerationNumber);

						if (array == null)
						{
							return null;
						}
						retVal.Add(array);
						break;
					case MemoryHelper.address:
						PdfCosDictionary dic = DisposePane(buffer, rootObjectNumber, rootGenerationNumber);

						if (dic == null)
						{
							return null;
						}
						retVal.Add(dic);
						break;
					case MemoryHelper.variableHeader:
						retVal.Add(PdfNames.GetMatchingName("/" + Encoding.Latin1.GetString(buffer, 0, res)));
						break;
					case MemoryHelper.syncObjectLength:
						retVal.Add(new PdfCosNumber(EditorTable.BatchBuildConnection(buffer, 0, res)));
						break;
					// The token bytes are copied first because the nested handler call and later
					// tokens reuse buffer. A null handler result becomes an empty string.
					case MemoryHelper.generatorInitialized:
						byte[] toCopy = new byte[res];
						Array.Copy(buffer, toCopy, res);
						toCopy = _securityHandler.ResolvePciture(toCopy, (int)rootObjectNumber, rootGenerationNumber);

						if (toCopy == null)
						{
							toCopy = new byte[0];
						}

						// Latin1 maps each byte to one char, so the text keeps the byte count.
						// BinaryValue keeps the exact bytes.
						PdfCosString hexString = new PdfCosString(Encoding.Latin1.GetString(toCopy, 0, toCopy.Length));
						hexString.BinaryValue = toCopy;
						retVal.Add(hexString);
						break;
					case MemoryHelper.uriCollection:
						retVal.Add(new PdfCosBoolean(true));
						break;
					case MemoryHelper.containerAvailable:
						retVal.Add(new PdfCosBoolean(false));
						break;
					case MemoryHelper.firstVersion:
						retVal.Add(PdfCosNull.Instance);
						break;
					default:
						return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Wraps the key/value map that DecryptDictionaryElement reads for the same object numbers.
		/// </summary>
		internal PdfCosDictionary DisposePane(byte[] buffer, long rootObjectNumber, int rootGenerationNumber)
		{
			return new PdfCosDictionary(DecryptDictionaryElement(buffer, rootObjectNumber, rootGenerationNumber));
		}

		/// <summary>
		/// Reads "/Key value" pairs until a lastData token, or until a two-byte messageHeader token
		/// with the bytes shown, and returns null on any malformed entry. The inner loop exists
		/// because an integer value needs one token of lookahead. When that extra token starts the
		/// next key or ends the dictionary, it is handled as the next loop pass instead of being
		/// read again.
		/// </summary>
		internal Dictionary<PdfCosName, PdfCosObject> DecryptDictionaryElement(byte[] buffer, long rootObjectNumber, int rootGenerationNumber)
		{
			string name = null;
			bool sucess = true;

			if (!HasSufficientStack())
			{
				return null;
			}

			Dictionary<PdfCosName, PdfCosObject> retVal = new Dictionary<PdfCosName, PdfCosObject>();
			while (true)
			{
				MemoryHelper tokenType;
				int res = _parnet.SplitPackage(buffer, out tokenType);

				if (res < 0)
				{
					return null;
				}

				sucess = true;
				// sucess is set back to true only on the integer-lookahead path, which makes the
				// loop reuse the token already in buffer.
				while (sucess)
				{
					sucess = false;
					if (tokenType == MemoryHelper.lastData)
					{
						return retVal;
					}
					if (tokenType == MemoryHelper.messageHeader && res == 2
						&& buffer[0] == 0x49 && buffer[1] == 0x44)
					{
						return retVal;
					}

					if (tokenType != MemoryHelper.variableHeader)
					{
						return null;
					}

					// name keeps the key text without its slash; the slash is added back when the
					// PdfCosName is looked up.
					name = Encoding.Latin1.GetString(buffer, 0, res);

					res = _parnet.SplitPackage(buffer, out tokenType);

					if (res < 0)
					{
						return null;
					}

					PdfCosObject obj = null;
					switch (tokenType)
					{
						case MemoryHelper.messageMap:
							obj = RemoveIcon(buffer, rootObjectNumber, rootGenerationNumber);

							if (obj == null)
							{
								return null;
							}

							break;
						case MemoryHelper.address:
							obj = DisposePane(buffer, rootObjectNumber, rootGenerationNumber);

							if (obj == null)
							{
								return null;
							}

							break;
						case MemoryHelper.variableHeader:
							obj = PdfNames.GetMatchingName("/" + Encoding.Latin1.GetString(buffer, 0, res));
							break;
						case MemoryHelper.syncObjectLength:
							obj = new PdfCosNumber(EditorTable.BatchBuildConnection(buffer, 0, res));
							break;
						case MemoryHelper.generatorInitialized:

							byte[] toCopy = new byte[res];
							Array.Copy(buffer, toCopy, res);
							toCopy = _securityHandler.ResolvePciture(toCopy, (int)rootObjectNumber, rootGenerationNumber);

							if (toCopy != null)
							{
								obj = new PdfCosString(Encoding.Latin1.GetString(toCopy, 0, toCopy.Length));
								(obj as PdfCosString).BinaryValue = toCopy;
							}
							else
							{
								obj = new PdfCosString();
							}
							break;
						case MemoryHelper.uriCollection:
							obj = new PdfCosBoolean(true);
							break;
						case MemoryHelper.containerAvailable:
							obj = new PdfCosBoolean(false);
							break;
						case MemoryHelper.firstVersion:
							obj = PdfCosNull.Instance;
							break;
						// Reads ahead to tell a plain integer from a "num gen R" reference.
						case MemoryHelper.handler:

							long objectNumber = (long)EditorTable.BatchBuildConnection(buffer, 0, res);

							res = _parnet.SplitPackage(buffer, out tokenType);

							if (res < 0)
							{
								return null;
							}

							// For "/Length 12 /Filter", the token after 12 is a name. So Length
							// maps to 12, and Filter is handled as the next key without another
							// read.
							if (tokenType == MemoryHelper.lastData || tokenType == MemoryHelper.variableHeader
								|| (tokenType == MemoryHelper.messageHeader && res == 2
								&& buffer[0] == 0x49 && buffer[1] == 0x44))
							{
								PdfCosName cosName2 = PdfNames.GetMatchingName("/" + name);
								retVal[cosName2] = new PdfCosNumber(objectNumber);
								sucess = true;
								continue;
							}

							if (tokenType == MemoryHelper.handler)
							{
								int genNum = (int)(long)EditorTable.BatchBuildConnection(buffer, 0, res);

								res = _parnet.SplitPackage(buffer, out tokenType);

								if (res < 0)
								{
									return null;
								}

								if (tokenType == MemoryHelper.firstName)
								{
									obj = new PdfCosIndirectReference((int)objectNumber, genNum);
									// This break leaves the switch, so the reference is stored
									// under name below.
									break;
								}
							}
							return null;
						default:
							return null;
					}

					// Only non-empty keys are stored here; the value is dropped otherwise.
					if (name != null && name.Length > 0)
					{
						PdfCosName cosName = PdfNames.GetMatchingName("/" + name);
						retVal[cosName] = obj;
					}

					name = null;
					obj = null;
				}
			}
		}

		/// <summary>
		/// Returns false when RuntimeHelpers.EnsureSufficientExecutionStack throws
		/// InsufficientExecutionStackException, which lets the recursive parsers stop cleanly.
		/// </summary>
		private static bool HasSufficientStack()
		{
			try
			{
				RuntimeHelpers.EnsureSufficientExecutionStack();
				return true;
			}
			catch (InsufficientExecutionStackException)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads one bare value with no "num gen keyword" header. Nested containers get object and
		/// generation 0, and string bytes do not pass through the security handler. An integer
		/// stays a plain number here, with no lookahead for a reference.
		/// </summary>
		internal PdfCosObject SelectReference(byte[] buffer, int rootObjectNumber)
		{
			PdfCosObject value = null;

			MemoryHelper tokenType;
			int res = _parnet.SplitPackage(buffer, out tokenType);

			if (res < 0)
			{
				return null;
			}

			switch (tokenType)
			{
				case MemoryHelper.messageMap:
					value = RemoveIcon(buffer, 0, 0);
					if (value == null)
					{
						return null;
					}
					break;
				case MemoryHelper.address:

					Dictionary<PdfCosName, PdfCosObject> dic = DecryptDictionaryElement(buffer, 0, 0);

					if (dic == null)
					{
						return null;
					}
					// Only a top-level dictionary becomes a container, and it carries
					// rootObjectNumber as both object numbers.
					value = new PdfCosDictionaryContainer(dic);
					(value as PdfCosDictionaryContainer).OpenSelection = rootObjectNumber;
					(value as PdfCosDictionaryContainer).OriginalObjectNumber = rootObjectNumber;
					break;
				case MemoryHelper.variableHeader:
					value = PdfNames.GetMatchingName("/" + Encoding.Latin1.GetString(buffer, 0, res));
					break;
				case MemoryHelper.handler:
				case MemoryHelper.syncObjectLength:
					value = new PdfCosNumber(EditorTable.BatchBuildConnection(buffer, 0, res));
					break;
				case MemoryHelper.generatorInitialized:
					value = new PdfCosString(Encoding.Latin1.GetString(buffer, 0, res));
					break;
				case MemoryHelper.uriCollection:
					value = new PdfCosBoolean(true);
					break;
				case MemoryHelper.containerAvailable:
					value = new PdfCosBoolean(false);
					break;
				case MemoryHelper.firstVersion:
					value = new PdfCosNull();
					break;
				default:
					return null;
			}

			return value;
		}

		/// <summary>
		/// Reads a full object definition: two integers, a uri keyword token, the value, then one
		/// more token that may open stream data. It returns null when the header or value is
		/// malformed. With expectedType "number", the value must be a syncObjectLength or handler
		/// token.
		/// </summary>
		internal PdfCosObject SplitPackage(byte[] buffer, bool fillStreamData = true, string expectedType = "")
		{
			PdfCosObject value = null;

			long objectNumber = 0;
			int generationNumber = 0;

			long contentsPosition = 0;

			PdfBlockStream streamData = null;

			MemoryHelper tokenType;
			int res = _parnet.SplitPackage(buffer, out tokenType);

			if (res < 0)
			{
				return null;
			}

			if (tokenType != MemoryHelper.handler)
			{
				return null;
			}

			// BatchBuildConnection's result is narrowed to int before it is widened into
			// objectNumber.
			objectNumber = (int)EditorTable.BatchBuildConnection(buffer, 0, res);

			res = _parnet.SplitPackage(buffer, out tokenType);
			if (res < 0)
			{
				return null;
			}

			if (tokenType != MemoryHelper.handler)
			{
				return null;
			}

			generationNumber = (int)EditorTable.BatchBuildConnection(buffer, 0, res);

			res = _parnet.SplitPackage(buffer, out tokenType);

			if (res < 0)
			{
				return null;
			}

			if (tokenType != MemoryHelper.uri)
			{
				return null;
			}

			res = _parnet.SplitPackage(buffer, out tokenType);

			if (res < 0)
			{
				return null;
			}

			bool ignoreToken = false;

			if (expectedType == "number" && tokenType != MemoryHelper.syncObjectLength && tokenType != MemoryHelper.handler)
			{
				return null;
			}

			switch (tokenType)
			{
				case MemoryHelper.messageMap:
					value = RemoveIcon(buffer, objectNumber, generationNumber);
					if (value == null)
					{
						return null;
					}
					break;
				case MemoryHelper.address:
					value = DisposePane(buffer, objectNumber, generationNumber);
					if (value == null)
					{
						return null;
					}
					break;
				case MemoryHelper.variableHeader:
					value = PdfNames.GetMatchingName("/" + Encoding.Latin1.GetString(buffer, 0, res));
					break;
				case MemoryHelper.syncObjectLength:
					value = new PdfCosNumber(EditorTable.BatchBuildConnection(buffer, 0, res));
					break;
				case MemoryHelper.generatorInitialized:
					byte[] toCopy = new byte[res];
					Array.Copy(buffer, toCopy, res);
					toCopy = _securityHandler.ResolvePciture(toCopy, (int)objectNumber, generationNumber);

					if (toCopy != null)
					{
						value = new PdfCosString(Encoding.Latin1.GetString(toCopy, 0, toCopy.Length));
						(value as PdfCosString).BinaryValue = toCopy;
					}
					else
					{
						value = PdfCosNull.Instance;
					}
					break;
				case MemoryHelper.uriCollection:
					value = new PdfCosBoolean(true);
					break;
				case MemoryHelper.containerAvailable:
					value = new PdfCosBoolean(false);
					break;
				case MemoryHelper.firstVersion:
					value = PdfCosNull.Instance;
					break;
				// An integer value needs lookahead. If the next token is keywordsPosition or
				// lastName, the value is a plain number and that token becomes the closing token
				// below.
				case MemoryHelper.handler:

					int offset = (int)EditorTable.BatchBuildConnection(buffer, 0, res);

					res = _parnet.SplitPackage(buffer, out tokenType);

					if (res < 0)
					{
						return null;
					}

					if (tokenType == MemoryHelper.keywordsPosition || tokenType == MemoryHelper.lastName)
					{
						value = new PdfCosNumber(offset);
						ignoreToken = true;
						break;
					}

					if (tokenType == MemoryHelper.handler)
					{
						int genNum = (int)EditorTable.BatchBuildConnection(buffer, 0, res);

						res = _parnet.SplitPackage(buffer, out tokenType);

						if (res < 0)
						{
							return null;
						}

						if (tokenType == MemoryHelper.firstName)
						{
							value = new PdfCosIndirectReference(offset, genNum);
							break;
						}
					}
					return null;
				// A lastName token right after the header gives a null value, and it also serves
				// as the closing token.
				case MemoryHelper.lastName:
					value = PdfCosNull.Instance;
					ignoreToken = true;
					break;
				default:
					return null;
			}

			// The token after the value is read here unless the lookahead above already consumed
			// it.
			if (!ignoreToken)
			{
				res = _parnet.SplitPackage(buffer, out tokenType);

				if (res < 0)
				{
					return null;
				}
			}

			// Stream data starts after the keyword. Spaces are skipped, and a CR is consumed
			// together with a following LF. Any other first byte read here is also consumed, so
			// contentsPosition points just past it.
			if (tokenType == MemoryHelper.keywordsPosition)
			{
				int readedByte = _pdfStream.ReadByte();

				while (readedByte == 0x20) // skip spaces.
				{
					readedByte = _pdfStream.ReadByte();
				}

				if (readedByte == 0x0D)
				{
					readedByte = _pdfStream.Peek();

					if (readedByte == 0x0A)
					{
						readedByte = _pdfStream.ReadByte();
					}
				}

				contentsPosition = _pdfStream.Position;

				// Only a non-negative /Length result leads to reading data. With fillStreamData
				// false, only the position is recorded.
				int lengthToken = (value as PdfCosDictionary).AttachControl("/Length", -1);

				if (lengthToken >= 0 && fillStreamData)
				{
					streamData = SplitProject(lengthToken, (int)objectNumber, generationNumber, _securityHandler, buffer);
				}
			}
			else if (tokenType == MemoryHelper.lastName)
			{
				contentsPosition = 0;
			}
			else
			{
				contentsPosition = 0;
			}

			// Dictionaries are turned into containers. A recorded data position makes a
			// PdfCosStream, which keeps the bytes, their offset and whether reading was deferred;
			// both kinds get the object and generation numbers.
			if (value.Type == PdfCosObjectType.Dictionary)
			{
				PdfCosDictionaryContainer container = null;

				if (contentsPosition > 0)
				{
					container = (value as PdfCosDictionary).RebuildAssistant();

					(container as PdfCosStream).InternalStream = streamData;
					(container as PdfCosStream).StreamDataPosition = contentsPosition;
					(container as PdfCosStream).StreamDataDeferred = !fillStreamData;
				}
				else
				{
					container = (value as PdfCosDictionary).FindVector();
				}

				container.OpenSelection = objectNumber;
				container.OriginalObjectNumber = objectNumber;
				container.CopyPciture = generationNumber;
				value = container;
			}

			return value;
		}

		/// <summary>
		/// Copies tokenOffsets bytes from _pdfStream in chunks no larger than buffer and overwrites
		/// the token bytes stored there. With a 4096-byte buffer and a length of 10000, the reads
		/// are 4096, 4096 and 1808. A short read stops early, so the result may be shorter than
		/// requested. A length of 0 gives an empty stream.
		/// </summary>
		internal PdfBlockStream SplitProject(int tokenOffsets, int objectNumber, int generationNumber, PdfSecurityHandler securityHandler, byte[] buffer)
		{
			int count = 0;
			int countBuff = 0;
			PdfBlockStream streamData = new PdfBlockStream();

			while (true)
			{
				count = buffer.Length < tokenOffsets ? buffer.Length : tokenOffsets;
				countBuff = _pdfStream.Read(buffer, 0, count);
				streamData.Write(buffer, 0, countBuff);
				tokenOffsets -= countBuff;
				if (tokenOffsets > 0)
				{
					if (count == countBuff)
					{
						continue;
					}
					else
					{
						break;
					}
				}
				break;
			}
			// The position is rewound so the security handler reads from the first byte. A handler
			// result that is not a PdfBlockStream becomes null through the as cast.
			streamData.Position = 0L;

			streamData = securityHandler.ResolvePciture(streamData, (int)objectNumber, generationNumber) as PdfBlockStream;

			return streamData;
		}
	}
}
