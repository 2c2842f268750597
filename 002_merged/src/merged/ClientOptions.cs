using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	/// <summary>
	/// A file of a backup: its row in Manifest.db and its stored copy in the backup folder.
	/// </summary>
	public sealed class ClientOptions : OptionsHelper
	{
		/// <summary>The stored copy: &lt;backup&gt;/&lt;first two digits of the file ID&gt;/&lt;file ID&gt;.</summary>
		public string activeLog;

		/// <summary>The file ID in Manifest.db.</summary>
		public string valuesLength;

		/// <summary>The size of the stored copy.</summary>
		public long previousFont;

		public Task<Stream> DisableGroup(CancellationToken cancel)
		{
			return Task.Run<Stream>(() => File.OpenRead(activeLog), cancel);
		}

		public Task ResolvePane(string path, CancellationToken cancel)
		{
			return Task.Run(() => File.Copy(activeLog, path, true), cancel);
		}
	}
}
