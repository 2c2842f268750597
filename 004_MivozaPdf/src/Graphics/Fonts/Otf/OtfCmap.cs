/*
 * Parses an OpenType cmap table into encoding records, each holding a dictionary from character
 * code to glyph index. BatchBuildNode reads the header and all 8-byte encoding records in
 * sequence. It then seeks to each record's subtable, measured from the cmap start, and fills that
 * record's EncodingMap for subtable format 0, 2, 4, 6 or 12; other formats leave the map empty.
 * Every read passes the table's isValid flag through the shared OtfTable reading helpers. Callers
 * pick a record with IncreaseReference, by exact platform and encoding, or with SaveAddin, the
 * first record not on an exclusion list.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfCmapTable : OtfTable
	{
		private ushort version;
		private ushort numTables;
		/// <summary>
		/// Records are kept in header order, and the subtable pass fills their maps in place.
		/// </summary>
		private OtfEncodingRecordTable[] encodingRecords;

		internal OtfCmapTable()
		{
			tag = OtfTableTag.Cmap;
		}

		internal ushort OrderTreeNode
		{
			get { return version; }
			set { version = value; }
		}

		internal ushort AddSymbol
		{
			get { return numTables; }
			set { numTables = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public OtfEncodingRecordTable[] EncodingRecords
		{
			get { return encodingRecords; }
			set { encodingRecords = value; }
		}

		/// <summary>
		/// Scans linearly and returns the first record whose platform and encoding IDs both match,
		/// or null when none does; e.g. (3, 1) finds the record that IncreaseAddin tagged as
		/// Unicode.
		/// </summary>
		internal OtfEncodingRecordTable IncreaseReference(ushort platformId, ushort encodingId)
		{
			for (var i = 0; i < encodingRecords.Length; i++)
				unchecked
				{
					if ((encodingRecords[i].PlatformID == platformId) && (encodingRecords[i].EncodingID == encodingId))
						return encodingRecords[i];
				}

			return null;
		}

		/// <summary>
		/// excludedIds is read as flat (platform, encoding) pairs, so { 3, 0, 1, 0 } excludes the
		/// (3, 0) and (1, 0) records. The first record matching no pair is returned, or null when
		/// every record is excluded.
		/// </summary>
		internal OtfEncodingRecordTable SaveAddin(ushort[] excludedIds)
		{
			for (var i = 0; i < encodingRecords.Length; i++)
			{
				var isExcluded = false;
				for (var j = 0; j < excludedIds.Length; j += 2)
					unchecked
					{
						// A record is excluded as soon as it equals any one pair; a pair that
						// differs just moves on to the next pair.
						if ((encodingRecords[i].PlatformID != excludedIds[j])
							|| (encodingRecords[i].EncodingID != excludedIds[j + 1]))
							continue;
						isExcluded = true;
					}

				if (!isExcluded)
					return encodingRecords[i];
			}

			return null;
		}

		internal static OtfCmapTable BatchBuildNode(Stream stream, uint length)
		{
			var tableStart = stream.Position;
			OtfCmapTable table = new OtfCmapTable();
			// A length of 0 skips this bounds check and leaves IsValid untouched.
			if (length > 0)
				table.IsValid = tableStart + length <= stream.Length;
			table.version = Attach(stream, ref table.isValid);
			table.numTables = Attach(stream, ref table.isValid);

			// The 8-byte records follow the 4-byte header directly, so they are all read back to
			// back before any seek moves the stream.
			table.encodingRecords = new OtfEncodingRecordTable[table.numTables];
			for (var i = 0; i < table.numTables; i++)
				table.encodingRecords[i] = OtfEncodingRecordTable.BatchBuildNode(stream, 0);

			for (var e = 0; e < table.encodingRecords.Length; e++)
			{
				{
					// An offset at or beyond the stream length is skipped, which leaves that
					// record's map empty.
					if (table.encodingRecords[e].DisconnectSymbol >= 0 && table.encodingRecords[e].DisconnectSymbol < stream.Length)
					{
						stream.Seek(tableStart + table.encodingRecords[e].DisconnectSymbol, SeekOrigin.Begin);
						// The first 16-bit field of each subtable is its format, and it selects
						// the branch below.
						unchecked { table.encodingRecords[e].NavigateDeployment = Attach(stream, ref table.isValid); }

						switch (table.encodingRecords[e].NavigateDeployment)
						{
							case 0: /// Byte encoding table
								{
									// Format 0 has length and language, then exactly 256 one-byte
									// glyph ids, so codes 0 to 255 map directly.
									ushort subtableLength = Attach(stream, ref table.isValid);
									table.encodingRecords[e].NavigateNode = Attach(stream, ref table.isValid);
									for (ushort code = 0; code < 256; code++)
										table.encodingRecords[e].EncodingMap[code] = FormatPackage(stream, ref table.isValid);
									break;
								}
							case 2: /// High-byte mapping trough table
								{
									ushort subtableLength = Attach(stream, ref table.isValid);
									table.encodingRecords[e].NavigateNode = Attach(stream, ref table.isValid);
									// Each of the 256 keys is a byte offset into the subheader
									// array. Dividing by 8, the subheader size, gives an index,
									// and the largest index sets how many subheaders follow; e.g.
									// keys 0 and 16 give max 2, so three subheaders are read.
									ushort[] subHeaderKeys = new ushort[256];
									var max = 0;
									for (var i = 0; i < subHeaderKeys.Length; i++)
									{
										subHeaderKeys[i] = Attach(stream, ref table.isValid);
										var k = System.Math.Max(max, subHeaderKeys[i] / 8); //subHeaderKeys[i]/8 = real index
										max = k;
									}

									var firstCodes = new ushort[max + 1];
									var entryCounts = new ushort[max + 1];
									var idDeltas = new short[max + 1];
									var idRangeOffset = new ushort[max + 1];
									var idRangeOffsetPoint = new long[max + 1];

									for (var i = 0; i <= max; i++)
									{
										//SubHeader
										firstCodes[i] = Attach(stream, ref table.isValid); //FirstCode
										entryCounts[i] = Attach(stream, ref table.isValid); //EntryCount
										idDeltas[i] = ChangeSelection(stream, ref table.isValid); //IdDelta
										// The position of the idRangeOffset field is kept because
										// that offset counts from the field itself, and the second
										// pass seeks from it.
										idRangeOffsetPoint[i] = stream.Position;
										idRangeOffset[i] = Attach(stream, ref table.isValid); //IdRangeOffset
									}

									for (var i = 0; i <= max; i++)
									{
										var firstCode = firstCodes[i];
										stream.Seek(idRangeOffsetPoint[i] + idRangeOffset[i], SeekOrigin.Begin);
										for (var n = 0; n < entryCounts[i]; n++)
										{
											var byte2 = (i * 8 * 256) + (firstCode + n);
											unchecked
											{
												// Each stored value is shifted by the subheader's
												// idDelta; e.g. a value of 100 with idDelta -3 is
												// mapped as 97.
												ushort key = Attach(stream, ref table.isValid);
												int value = key;
												value += idDeltas[i] % (65536);
												table.encodingRecords[e].EncodingMap[(ushort)byte2] = value;
											}
										}
									}

									break;
								}
							case 4: /// Segment mapping to delta values
								{
									ushort subtableLength = Attach(stream, ref table.isValid);
									// The format 4 subtableLength covers the whole subtable.
									// Subtracting the 12 header bytes after the format field, and
									// below the four segment arrays plus 4 more bytes, leaves the
									// size of glyphIndexArray. E.g. length 40 and segCount 2: 40 -
									// 12 = 28, 28 - (16 + 4) = 8 bytes, which is 4 glyph ids.
									var beforeHeader = (int)subtableLength - 2 * 4 - 2 * 2;
									table.encodingRecords[e].NavigateNode = Attach(stream, ref table.isValid);
									var segCountX2 = Attach(stream, ref table.isValid);
									// segCountX2 stores twice the segment count, so 8 means 4
									// segments.
									var segCount = (ushort)(segCountX2 / 2);
									Attach(stream, ref table.isValid); // searchRange;
									Attach(stream, ref table.isValid); // entrySelector;
									Attach(stream, ref table.isValid); // rangeShift;

									var endCode = new ushort[segCount];
									var startCode = new ushort[segCount];
									var idDelta = new int[segCount];
									var idRangeOffset = new ushort[segCount];
									//-- read in data
									for (var i = 0; i < segCount; i++)
									{
										endCode[i] = Attach(stream, ref table.isValid);
									}

									// The pad word between the endCode and startCode arrays must
									// be consumed so the startCode reads begin at the right
									// position.
									Attach(stream, ref table.isValid); //pad
									ushort glyphCount = 0;
									for (var i = 0; i < segCount; i++)
									{
										startCode[i] = Attach(stream, ref table.isValid);
										if (endCode[i] != 0xffff)
											glyphCount = (ushort)(glyphCount + endCode[i] - startCode[i] + 1);
									}

									for (var i = 0; i < segCount; i++)
									{
										idDelta[i] = ChangeSelection(stream, ref table.isValid);
									}

									for (var i = 0; i < segCount; i++)
									{
										idRangeOffset[i] = Attach(stream, ref table.isValid);
									}

									beforeHeader = beforeHeader - (segCount * 2 * 4 + 2 * 2);
									// A negative remainder, from a short or inconsistent length,
									// gives an empty glyphIndexArray instead of a negative array
									// size.
									if (beforeHeader <= 0)
										beforeHeader = 0;

									var glyphIndexArray = new ushort[beforeHeader / 2];
									for (var i = 0; i < glyphIndexArray.Length; i++)
									{
										glyphIndexArray[i] = Attach(stream, ref table.isValid);
									}

									//-- build the map
									var index = 0;
									for (var segment = 0; segment < segCount; segment++)
									{
										// Segments that end at 0xFFFF are not expanded, because a
										// ushort counter tested with <= 0xFFFF could never leave
										// the loop.
										if (endCode[segment] != 0xffff)
										{
											for (ushort byte2 = startCode[segment]; byte2 <= endCode[segment]; byte2++)
											{
												ushort key = 0;

												// A nonzero idRangeOffset takes the glyph from
												// glyphIndexArray, and an index outside that array
												// leaves the key at 0.
												if (idRangeOffset[segment] > 0)
												{
													unchecked
													{
														var glyphIndexOffset = ((idRangeOffset[segment] + (segment + 1) * 2) / 2 - (segCount + 1) + (byte2 - startCode[segment]) + idDelta[segment]) % 65536;
														if (glyphIndexOffset >= 0 && glyphIndexOffset < glyphIndexArray.Length)
															key = glyphIndexArray[glyphIndexOffset];
													}
												}
												else
													unchecked
													{
														// Otherwise the glyph is the code plus idDelta,
														// modulo 65536; e.g. code 0x41 (65) with idDelta -29
														// gives glyph 36.
														key = (ushort)((byte2 + idDelta[segment]) % (65536));
													}

												table.encodingRecords[e].EncodingMap[byte2] = key;
												if (byte2 >= 0xF001 && byte2 < 0xF900)
												{
													// Supports symbol fonts: codes in the private use range
													// are also made available under their low byte,
													// unless that low byte is already mapped.

													ushort byte1part = (ushort)(byte2 & 0xff);
													// E.g. code 0xF041 is also stored under 0x41 unless
													// an entry for 0x41 was already stored.
													var containsKey = table.encodingRecords[e].EncodingMap.ContainsKey(byte1part);
													if (!containsKey)
														table.encodingRecords[e].EncodingMap[byte1part] = key;
												}

												index++;
											}
										}
									}


									break;
								}
							case 6: /// Trimmed table mapping
								{
									// In format 6, entryCount consecutive glyph ids start at
									// firstCode; e.g. firstCode 32 and entryCount 3 fill codes 32,
									// 33 and 34.
									var subtableLength = Attach(stream, ref table.isValid);
									table.encodingRecords[e].NavigateNode = Attach(stream, ref table.isValid);
									var firstCode = Attach(stream, ref table.isValid);
									var entryCount = Attach(stream, ref table.isValid);
									for (ushort code = 0; code < entryCount; code++)
									{
										table.encodingRecords[e].EncodingMap[(ushort)(code + firstCode)] = Attach(stream, ref table.isValid);
									}

									break;
								}
							case 12: /// Segment grouping
								{
									// Format 12 has a 16-bit reserved word, then a 32-bit length,
									// language and group count; a length of zero leaves the map
									// empty.
									Attach(stream, ref table.isValid); // reserved
									var subtableLength = JoinDomain(stream, ref table.isValid);
									if (subtableLength > 0)
									{
										JoinDomain(stream, ref table.isValid); // language
										var numGroups = JoinDomain(stream, ref table.isValid);
										uint sgroup;
										for (sgroup = 0; sgroup < numGroups; sgroup++)
										{
											unchecked
											{
												// Each group maps a run of codes to consecutive
												// glyphs; e.g. start 0x1F600, end 0x1F602 and glyph
												// 10 give glyphs 10, 11 and 12.
												var startCharCode = (int)JoinDomain(stream, ref table.isValid);
												var endCharCode = (int)JoinDomain(stream, ref table.isValid);
												var startGlyphCode = (int)JoinDomain(stream, ref table.isValid);
												for (var i = startCharCode; i <= endCharCode; i++)
												{
													table.encodingRecords[e].EncodingMap[i] = startGlyphCode++;
												}
											}
										}
									}

									break;
								}
						} // switch subtable.Format
					}
				}
			}

			return table;
		}
	}

	/// <summary>
	/// One cmap encoding record holds its platform and encoding IDs, the subtable offset, the
	/// format and language read later from that subtable, the PdfFontEncoding derived from the IDs,
	/// and the resulting code-to-glyph map.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfEncodingRecordTable : OtfTable
	{
		private ushort platformId;
		private ushort encodingId;
		private uint offset;
		private ushort format;
		private ushort language;
		private Mivoza.Pdf.Core.Encodings.PdfFontEncoding encoding;
		/// <summary>
		/// Character code to glyph id. The map is created empty in the constructor, so a record
		/// whose subtable is skipped still has an empty map.
		/// </summary>
		private Dictionary<int, int> encodingMap;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public OtfEncodingRecordTable()
		{
			encodingMap = new Dictionary<int, int>();
		}

		/// <remarks>0 = Unicode, 1 = MacIntosh, 2 = iso , 3 = Microsoft</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ushort PlatformID
		{
			get { return platformId; }
			set { platformId = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ushort EncodingID
		{
			get { return encodingId; }
			set { encodingId = value; }
		}

		internal uint DisconnectSymbol
		{
			get { return offset; }
			set { offset = value; }
		}

		internal ushort NavigateDeployment
		{
			get { return format; }
			set { format = value; }
		}

		internal ushort NavigateNode
		{
			get { return language; }
			set { language = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Mivoza.Pdf.Core.Encodings.PdfFontEncoding Encoding
		{
			get { return encoding; }
			set { encoding = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Dictionary<int, int> EncodingMap
		{
			get { return encodingMap; }
			set { encodingMap = value; }
		}

		/// <summary>
		/// Reads the 8-byte record at the current position: two 16-bit IDs and a 32-bit subtable
		/// offset measured from the cmap start.
		/// </summary>
		internal static OtfEncodingRecordTable BatchBuildNode(Stream stream, int length)
		{
			var tableStart = stream.Position;
			OtfEncodingRecordTable table = new OtfEncodingRecordTable();

			if (length > 0)
				table.IsValid = (tableStart + length <= stream.Length);
			table.platformId = Attach(stream, ref table.isValid);
			table.encodingId = Attach(stream, ref table.isValid);
			table.offset = JoinDomain(stream, ref table.isValid);

			table.Encoding = IncreaseAddin(table.platformId, table.encodingId);
			return table;
		}

		/// <summary>
		/// Maps a (platform, encoding) pair to a PdfFontEncoding; e.g. (3, 1) and (3, 10) give
		/// Unicode, (1, 0) gives MacRoman, (3, 0) gives MicrosoftSymbol, and any pair not listed
		/// gives None.
		/// </summary>
		internal static Mivoza.Pdf.Core.Encodings.PdfFontEncoding IncreaseAddin(int platformId, int encodingId)
		{
			if (platformId == 2 && encodingId == -1)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Unicode;
			else if (platformId == 0 && encodingId == -1)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Unicode;
			else if (platformId == 1 && encodingId == 0)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.MacRoman;
			else if (platformId == 3 && encodingId == 0)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.MicrosoftSymbol;
			else if (platformId == 3 && encodingId == 10)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Unicode;
			else if (platformId == 3 && encodingId == 1)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Unicode;
			else if (platformId == 3 && encodingId == 2)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.ShiftJis;
			else if (platformId == 3 && encodingId == 3)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.GB2312;
			else if (platformId == 3 && encodingId == 4)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Big5;
			else if (platformId == 3 && encodingId == 5)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Wansung;
			else if (platformId == 3 && encodingId == 6)
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.Johab;
			else
				return Mivoza.Pdf.Core.Encodings.PdfFontEncoding.None;
		}
	}
}
