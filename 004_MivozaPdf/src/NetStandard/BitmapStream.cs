/*
 * Pairs a bit depth with its 2^depth context bytes, used by ToolboxTable.
 */
namespace Mivoza.Pdf.NetStandard {
	
	internal class BitmapStream {
		internal int handler;
		internal byte[] syncObjectLength;
		
		public BitmapStream() {
		}
	}
}
