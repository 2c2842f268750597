using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// Written from its callers (ClientLayout, MenuItemStack, PageHelper and PartitionSerializer
	/// call LoadActivity on XmlFileInfo.userDataHandle just before they open a backup file; another
	/// version calls it FunctionContext.ya.EditProject, made anew for each load, and
	/// DownloadUtilities.DownloadFileIfCan): the hint that a file is about to be read. A file that
	/// has no copy on disk (PathOnDisk null) has to come from its source's server; each such file
	/// is noted once, by its manifest hash. The download itself is the file's own (OpenServer,
	/// RegisterDisk, a DirectoryQueue batch), so noting it starts none twice.
	/// </summary>
	public sealed class PendingDownloads
	{
		readonly HashSet<string> requested = new HashSet<string> ();

		/// <summary>
		/// Notes file as wanted; true when it has to be downloaded and was not noted before.
		/// </summary>
		public bool LoadActivity (IconService file)
		{
			if (file == null || file.PathOnDisk != null)
				return false;
			lock (requested)
				return requested.Add (file.ManifestHash ?? file.itemPath ?? file.name);
		}
	}
}
