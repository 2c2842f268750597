/*
 * Plain holder pairing two strings with a DiskQueue of accessors.
 */
namespace merged
{
	internal class LineDictionary{
		public string urlInitialized;
		public string userDataHandle;
		public DiskQueue childOutput;
	}
}
