using System.IO;

namespace merged
{
	/// <summary>
	/// A folder and the folder its link points at, null when it is no link (written from its
	/// callers: NetworkDictionary follows userDataHandle from link to link, and the link tool's
	/// reader AddinInfo fills both).
	/// </summary>
	public struct PluginHelper
	{
		public DirectoryInfo urlInitialized;
		public DirectoryInfo userDataHandle;
	}
}
