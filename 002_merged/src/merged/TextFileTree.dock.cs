using System.Collections.Generic;

namespace merged
{
	public sealed partial class TextFileTree
	{
		private BackupEditor editor;

		/// <summary>
		/// The backup's editor, which adds and removes files in a backup in place (ComponentEventArgs asks
		/// it after a device backup of chosen files). The program reads backups here and does not rewrite
		/// them: this stand-in for that editor answers that the backup can't be modified.
		/// </summary>
		public BackupEditor childUserData => editor ??= new BackupEditor();

		public sealed class BackupEditor
		{
			public bool canModify => false;

			/// <summary>
			/// Would keep the files of include and drop those of exclude; here it changes nothing and
			/// tells why in outputPath.
			/// </summary>
			public bool CloseConfig(IEnumerable<string> include, IEnumerable<string> exclude, out string outputPath, bool p3, bool p4)
			{
				outputPath = "backups are not modified here";
				return false;
			}
		}
	}
}
