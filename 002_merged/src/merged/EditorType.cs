namespace merged
{
	/// <summary>
	/// A backup as the program opens it: the backup folder read as a TextFileTree (lastTimer).
	/// Its callers build it from the folder's path or from a TextFileTree already read.
	/// </summary>
	public sealed partial class EditorType
	{
		/// <summary>The backup this one opens.</summary>
		public readonly TextFileTree lastTimer;

		public EditorType(TextFileTree backup)
		{
			lastTimer = backup;
		}

		/// <summary>
		/// Reads the backup folder at path (its Info.plist and Manifest.plist must be there).
		/// </summary>
		public EditorType(string path) : this(new TextFileTree(path, null))
		{
		}
	}
}
