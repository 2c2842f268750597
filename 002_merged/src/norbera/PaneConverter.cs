/*
 * Extension that opens the table's resolved path for shared read-write and runs the table's
 * Dispose when the wrapper raises userDataHandle.
 */
using System.IO;
using merged;
using FileStream = System.IO.FileStream;

namespace norbera
{
	public static class PaneConverter
	{
		public static Stream IncreaseFile(this OutlineTable a) {
			var body = new ResourceSite(new FileStream(OutlineTable.DeleteBitmap(a), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite));
			body.userDataHandle += a.Dispose;
			return body;
		}
	}
}
