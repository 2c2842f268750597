using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using norbera.provider;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged
{
	/// <summary>
	/// Written from its callers, which name it LineList (DeploymentTable, ProjectConverter and
	/// ConfigInvoker; in this tree LineList is the message-view delegate): one file of an iCloud
	/// backup listed by a download source (currentId), read through that source's iCloud client.
	/// Its manifest hash is the backup file id of its domain and path (TextFileTree.JoinCommand),
	/// or, for an entry known only by its server path, that path.
	/// </summary>
	public class CloudFile : IconService
	{
		/// <summary>The file's location on the server.</summary>
		public readonly string realPath;
		protected DockingPaneScope currentId;
		private string manifestHash;
		private ulong size;
		private DateTime modified;
		private string fileName;

		public CloudFile(string name, ulong size, DateTime lastModified, string itemPath, string realPath, string domain, DockingPaneScope owner)
		{
			this.realPath = realPath;
			DisposeMemory(itemPath != null ? TextFileTree.JoinCommand(domain, itemPath, null) : (realPath ?? name), size, lastModified, name, itemPath, domain, owner);
		}

		/// <summary>
		/// Sets every value of the record but its server location.
		/// </summary>
		protected void DisposeMemory(string hash, ulong size, DateTime lastModified, string name, string itemPath, string domain, DockingPaneScope owner)
		{
			this.manifestHash = hash;
			this.size = size;
			this.modified = lastModified;
			this.fileName = name;
			this.itemPath = itemPath;
			this.domain = domain;
			this.currentId = owner;
		}

		public string ManifestHash => manifestHash;
		public ulong Size => size;
		public DateTime lastModified => modified;
		public string name => fileName;
		public string itemPath { get; set; }
		public string domain { get; set; }
		/// <summary>A regular file, as the backup's records mark one.</summary>
		public int Mode => 0x8000;
		/// <summary>Null: the file stays on the server.</summary>
		public string PathOnDisk => null;
		public DirectoryFactory Attributes => currentId.attributes;

		/// <summary>
		/// Downloads the file into memory and gives it from its start.
		/// </summary>
		public async Task<Stream> OpenServer(CancellationToken token)
		{
			var stream = new MemoryStream();
			var download = new MemoryStack(this, () => stream, token, ManifestHash);
			await Download(download, token);
			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// Downloads the file to path; a failed download leaves no file behind.
		/// </summary>
		public async Task RegisterDisk(string path, CancellationToken token)
		{
			var download = new DirectoryQueue(this, path, token, ManifestHash);
			bool succeeded = false;
			try
			{
				await Download(download, token);
				succeeded = true;
			}
			finally
			{
				download.NavigateDisk(succeeded);
			}
		}

		private Task Download(ClientContext download, CancellationToken token)
		{
			return currentId.client.CloseEditor(new List<ClientContext> { download }, currentId.device.userDataHandle, new DiskLayout(), token).Single().Value;
		}
	}
}
