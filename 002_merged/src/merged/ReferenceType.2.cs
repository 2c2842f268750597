using System.IO;
using System.Linq;

namespace merged
{
	/// <summary>
	/// ReferenceType's file-name maker, written from its callers (DomainSite, CommandQueue): a text
	/// made safe to use as a file or folder name.
	/// </summary>
	internal sealed partial class ReferenceType
	{
		/// <summary>
		/// The file system a name is made for; the callers name only this one.
		/// </summary>
		public enum AddinToken
		{
			urlInitialized
		}

		/// <summary>
		/// The text with each character a name may not hold replaced by '_'; when keepFolders is
		/// set, the directory separators stay and each part is made safe on its own.
		/// </summary>
		public static string PublishResource (string text, AddinToken kind, bool keepFolders)
		{
			if (!keepFolders)
				return JoinCommand (text);
			return string.Join (Path.DirectorySeparatorChar.ToString (), text.Split (Path.DirectorySeparatorChar).Select (JoinCommand));
		}
	}
}
