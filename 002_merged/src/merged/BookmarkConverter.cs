using System;
using System.IO;

namespace merged
{
	/// <summary>
	/// Written from its callers (TemplateResolver, ConnectionFactory): the folder where Finder and
	/// iTunes keep device backups, which the program may need Full Disk Access to read.
	/// </summary>
	public sealed partial class BookmarkConverter
	{
		public static readonly string idHandle = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Application Support", "MobileSync", "Backup");
	}
}
