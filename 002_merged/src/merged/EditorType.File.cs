namespace merged
{
	public sealed partial class EditorType
	{
		/// <summary>
		/// One stored file of the backup, by its manifest name (TextFileTree.userDataID), as an
		/// item that can be saved to disk.
		/// </summary>
		public IconService Sort(string path)
		{
			return new ServerLoader((ClientOptions)lastTimer.userDataID[path], attributes);
		}
	}
}
