/*
 * Parses a box LineStack names PaletteBox into a table of integers. TestDialog reads a 16-bit row
 * count and a one-byte column count. Then comes one descriptor byte per column, giving a bit width
 * (low 7 bits plus one) and a signed flag (bit 7). Last comes one raw value per row and column,
 * masked or sign-extended to its column's width. CloseFile looks an entry up by column and row.
 */
namespace Mivoza.Pdf.NetStandard {
	internal sealed class DeviceQueue : LineService {
		static DeviceQueue() {
			pathAvailable = 1885564018;
		}
		
		internal DeviceQueue(AssistantAttribute handler, int syncObjectLength) : base(handler, syncObjectLength) {
			TestDialog();
		}

		private short[] nodeDisposed;
		private int[][] variableHeader;
		private int generatorInitialized;
		private int dataEnabled;
		
		internal int ToggleDatabase {
			get => generatorInitialized;
            private set => generatorInitialized = value;
        }

        internal int AddDomain {
			get => dataEnabled;
            private set => dataEnabled = value;
        }

        internal void TestDialog() {
			
			var buffer = new byte[4];
			
			nextTimer.DisposeConfig(firstReason);
			
			nextTimer.RemoveAspect(buffer, 0, 3);
			
			ToggleDatabase = ToolbarEventArgs.RegisterGroup(buffer, 0) & 65535;
			
			// A single byte, so the column count is 0–255; the mask leaves it unchanged.
			AddDomain = buffer[2] & 65535;
			
			nodeDisposed = new short[AddDomain];
			
			buffer = new byte[AddDomain];
			
			nextTimer.RemoveAspect(buffer, 0, AddDomain);
			
			for (var syncObjectLength = 0; syncObjectLength < AddDomain; syncObjectLength++) {
				nodeDisposed[syncObjectLength] = (short) (buffer[syncObjectLength] & 4095);
			}
			
			// Sized rows × columns, but only the first ToggleDatabase slots are filled and the
			// rest stay null.
			variableHeader = new int[ToggleDatabase * AddDomain][];
			
			buffer = new byte[2];
			
			for (var syncObjectLength = 0; syncObjectLength < ToggleDatabase; syncObjectLength++) {
				
				variableHeader[syncObjectLength] = new int[AddDomain];
				
				for (var column = 0; column < AddDomain; column++) {
					
					// Width in bits, from 1 to 128.
					var size = GenerateAssistant(column);
					
					var signed = ChangeMenu(column);
					
					var byteCount = RebuildMethod(column);
					
					int raw;
					
					switch (byteCount) {
					case 1:
						
						nextTimer.RemoveAspect(buffer, 0, 1);
						
						raw = buffer[0];
						
						break;
					case 2:
						
						nextTimer.RemoveAspect(buffer, 0, 2);
						
						raw = ToolbarEventArgs.RegisterGroup(buffer, 0);
						
						break;
					default:
						throw new System.Exception();
					}
					
					int mask;
					
					// A signed value whose bit size−1 is set gets sign-extended: width 4 and raw
					// 10 (1010b) give −16 | 10 = −6. Otherwise only the low size bits are kept:
					// width 4 and raw 31 give 15.
					if (signed) {
						if ((raw & 1 << size - 1) == 0) {
							mask = (1 << size) - 1;
							variableHeader[syncObjectLength][column] = mask & raw;
						} else {
							mask = -1 << size;
							variableHeader[syncObjectLength][column] = mask | raw;
						}
					} else {
						mask = (1 << size) - 1;
						variableHeader[syncObjectLength][column] = mask & raw;
					}
					
				}
				
			}
			
		}
		
		internal bool ChangeMenu(int handler) {
			return (nodeDisposed[handler] & 128) != 0;
		}
		
		internal bool RemoveAspect(int handler) {
			return !ChangeMenu(handler);
		}
		
		internal short GenerateAssistant(int handler) {
			return (short) ((nodeDisposed[handler] & 127) + 1);
		}
		
		/// <summary>
		/// Takes the column first, then the row. A row outside the filled range, or a column at or
		/// past the row's length, makes it read row 0 instead.
		/// </summary>
		internal int CloseFile(int handler, int syncObjectLength) {
			if (syncObjectLength < 0 || syncObjectLength >= variableHeader.Length || variableHeader[syncObjectLength] == null || handler >= variableHeader[syncObjectLength].Length) {
				syncObjectLength = 0;
			}
			return variableHeader[syncObjectLength][handler];
		}
		
		private int RebuildMethod(int handler) {
			
			var size = GenerateAssistant(handler);
			
			// For every width from 1 to 128 this sum is positive, so the result is 1 and each
			// value is read from one byte.
			if (size / 8 + size % 8 != 0) {
				return 1;
			}
			
			return 0;
		}
		
	}
}
