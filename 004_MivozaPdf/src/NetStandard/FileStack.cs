/*
 * Parses a box LineStack names ImageHeaderBox from a fixed 14-byte payload: two 4-byte values, one
 * 16-bit value, two single bytes and two flags.
 */
namespace Mivoza.Pdf.NetStandard {

	internal sealed class FileStack : LineService {
		
		internal short lastName;
		
		internal short firstVersion;
		
		internal long keywordsPosition;
		
		internal long messageHeader;
		
		internal bool cancelLength;
		
		internal int lastPath;
		
		internal bool lockLength;
		
		static FileStack() {
			pathAvailable = 69686472;
		}
		
		internal FileStack(AssistantAttribute handler, int syncObjectLength) : base(handler, syncObjectLength) {
			TestDialog();
		}
		
		internal void TestDialog() {
			var buffer = new byte[14];
			nextTimer.DisposeConfig(firstReason);
			nextTimer.RemoveAspect(buffer, 0, 14);
			keywordsPosition = ToolbarEventArgs.RegisterXmlFile(buffer, 0);
			messageHeader = ToolbarEventArgs.RegisterXmlFile(buffer, 4);
			lastPath = ToolbarEventArgs.RegisterGroup(buffer, 8);
			lastName = (short) (buffer[10] & 255);
			firstVersion = (short) (buffer[11] & 255);
			// lockLength is true only when byte 12 is zero. cancelLength is true only when byte 13
			// equals 1.
			lockLength = (buffer[12] != 0 ? 0 : 1) != 0;
			cancelLength = (buffer[13] == 1 ? 1 : 0) != 0;
		}
		
	}
}
