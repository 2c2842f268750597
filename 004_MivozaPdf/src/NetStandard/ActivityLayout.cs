/*
 * Holds the running state of one arithmetic bit decoder over a byte array, which AssemblyLoader
 * advances.
 */
namespace Mivoza.Pdf.NetStandard {
	internal class ActivityLayout {
		
		internal uint handler;
		internal uint uriCollection;
		
		internal int syncObjectLength;
		internal int firstName;
		internal int containerAvailable;
		
		internal int uri;
		
		internal byte[] nextAddress;
	}
}
