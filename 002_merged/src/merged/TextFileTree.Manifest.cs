using System.IO;

namespace merged
{
	public sealed partial class TextFileTree
	{
		/// <summary>
		/// True when the backup's file list (Manifest.db) is there, so its files can be read here
		/// (ClearOutline).
		/// </summary>
		public bool firstOutput => File.Exists(Path.Combine(previousWindow, "Manifest.db"));
	}
}
