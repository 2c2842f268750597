/*
 * Decodes multi-bit values through a tree of adaptive contexts. GenerateEmulator allocates 2^depth
 * context bytes. CheckActivator decodes depth bits through AssemblyLoader.SearchBuilder, most
 * significant bit first.
 */
namespace Mivoza.Pdf.NetStandard {
	
	internal class ToolboxTable {
		public ToolboxTable() {
		}
		
		
		internal static BitmapStream GenerateEmulator(int handler) {
			
			BitmapStream stream = new BitmapStream();
			
			var size = 1 << handler;
			stream.handler = handler;
			stream.syncObjectLength = new byte[size];
			
			return stream;
		}
		
		
		/// <summary>
		/// Walks the tree from node 1, each decoded bit choosing a child, then subtracts 2^depth.
		/// For depth 3 and bits 1, 0, 1, the node goes 1, 3, 6, 13, and the result is 13 − 8 = 5.
		/// The value comes back through firstName; the return value is always 0.
		/// </summary>
		internal static int CheckActivator(BitmapStream handler, ActivityLayout syncObjectLength, ref int firstName) {
			
			var contexts = handler.syncObjectLength;
			
			var depth = handler.handler;
			
			var symbol = 1;
			for (var index = 0; index < depth; index++) {
				var bit = AssemblyLoader.SearchBuilder(syncObjectLength, ref contexts[symbol]);
				symbol = (symbol << 1) | bit;
			}
			symbol -= 1 << depth;
			firstName = symbol;
			
			return 0;
		}
	}
}
