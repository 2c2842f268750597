using System;
using System.IO;

namespace norbera.logger
{
	/// <summary>
	/// Written from its callers (ConnectionFactory, TemplateResolver): the folder where Finder and
	/// iTunes keep device backups, which the program may need Full Disk Access to read.
	/// </summary>
	public static class BookmarkConverter
	{
		public static readonly string idHandle = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Application Support", "MobileSync", "Backup");
	}
}
