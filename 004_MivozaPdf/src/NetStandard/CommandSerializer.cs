/*
 * Turns incoming chunks of a marker-structured stream into NodeAttribute markers held in a
 * SymbolContext. GenerateEmulator sets up the context with its start state and empty lists.
 * BatchBuildConnection appends each chunk to a growable buffer and runs a resumable state machine.
 * It reads an optional header, then markers through NodeAttribute.DisposePane and their data
 * through NodeAttribute.SplitProject, returning 0 whenever it needs more bytes. CheckActivator and
 * ReduceTreeNode are big-endian 32- and 16-bit readers.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {
	internal class CommandSerializer {
		public CommandSerializer() {
		}
		
		internal static SymbolContext GenerateEmulator(StoreEditor handler, SymbolContext syncObjectLength) {
			
			var context = new SymbolContext();
			context.handler = handler;
			context.syncObjectLength = syncObjectLength;
			// If every bit of StoreEditor.handler is set in the flags, parsing starts at
			// AssistantCollection.syncObjectLength and the header state is skipped.
			context.uri = (handler & StoreEditor.handler) == StoreEditor.handler ? AssistantCollection.syncObjectLength : AssistantCollection.handler;
			
			context.firstName = null;
			context.lastPath = 0;
			context.keywordsPosition = 16;
			context.cancelLength = new List<NodeAttribute>(context.keywordsPosition);
			context.lockLength = 0;
			context.messageHeader = 0;
			context.propStoreHeader = 4;
			context.pathAvailable = new List<PcitureInfo>(context.propStoreHeader);
			
			for (var index = 0; index < context.propStoreHeader; index++) {
				context.pathAvailable.Add(new PcitureInfo());
				context.pathAvailable[index].handler = OutlineSite.handler;
				context.pathAvailable[index].syncObjectLength = 0;
				context.pathAvailable[index].cancelLength = null;
			}
			
			return context;
		}
		
		internal static int CheckActivator(byte[] handler) {
			return CheckActivator(handler, 0);
		}
		
		/// <summary>
		/// Reads a big-endian 32-bit value. Near the end, missing trailing bytes count as zero:
		/// bytes {0x12, 0x34} at offset 0 give 0x12340000. An offset at or past the end gives 0.
		/// </summary>
		internal static int CheckActivator(byte[] handler, int syncObjectLength) {
			if (syncObjectLength + 4 < handler.Length) {
				return ((handler[syncObjectLength] << 24) | (handler[syncObjectLength + 1] << 16) | (handler[syncObjectLength + 2] << 8) | handler[syncObjectLength + 3]);
			}
			if (syncObjectLength >= handler.Length) {
				return 0;
			}
			
			var found = 0;
			
			for (var i = 0; i < handler.Length - syncObjectLength; i++) {
				found |= handler[syncObjectLength + i] << ((3 - i) << 3);
			}
			
			return found;
		}
		
		internal static int ReduceTreeNode(byte[] handler) {
			return ReduceTreeNode(handler, 0);
		}
		
		/// <summary>
		/// Big-endian 16-bit read with no bounds check, so offset + 1 must lie inside the array.
		/// </summary>
		internal static int ReduceTreeNode(byte[] handler, int syncObjectLength) {
			return ((handler[syncObjectLength] << 8) | handler[syncObjectLength + 1]);
		}
		
		/// <summary>
		/// Appends the chunk and parses as far as the buffered bytes allow. firstName is the buffer
		/// and uriCollection its capacity. containerAvailable is the read position and nextAddress
		/// the write position. The state in uri persists, so a later call resumes where this one
		/// stopped. Returns 0 when input runs out, or a negative status from a marker data error.
		/// </summary>
		internal static int BatchBuildConnection(SymbolContext handler, byte[] syncObjectLength) {
			
			var length = syncObjectLength.Length;
			
			// 1 kb
			var initialCapacity = 1024;
			
			if (handler.firstName == null) {
				
				var chunkCapcity = initialCapacity;
				
				// Capacity starts at 2048, because the do-while doubles before testing, and keeps
				// doubling until the chunk fits. A 5000-byte chunk gets 8192.
				do {
					chunkCapcity <<= 1;
				} while (chunkCapcity < length);
				
				// total Buffer Size
				handler.firstName = new byte[chunkCapcity];
				
				// current Buffer Size
				handler.uriCollection = chunkCapcity;
				
				// pointer to Unread Bytes
				handler.containerAvailable = 0;
				
				// pointer to Last byte of Data
				handler.nextAddress = 0;
			} else if (handler.nextAddress + length > handler.uriCollection) {
				// If the read position is in the first half and the unread plus new bytes fit, the
				// unread bytes move to the front in place. Otherwise a new power-of-two buffer of
				// at least 2048 bytes is allocated, and only the unread bytes are copied into it.
				if (handler.containerAvailable <= (handler.uriCollection >> 1) && handler.nextAddress - handler.containerAvailable + length <= handler.uriCollection) {
					Buffer.BlockCopy(handler.firstName, (int) handler.containerAvailable, handler.firstName, 0, (int) (handler.nextAddress - handler.containerAvailable));
				} else {
					
					byte[] newArray = null;
					
					var chunkCapcity = initialCapacity;
					
					do {
						chunkCapcity <<= 1;
					} while (chunkCapcity < handler.nextAddress - handler.containerAvailable + length);
					
					newArray = new byte[chunkCapcity];
					Buffer.BlockCopy(handler.firstName, (int) handler.containerAvailable, newArray, 0, (int) (handler.nextAddress - handler.containerAvailable));
					
					handler.firstName = newArray;
					
					handler.uriCollection = chunkCapcity;
					
				}
				
				// Both branches leave the unread data at offset 0, so both pointers are rebased.
				handler.nextAddress -= handler.containerAvailable;
				handler.containerAvailable = 0;
			}
			
			Buffer.BlockCopy(syncObjectLength, 0, handler.firstName, (int) handler.nextAddress, length);
			
			handler.nextAddress += (uint) length;
			
			while (true) {
				
				// # of arguments read
				var found = 0;
				
				NodeAttribute marker;
				
				var state = handler.uri;
				switch (state) {
				
				case AssistantCollection.handler: // setup header
					
					// Buffer is Short
					if (handler.nextAddress - handler.containerAvailable < 9) {
						return 0;
					}
					
					// Flags
					handler.lastName = handler.firstName[handler.containerAvailable + 8];
					
					// With flag bit 1 clear, a 4-byte value follows the flags, making the header
					// 13 bytes.
					if ((handler.lastName & 2) == 0) {
						
						// Buffer is Short
						if (handler.nextAddress - handler.containerAvailable < 13) {
							return 0;
						}
						
						handler.firstVersion = CheckActivator(handler.firstName, (int) (handler.containerAvailable + 9));
						
						handler.containerAvailable += 13;
					} else {
						handler.firstVersion = 0;
						handler.containerAvailable += 9;
					}
					
					// Flag bit 0 selects alternating mode, one marker then its data. Otherwise all
					// markers are read before any data.
					if ((handler.lastName & 1) != 0) {
						handler.uri = AssistantCollection.syncObjectLength;
					} else {
						handler.uri = AssistantCollection.uriCollection;
						continue;
					}
					
					break;
				case AssistantCollection.syncObjectLength:
				case AssistantCollection.uriCollection:
					
					// If there are no more Markers
					if ((marker = NodeAttribute.DisposePane(handler, handler.firstName, (int) handler.containerAvailable, (int) (handler.nextAddress - handler.containerAvailable), ref found)) == null) {
						return 0;
					}
					
					handler.containerAvailable += (uint) found;
					
					//Add Marker to List
					handler.cancelLength.Add(marker);
					
					handler.lastPath += 1;
					
					if (handler.uri == AssistantCollection.uriCollection) {
						// A marker whose low six bits equal 51 ends the marker list and switches
						// to reading the data of each collected marker.
						if ((marker.syncObjectLength & 63) == 51) {
							handler.uri = AssistantCollection.containerAvailable;
						}
					} else {
						handler.uri = AssistantCollection.firstName;
						continue;
					}
					
					break;
				case AssistantCollection.firstName:
				case AssistantCollection.containerAvailable:
					
					// lockLength indexes the next marker whose data is still unread, so data is
					// matched to markers in their order.
					marker = handler.cancelLength[handler.lockLength];
					
					// Buffer is short
					if (marker.uriCollection > handler.nextAddress - handler.containerAvailable) {
						return 0;
					}
					
					// Read Marker Data
					var status = NodeAttribute.SplitProject(handler, marker, handler.firstName, (int) handler.containerAvailable);
					
					handler.containerAvailable += marker.uriCollection; // skip Bytes
					
					handler.lockLength += 1;
					
					if (handler.uri == AssistantCollection.containerAvailable) {
						if (handler.lockLength == handler.lastPath) {
							handler.uri = AssistantCollection.nextAddress;
						}
					} else {
						handler.uri = AssistantCollection.syncObjectLength;
					}
					
					// On a negative status the state moves to the end state before the status is
					// returned.
					if (status < 0) { // Marker Error
						handler.uri = AssistantCollection.nextAddress;
						return status;
					}
					
					break;
				case AssistantCollection.nextAddress:
					// In the end state, the call returns 0 once every buffered byte has been
					// consumed.
					if (handler.containerAvailable == handler.nextAddress) {
						return 0;
					}
					break;
				default:
					continue;
				}
				
			}

		}
		
	}
}
