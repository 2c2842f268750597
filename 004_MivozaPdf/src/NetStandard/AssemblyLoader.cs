/*
 * Decodes single bits from an arithmetic-coded byte stream. ReduceTreeNode builds an
 * ActivityLayout over the data. SearchBuilder decodes one bit against an adaptive context byte,
 * using the static triple table. BatchBuildConnection then shifts the range until bit 15 is set
 * again, calling CheckActivator for another byte whenever the bit counter reaches zero.
 * CheckActivator takes four bytes at a time through CommandSerializer.CheckActivator and treats
 * the byte after a 255 specially.
 */
namespace Mivoza.Pdf.NetStandard {
	internal class AssemblyLoader {
		public AssemblyLoader() {
		}
		
		/// <summary>
		/// Read as triples indexed by the low 7 bits of a context. The first value is compared
		/// against the code and range. The other two are XORed into the context after one outcome
		/// or the other.
		/// </summary>
		internal static short[] handler = {22017, 1, 129, 13313, 3, 7, 6145, 1, 11, 2753, 7, 15, 1313, 1, 25, 545, 35, 36, 22017, 1, 128, 21505, 15, 9, 18433, 1, 6, 14337, 3, 7, 12289, 1, 27, 9217, 7, 25, 7169, 1, 24, 5633, 16, 24, 22017, 1, 128, 21505, 31, 1, 20737, 1, 31, 18433, 3, 1, 14337, 1, 3, 13313, 7, 1, 12289, 1, 7, 10241, 3, 6, 9217, 1, 2, 8705, 15, 2, 7169, 1, 14, 6145, 3, 14, 5633, 1, 2, 5121, 7, 2, 4609, 1, 6, 4353, 3, 6, 2753, 1, 2, 2497, 63, 2, 2209, 1, 62, 1313, 3, 62, 1089, 1, 2, 673, 7, 2, 545, 1, 6, 321, 3, 6, 273, 1, 2, 133, 15, 2, 73, 1, 14, 37, 3, 14, 21, 1, 2, 9, 7, 2, 5, 1, 6, 1, 0, 6, 22017, 0, 0};

        /// <summary>
        /// Feeds the next byte into the code in handler.handler. After a 255, a following byte
        /// above 143 is not consumed: 65280 is added and 8 bits are granted. Otherwise that byte is
        /// added shifted by 9 and only 7 bits are granted. In the ordinary case the byte is added
        /// shifted by 8. containerAvailable counts the bytes left in the 32-bit word uriCollection.
        /// At zero, the next word is loaded from offset uri and uri advances by 4.
        /// </summary>
        internal static void CheckActivator(ActivityLayout handler) {
            var topByte = (byte) ((handler.uriCollection >> 24) & 255);
            if (topByte == 255) {
                byte nextByte;
                // When the 255 was the last byte of its word, the following byte is the top byte
                // of a freshly loaded word.
                if (handler.containerAvailable == 1) {
                    handler.uriCollection = (uint) CommandSerializer.CheckActivator(handler.nextAddress, handler.uri);
                    handler.uri = handler.uri + 4;
                    nextByte = (byte) ((handler.uriCollection >> 24) & 255);
                    if (nextByte > 143) {
                        handler.handler = handler.handler + 65280;
                        handler.firstName = 8;
                        // The unconsumed byte goes back below a 255 and is kept for the next call.
                        // For example, next byte 144 gives (0xFF00 | 0x90) << 16 = 0xFF900000.
                        handler.uriCollection = (65280u | nextByte) << 16;
                        handler.containerAvailable = 2;
                        return;
                    }

                    handler.handler = handler.handler + ((uint) (nextByte << 9));
                    handler.firstName = 7;
                    handler.containerAvailable = 4;
                    return;
                }

                // Inside the current word, the byte after the 255 sits in bits 16–23.
                nextByte = (byte) ((handler.uriCollection >> 16) & 255);
                if (nextByte > 143) {
                    handler.handler = handler.handler + 65280;
                    handler.firstName = 8;
                    return;
                }

                handler.containerAvailable = handler.containerAvailable - 1;
                handler.uriCollection = handler.uriCollection << 8;

                handler.handler = handler.handler + ((uint) (nextByte << 9));
                handler.firstName = 7;
                return;
            }

            handler.firstName = 8;
            handler.uriCollection = handler.uriCollection << 8;
            handler.containerAvailable = handler.containerAvailable - 1;
            if (handler.containerAvailable == 0) {
                handler.uriCollection = (uint) CommandSerializer.CheckActivator(handler.nextAddress, handler.uri);
                handler.uri = handler.uri + 4;
                handler.containerAvailable = 4;
            }

            topByte = (byte) ((handler.uriCollection >> 24) & 255);
            handler.handler = handler.handler + ((uint) (topByte << 8));
        }

        /// <summary>
        /// Starts decoding at offset syncObjectLength. The first byte goes to bits 16–23 of the
        /// code (first byte 0xAB gives 0xAB0000), and CheckActivator adds the second. The shift by
        /// 7, with firstName reduced by 7, aligns the code. The range starts at 32768.
        /// </summary>
        internal static ActivityLayout ReduceTreeNode(byte[] handler, int syncObjectLength) {
            var layout = new ActivityLayout {nextAddress = handler};
            layout.uriCollection = (uint) CommandSerializer.CheckActivator(handler, syncObjectLength);
            layout.containerAvailable = 4;
            layout.uri = syncObjectLength + 4;

            layout.handler = (layout.uriCollection >> 8) & 0xFF0000;

            CheckActivator(layout);
            layout.handler = layout.handler << 7;
            layout.firstName = layout.firstName - 7;
            layout.syncObjectLength = 32768;
            return layout;
        }

        /// <summary>
        /// Shifts range and code left one bit per step, using one bit of firstName each step and
        /// refilling through CheckActivator when it is zero. Stops once bit 15 of the range is set.
        /// The do-while always shifts at least once.
        /// </summary>
        internal static void BatchBuildConnection(ActivityLayout handler) {
            do {
                if (handler.firstName == 0) {
                    CheckActivator(handler);
                }

                handler.syncObjectLength = handler.syncObjectLength << 1;
                handler.handler = handler.handler << 1;
                handler.firstName = handler.firstName - 1;
            } while ((handler.syncObjectLength & 32768) == 0);
        }

        /// <summary>
        /// Decodes one bit using the context byte. Its low 7 bits pick a table triple, and bit 7 is
        /// the bit returned on the more likely path. For context 133, the index is 5 (table entries
        /// 15–17) and that bit is 1. The context is changed in place, by XOR, only on paths that
        /// renormalize.
        /// </summary>
        internal static int SearchBuilder(ActivityLayout handler, ref byte syncObjectLength) {
            var state = syncObjectLength;
            var index = state & 127;
            var probability = AssemblyLoader.handler[3 * index];
            var moreSwitch = AssemblyLoader.handler[3 * index + 1];
            var lessSwitch = AssemblyLoader.handler[3 * index + 2];
            handler.syncObjectLength -= probability;
            int syncResult;
            // The upper 16 bits of the code are compared with the probability value, which has
            // already been subtracted from the range above.
            if (handler.handler >> 16 >= probability) {
                handler.handler -= (uint) (probability << 16);
                // If the range still has bit 15 set, no renormalization is needed and the context
                // stays unchanged.
                if ((handler.syncObjectLength & 32768) == 0) {
                    // A range now below the probability value swaps the outcomes, so the less
                    // likely bit is returned here.
                    if (handler.syncObjectLength < probability) {
                        syncResult = 1 - (state >> 7);
                        syncObjectLength = (byte) (syncObjectLength ^ lessSwitch);
                    } else {
                        syncResult = state >> 7;
                        syncObjectLength = (byte) (syncObjectLength ^ moreSwitch);
                    }

                    BatchBuildConnection(handler);
                    return syncResult;
                }

                return state >> 7;
            }

            // In the lower subinterval the range becomes the probability value, and the same
            // comparison decides which bit comes out.
            if (handler.syncObjectLength < probability) {
                handler.syncObjectLength = probability;
                syncResult = state >> 7;
                syncObjectLength = (byte) (syncObjectLength ^ moreSwitch);
            } else {
                handler.syncObjectLength = probability;
                syncResult = 1 - (state >> 7);
                syncObjectLength = (byte) (syncObjectLength ^ lessSwitch);
            }

            BatchBuildConnection(handler);
            return syncResult;
        }
    }
}
