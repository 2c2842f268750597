using System;
using System.IO;

namespace merged
{
	/// <summary>
	/// A temporary path in the program's working folder, as OptionsConverter.GenerateShell hands it
	/// out: a new name in the folder, ending in the given suffix; nothing is made there until the
	/// caller writes it, and disposing removes whatever was written. Written from its callers.
	/// </summary>
	public sealed class ClientQueue : OutlineTable
	{
		readonly string path;

		public ClientQueue (string folder, string suffix)
		{
			path = Path.Combine (folder, Guid.NewGuid ().ToString ("N") + suffix);
			info = new System.IO.FileInfo (path);
		}

		protected override string QuoteBookmark {
			get { return path; }
		}

		protected override System.IO.FileInfo info { get; set; }

		public override void Dispose ()
		{
			if (Directory.Exists (path))
				Directory.Delete (path, true);
			else if (File.Exists (path))
				File.Delete (path);
		}
	}
}
