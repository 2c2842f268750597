/*
 * Compresses and expands LZW data with codes 9 to 12 bits wide, 256 as the clear code and 257 as
 * end of data, working on a BookmarkSettings buffer. Encoding runs PrepareEncode, ViewMemory for
 * each chunk, then FinishEncode. Prefix and byte pairs are looked up in an open-addressed hash
 * table, and PutCode packs the codes into buffer.handler, which goes to its stream when nearly
 * full. Decoding starts with PrepareDecode, and DecodeCore rebuilds strings from a table whose
 * entries link back to their prefixes, resuming mid-string on the next call. Both directions share
 * bitBuffer, bitCount and codeLength.
 */
using System;

namespace Mivoza.Pdf.NetStandard {
  internal class DeploymentList {
    private const Int16 InitialCodeLength = 9;
    private const Int16 MaxCodeLength = 12;
    private const Int16 ClearCode = 256;
    private const Int16 EndOfData = 257;
    private const Int16 FirstCode = 258;
    private const Int16 MaxCode = 4095;
    private const Int16 InitialMaxCode = 511;
    /// <summary>
    /// At most 3836 codes (258 to 4093) are stored before ViewMemory resets, so empty slots always
    /// remain and the probe loop ends.
    /// </summary>
    private const Int32 HashSize = 9001;
    private const Int32 Reserve = 5;
    private const Int32 TableSize = 5119;
    private const Int32 CheckInterval = 10000;

    private bool checkRemainingBits = true;
    private Int16 codeLength;
    private Int16 codeLimit;
    private Int16 nextFreeCode;
    private Int32 bitBuffer;
    private Int32 bitCount;
    private Int32 codeMask;
    /// <summary>
    /// Number of bytes of pendingCode's string already delivered when an earlier call ran out of
    /// output room; 0 means nothing is pending.
    /// </summary>
    private Int32 pendingLength = 0;
    private Int64 bitsRemaining;
    private Boolean compatMode;
    private Int32 pendingCode;
    private Int32 previousCode;
    private Int32 freeEntry;
    private Int32 maxFreeEntry;
    /// <summary>
    /// Entries 0 to 255 are single bytes, 256 and 257 are empty, and entries from 258 up are
    /// strings added while decoding.
    /// </summary>
    private DeploymentList.CodeEntry[] decodeTable;
    private Int32 prefixCode;
    private Int32 checkPoint;
    private Int32 ratio;
    private Int32 inCount = 0;
    private Int32 outCount = 0;
    private Int32 flushLimit = 0;
    /// <summary>
    /// Each slot holds (byte &lt;&lt; 12) + prefix as key and the code assigned to that pair; a key
    /// of -1 marks an empty slot.
    /// </summary>
    private DeploymentList.HashEntry[] hashTable;
    /// <summary>
    /// firstName is the read or write position in handler, uriCollection the count of valid bytes
    /// to decode or bytes to flush, and syncObjectLength the capacity.
    /// </summary>
    private BookmarkSettings buffer;

    internal DeploymentList(BookmarkSettings buffer, String filterName) {
      this.buffer = buffer;
    }

    /// <summary>
    /// Drops both tables and compat mode, so the next Prepare call rebuilds what it needs.
    /// </summary>
    internal Boolean RegisterComponent() {
      this.decodeTable = null;
      this.compatMode = false;
      this.hashTable = null;
      return true;
    }

    internal Boolean PrintDockingPane(Int16 value) {
      return this.PrepareDecode(value);
    }

    internal Boolean ListProcess() {
      return this.PrepareEncode();
    }

    internal Boolean DisposeConfig() {
      return this.FinishEncode();
    }

    internal void ToggleDatabase() {
      this.ReleaseTables();
    }

    private Boolean InitDecodeTable() {
      if (this.decodeTable == null) {
        this.decodeTable = new DeploymentList.CodeEntry[TableSize];
        // Counts from 255 down to 0 inclusive, because the post-decrement test stops only after
        // code 0 is filled.
        Int32 code = 255;
        do {
          this.decodeTable[code].value = (Byte)code;
          this.decodeTable[code].firstChar = (Byte)code;
          this.decodeTable[code].length = 1;
          this.decodeTable[code].next = -1;
        } while (code-- != 0);
        // Entries 256 and 257 get length 0, which DecodeCore rejects as a string.
        Array.Clear(this.decodeTable, 256, 2);
      }
      return true;
    }

    private Boolean PrepareDecode(Int16 value) {
      if (this.decodeTable == null) {
        this.InitDecodeTable();
      }
      // Reads the first two data bytes and uriCollection, so the input must already sit in
      // handler. Compat mode is chosen when byte 0 is zero and the low bit of byte 1 is set.
      if (this.buffer.handler[0] == 0 && (this.buffer.handler[1] & 1) != 0) {
        if (!this.compatMode) {
          this.InitDecodeTable();
          this.compatMode = true;
        }
        this.codeLimit = InitialMaxCode;
      } else {
        this.codeLimit = 510;
        this.compatMode = false;
      }
      this.codeLength = InitialCodeLength;
      this.bitCount = 0;
      this.bitBuffer = 0;
      this.pendingLength = 0;
      this.codeMask = InitialMaxCode;
      // Valid data in bits, capped at the array size: 1000 valid bytes give 8000 bits.
      this.bitsRemaining = (Int64)Math.Min(this.buffer.uriCollection, this.buffer.handler.Length) << 3;
      this.freeEntry = FirstCode;
      Array.Clear(this.decodeTable, this.freeEntry, TableSize - this.freeEntry);
      this.previousCode = -1;
      // With mask 511 the width grows once freeEntry passes 510. DecodeCore keeps this
      // one-entry-early rule unless compat is set, where the limit is the mask itself.
      this.maxFreeEntry = this.codeMask - 1;
      return true;
    }

    private Boolean DecodeChunk(Byte[] output, Int32 offset, Int32 count) {
      return this.DecodeCore(output, offset, count, false, "LZWDecode");
    }

    private Boolean DecodeChunkCompat(Byte[] output, Int32 offset, Int32 count) {
      return this.DecodeCore(output, offset, count, true, "LZWDecodeCompat");
    }

    /// <summary>
    /// Fills output[offset, offset+count) and returns true when it is full or end of data was
    /// reached. It returns false on a code that cannot be decoded or a stop before either.
    /// </summary>
    private Boolean DecodeCore(Byte[] output, Int32 offset, Int32 count,
                         Boolean compat, String filterName) {
      Int32 entry;
      Int32 remaining;
      Int32 tail;
      Int32 back;
      // Entries link from the last byte back to the first. Example: length 10, 4 delivered, count
      // 3 walks 3 steps back from the last byte to index 6, writes indexes 4 to 6 backwards, and
      // leaves pendingLength 7.
      if (this.pendingLength != 0) {
        entry = this.pendingCode;
        remaining = this.decodeTable[entry].length - this.pendingLength;
        if (remaining > count) {
          this.pendingLength += count;
          do {
            entry = this.decodeTable[entry].next;
          } while (--remaining > count && entry != -1);
          if (entry != -1) {
            tail = count;
            do {
              tail--;
              output[offset + tail] = this.decodeTable[entry].value;
              entry = this.decodeTable[entry].next;
            } while (--count != 0 && entry != -1);
          }
          return true;
        }
        // The rest of the pending string fits: offset jumps past it, then its bytes are written
        // backwards from its end.
        offset += remaining;
        count -= remaining;
        back = 0;
        do {
          back--;
          output[offset + back] = this.decodeTable[entry].value;
          entry = this.decodeTable[entry].next;
        } while (--remaining != 0 && entry != -1);
        this.pendingLength = 0;
      }
      Int16 code = 0;
      while (count > 0) {
        this.GetNextCode(out code, compat);
        if (code == EndOfData) {
          break;
        }
        // A clear code resets the table and width, skipping repeated clears. The next code must be
        // a literal byte, which becomes previousCode without adding an entry.
        if (code == ClearCode) {
          do {
            this.freeEntry = FirstCode;
            Array.Clear(this.decodeTable, this.freeEntry, TableSize - this.freeEntry);
            this.codeLength = InitialCodeLength;
            this.codeMask = InitialMaxCode;
            this.maxFreeEntry = this.codeMask - (compat ? 0 : 1);
            this.GetNextCode(out code, compat);
          } while (code == ClearCode);
          if (code == EndOfData) {
            break;
          }
          if (code > ClearCode) {
            return false;
          }
          output[offset] = (Byte)code;
          offset++;
          count--;
          this.previousCode = code;
          continue;
        }
        Int32 current = code;
        // Entries past index 5118 would not fit the table, so decoding fails instead.
        if (this.freeEntry < 0 || this.freeEntry >= TableSize) {
          return false;
        }
        // The new entry is previousCode's string plus one byte. previousCode is -1 after
        // PrepareDecode, so data must begin with a clear code or it fails here.
        this.decodeTable[this.freeEntry].next = this.previousCode;
        if (this.decodeTable[this.freeEntry].next < 0 || this.decodeTable[this.freeEntry].next >= TableSize) {
          return false;
        }
        this.decodeTable[this.freeEntry].firstChar =
          this.decodeTable[this.decodeTable[this.freeEntry].next].firstChar;
        this.decodeTable[this.freeEntry].length =
          (Int16)(this.decodeTable[this.decodeTable[this.freeEntry].next].length + 1);
        // The last byte is the first byte of the current code's string if it already exists;
        // otherwise code equals freeEntry and the prefix's own first byte is used. Example:
        // previous 65 and code 258 build entry 258 as two 65 bytes.
        this.decodeTable[this.freeEntry].value =
          (current < this.freeEntry ? this.decodeTable[current].firstChar : this.decodeTable[this.freeEntry].firstChar);
        // Non-compat example: adding entry 510 makes freeEntry 511, above 510, so the width
        // becomes 10, the mask 1023 and the limit 1022; width stops at 12.
        if (++this.freeEntry > this.maxFreeEntry) {
          if (++this.codeLength > MaxCodeLength) {
            this.codeLength = MaxCodeLength;
          }
          this.codeMask = MaxCodeFor(this.codeLength);
          this.maxFreeEntry = this.codeMask - (compat ? 0 : 1);
        }
        this.previousCode = code;
        // Codes from 258 are table strings, written back to front because entries link to their
        // prefixes.
        if (code >= ClearCode) {
          Int32 start = offset;
          // Length 0 marks an entry that was never filled.
          if (this.decodeTable[current].length == 0) {
            return false;
          }
          if (compat) {
            // If the string is longer than the room left, pendingCode records it and the walk
            // steps back along prefixes, each one byte shorter, to the prefix of exactly count
            // bytes. That prefix is written and pendingLength remembers it.
            if (this.decodeTable[current].length > count) {
              this.pendingCode = code;
              do {
                current = this.decodeTable[current].next;
              } while (current != -1 && this.decodeTable[current].length > count);
              if (current == -1) {
                break;
              }
              this.pendingLength = count;
              Int32 tailPos = count;
              do {
                tailPos--;
                output[offset + tailPos] = this.decodeTable[current].value;
                current = this.decodeTable[current].next;
              } while (--count != 0 && current != -1);
              break;
            }
            // The string fits: offset moves past it, then the bytes are written backwards from
            // outPos.
            offset += this.decodeTable[current].length;
            count -= this.decodeTable[current].length;
            Int32 outPos = offset;
            do {
              output[--outPos] = this.decodeTable[current].value;
              current = this.decodeTable[current].next;
              if (current == -1) {
                break;
              }
            } while (outPos > start);
            continue;
          }
          if (this.decodeTable[current].length > count) {
            this.pendingCode = code;
            do {
              current = this.decodeTable[current].next;
            } while (current != -1 && this.decodeTable[current].length > count);
            if (current == -1) {
              break;
            }
            this.pendingLength = count;
            Int32 tailPos = count;
            do {
              tailPos--;
              output[offset + tailPos] = this.decodeTable[current].value;
              current = this.decodeTable[current].next;
            } while (--count != 0 && current != -1);
            if (current == -1) {
              break;
            }
            this.OnOverflow();
            break;
          }
          // Same back-to-front copy as the compat branch, using copyPos from the string's length
          // down to 0.
          Int32 length = this.decodeTable[current].length;
          Int32 copyPos = length;
          do {
            copyPos--;
            Int32 symbol = this.decodeTable[current].value;
            current = this.decodeTable[current].next;
            output[offset + copyPos] = (Byte)symbol;
          } while (current != -1 && copyPos > 0);
          if (current != -1) {
            this.OnOverflow();
            break;
          }
          offset += length;
          count -= length;
          continue;
        }
        // Codes below 256 are literal bytes.
        output[offset] = (Byte)code;
        offset++;
        count--;
      }

      // Leftover room is accepted only when end of data stopped the loop.
      if (count > 0) {
        if (code == EndOfData) {
          return true;
        }
        return false;
      }
      return true;
    }

    internal Boolean RebuildMethod() {
      this.hashTable = new DeploymentList.HashEntry[HashSize];
      return true;
    }

    /// <summary>
    /// Builds the hash table on first use and resets width to 9, next code to 258 and the ratio
    /// counters. prefixCode -1 makes the next ViewMemory start with a clear code.
    /// </summary>
    private Boolean PrepareEncode() {
      if (this.hashTable == null) {
        this.RebuildMethod();
      }
      this.codeLength = InitialCodeLength;
      this.codeLimit = InitialMaxCode;
      this.nextFreeCode = FirstCode;
      this.bitCount = 0;
      this.bitBuffer = 0;
      this.checkPoint = CheckInterval;
      this.ratio = 0;
      this.inCount = 0;
      this.outCount = 0;
      // Capacity minus 5, so 65531 for the 65536-byte array. A code adds at most two bytes, so
      // flushing once past this leaves room.
      this.flushLimit = this.buffer.syncObjectLength - 1 - 4;
      this.ClearHash();
      this.prefixCode = -1;
      return true;
    }

    /// <summary>
    /// Writes out buffered bytes first, then emits the last prefix code and end of data.
    /// </summary>
    private Boolean FinishEncode() {
      if (this.buffer.firstName > 0) {
        this.buffer.uriCollection = this.buffer.firstName;
        this.buffer.SplitMenu();
        this.buffer.firstName = 0;
      }
      if (this.prefixCode != -1) {
        this.PutCode(this.prefixCode);
        this.prefixCode = -1;
      }
      this.PutCode(EndOfData);
      if (this.bitCount > 0) {
        // Pads the last partial byte into its high bits: 3 bits 101 become 0xA0.
        this.buffer.handler[this.buffer.firstName] = (Byte)(this.bitBuffer << (8 - this.bitCount));
        this.buffer.firstName++;
      }
      // The final bytes stay in handler with their count in uriCollection; nothing is written to
      // the stream here.
      this.buffer.uriCollection = this.buffer.firstName;
      return true;
    }

    /// <summary>
    /// Encodes input[offset, offset+count) and continues the prefix across calls.
    /// </summary>
    internal Boolean ViewMemory(Byte[] input, Int32 offset, Int32 count) {
      // The first byte after PrepareEncode emits a clear code and becomes the prefix.
      if (this.prefixCode == -1 && count > 0) {
        this.PutCode(ClearCode);
        this.prefixCode = input[offset];
        offset++;
        count--;
        this.inCount++;
      }
      while (count > 0) {
        Int32 symbol = input[offset];
        offset++;
        count--;
        this.inCount++;
        // The key is unique because a prefix below 4096 fits in 12 bits. Example: byte 65 and
        // prefix 66 give key 266306 and slot 2080 ^ 66 = 2146.
        Int32 key = (symbol << 12) + this.prefixCode;
        Int32 slot = (symbol << 5) ^ this.prefixCode;
        if (slot >= HashSize) {
          slot -= HashSize;
        }
        if (this.hashTable[slot].key == key) {
          this.prefixCode = this.hashTable[slot].code;
          continue;
        }
        Boolean found = false;
        // On a collision, probe backwards by HashSize - slot (1 when slot is 0), wrapping, until
        // the key or an empty slot is found.
        if (this.hashTable[slot].key >= 0) {
          Int32 step = HashSize - slot;
          if (slot == 0) {
            step = 1;
          }
          do {
            slot -= step;
            if (slot < 0) {
              slot += HashSize;
            }
            if (this.hashTable[slot].key == key) {
              this.prefixCode = this.hashTable[slot].code;
              found = true;
              break;
            }
          } while (this.hashTable[slot].key >= 0);
        }
        if (found) {
          continue;
        }
        if (this.buffer.firstName > this.flushLimit) {
          this.buffer.uriCollection = this.buffer.firstName;
          this.buffer.SplitMenu();
          this.buffer.firstName = 0;
        }
        // No match: emit the current prefix, let this byte start a new prefix, and give the pair
        // the next free code.
        this.PutCode(this.prefixCode);
        this.prefixCode = symbol;
        this.hashTable[slot].code = this.nextFreeCode;
        this.nextFreeCode++;
        this.hashTable[slot].key = key;
        // When code 4094 would be next, the table is reset. ClearCode is emitted at the current
        // width before the width returns to 9.
        if (this.nextFreeCode == 4094) {
          this.ClearHash();
          this.ratio = 0;
          this.inCount = 0;
          this.outCount = 0;
          this.nextFreeCode = FirstCode;
          this.PutCode(ClearCode);
          this.codeLength = InitialCodeLength;
          this.codeLimit = InitialMaxCode;
        } else {
          // Example: after code 511 is assigned, 512 exceeds 511, so the width becomes 10 and the
          // limit 1023.
          if (this.nextFreeCode > this.codeLimit) {
            this.codeLength++;
            this.codeLimit = (Int16)MaxCodeFor(this.codeLength);
          } else {
            // Every 10000 input bytes the ratio inCount*256/outCount is taken, with inCount in
            // bytes and outCount in bits; 10000 bytes in 40000 bits give 64. If it has not risen
            // since the last check, the dictionary is reset.
            if (this.inCount >= this.checkPoint) {
              this.checkPoint = this.inCount + CheckInterval;
              Int32 currentRatio;
              // Above 0x7FFFFF, inCount << 8 would exceed Int32, so the bit count is shifted down
              // instead.
              if (this.inCount > 0x7FFFFF) {
                currentRatio = (this.outCount >> 8);
                currentRatio = (currentRatio == 0) ? Int32.MaxValue : (this.inCount / currentRatio);
              } else {
                currentRatio = ((this.inCount << 8) / this.outCount);
              }
              if (currentRatio <= this.ratio) {
                this.ClearHash();
                this.ratio = 0;
                this.inCount = 0;
                this.outCount = 0;
                this.nextFreeCode = FirstCode;
                this.PutCode(ClearCode);
                this.codeLength = InitialCodeLength;
                this.codeLimit = InitialMaxCode;
              } else {
                this.ratio = currentRatio;
              }
            }
          }
        }
      }
      return true;
    }

    private void ReleaseTables() {
      this.decodeTable = null;
      this.hashTable = null;
    }

    /// <summary>
    /// Largest code for a width: 9 bits give 511 and 12 bits give 4095.
    /// </summary>
    private static Int32 MaxCodeFor(Int32 bits) {
      return (1 << bits) - 1;
    }

    /// <summary>
    /// bitCount is below 8 on entry, so a 9- to 12-bit code always completes one byte. Example: 7
    /// pending bits plus 12 make 19, so two bytes are written and 3 bits remain; outCount grows by
    /// the width in bits.
    /// </summary>
    private void PutCode(Int32 code) {
      this.bitBuffer = (this.bitBuffer << this.codeLength) | code;
      this.bitCount += this.codeLength;
      this.buffer.handler[this.buffer.firstName] = (Byte)(this.bitBuffer >> (this.bitCount - 8));
      this.buffer.firstName++;
      this.bitCount -= 8;
      if (this.bitCount >= 8) {
        this.buffer.handler[this.buffer.firstName] = (Byte)(this.bitBuffer >> (this.bitCount - 8));
        this.buffer.firstName++;
        this.bitCount -= 8;
      }
      this.outCount += this.codeLength;
    }

    /// <summary>
    /// The 8-at-a-time loop runs 1125 passes over slots 9000 down to 1, and the tail loop clears
    /// slot 0, covering all 9001 slots.
    /// </summary>
    private void ClearHash() {
      Int32 slot = HashSize - 1;
      Int32 remaining = HashSize - 8;
      do {
        remaining -= 8;
        this.hashTable[slot - 7].key = -1;
        this.hashTable[slot - 6].key = -1;
        this.hashTable[slot - 5].key = -1;
        this.hashTable[slot - 4].key = -1;
        this.hashTable[slot - 3].key = -1;
        this.hashTable[slot - 2].key = -1;
        this.hashTable[slot - 1].key = -1;
        this.hashTable[slot].key = -1;
        slot -= 8;
      } while (remaining >= 0);
      remaining += 8;
      while (remaining > 0) {
        this.hashTable[slot].key = -1;
        remaining--;
        slot--;
      }
    }

    /// <summary>
    /// With fewer valid bits than the width left, returns end of data without reading. Example: 5
    /// bits left at width 9 ends the data.
    /// </summary>
    private void GetNextCode(out Int16 code, Boolean compat) {
      if (this.checkRemainingBits) {
        if (this.bitsRemaining < this.codeLength) {
          code = EndOfData;
        } else {
          if (compat) {
            this.ReadCodeLsbFirst(out code);
          } else {
            this.ReadCodeMsbFirst(out code);
          }
          this.bitsRemaining -= this.codeLength;
        }
      } else {
        if (compat) {
          this.ReadCodeLsbFirst(out code);
        } else {
          this.ReadCodeMsbFirst(out code);
        }
      }
    }

    /// <summary>
    /// New bytes enter at the low end, and the code is the top codeLength bits of the bitCount
    /// valid ones.
    /// </summary>
    private void ReadCodeMsbFirst(out Int16 code) {
      this.bitBuffer = (this.bitBuffer << 8) | this.buffer.handler[this.buffer.firstName];
      this.buffer.firstName++;
      this.bitCount += 8;
      if (this.bitCount < this.codeLength) {
        this.bitBuffer = (this.bitBuffer << 8) | this.buffer.handler[this.buffer.firstName];
        this.buffer.firstName++;
        this.bitCount += 8;
      }
      code = (Int16)((this.bitBuffer >> (this.bitCount - this.codeLength)) & this.codeMask);
      this.bitCount -= this.codeLength;
    }

    /// <summary>
    /// New bytes go above the pending bits; the code is the lowest codeLength bits, which are then
    /// shifted out.
    /// </summary>
    private void ReadCodeLsbFirst(out Int16 code) {
      this.bitBuffer |= this.buffer.handler[this.buffer.firstName] << this.bitCount;
      this.buffer.firstName++;
      this.bitCount += 8;
      if (this.bitCount < this.codeLength) {
        this.bitBuffer |= this.buffer.handler[this.buffer.firstName] << this.bitCount;
        this.buffer.firstName++;
        this.bitCount += 8;
      }
      code = (Int16)(this.bitBuffer & this.codeMask);
      this.bitBuffer >>= this.codeLength;
      this.bitCount -= this.codeLength;
    }

    private void OnOverflow() {
    }

    /// <summary>
    /// Key is (byte &lt;&lt; 12) + prefix code, and code is the value assigned to that pair.
    /// </summary>
    private struct HashEntry {
      internal Int32 key;
      internal Int16 code;
    }

    /// <summary>
    /// next is the prefix entry's index (-1 for single bytes), length the string length, value its
    /// last byte, and firstChar its first byte.
    /// </summary>
    private struct CodeEntry {
      internal Int32 next;
      internal Int16 length;
      internal Byte value;
      internal Byte firstChar;
    }
  }
}
