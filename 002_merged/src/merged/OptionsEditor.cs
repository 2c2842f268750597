using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	/// <summary>
	/// Written from its caller (AspectEventArgs): a file that is only bytes in memory, such as the
	/// text of a note attachment or a bundled thumbnail, under a display name.
	/// </summary>
	public sealed class OptionsEditor : IconService
	{
		private readonly byte[] data;

		public OptionsEditor(byte[] data, string name)
		{
			this.data = data ?? new byte[0];
			this.name = name;
		}

		public ulong Size => (ulong)data.Length;
		/// <summary>A regular file, as the backup's records mark one.</summary>
		public int Mode => 0x8000;
		public DateTime lastModified { get; } = DateTime.Now;
		public string name { get; }
		public string itemPath { get; set; }
		public string domain { get; set; }
		/// <summary>Bytes in memory have no backup file id: their name stands for it.</summary>
		public string ManifestHash => name;
		public string PathOnDisk => null;
		public DirectoryFactory Attributes => default(DirectoryFactory);

		public Task<Stream> OpenServer(CancellationToken cancellationToken)
		{
			return Task.FromResult<Stream>(new MemoryStream(data, false));
		}

		public Task RegisterDisk(string path, CancellationToken cancellationToken)
		{
			return File.WriteAllBytesAsync(path, data, cancellationToken);
		}
	}
}
