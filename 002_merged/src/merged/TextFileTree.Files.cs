using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace merged
{
	public sealed partial class TextFileTree
	{
		private FileIndex index;

		/// <summary>
		/// The backup's files and folders, read from Manifest.db on first use.
		/// </summary>
		public FileIndex userDataID => index ??= new FileIndex(this);

		/// <summary>
		/// The records of a backup's manifest (ClientOptions for files, ActionType for folders),
		/// found by their manifest hash (the file ID).
		/// </summary>
		public sealed class FileIndex
		{
			private readonly List<OptionsHelper> records = new List<OptionsHelper>();
			private readonly Dictionary<string, OptionsHelper> byPath = new Dictionary<string, OptionsHelper>();

			internal FileIndex(TextFileTree backup)
			{
				if (backup.files == null)
					backup.ClearOutline(CancellationToken.None);
				foreach (var file in backup.files)
				{
					OptionsHelper record;
					// Manifest.db flags: 1 a file, 2 a folder, 4 a symbolic link (not kept).
					if (file.flags == 1)
					{
						var stored = backup.StoredPath(file.fileID);
						record = new ClientOptions { activeLog = stored, valuesLength = file.fileID, previousFont = File.Exists(stored) ? new System.IO.FileInfo(stored).Length : 0 };
					}
					else if (file.flags == 2)
						record = new ActionType();
					else
						continue;
					record.userDataHandle = file.domain;
					record.urlInitialized = file.relativePath;
					records.Add(record);
					byPath.TryAdd(record.ViewMenu, record);
				}
			}

			public IEnumerable<OptionsHelper> UncheckQueue => records;

			/// <summary>The manifest hashes of the backup's files.</summary>
			public IEnumerable<string> UpdateMethod => records.OfType<ClientOptions>().Select(record => record.ViewMenu);

			public bool UncheckEditor(string path) => byPath.ContainsKey(path);

			public OptionsHelper this[string path] => byPath[path];
		}
	}
}
