/*
 * Represents one download whose bytes go to a file at a given path. The write stream is opened on
 * first use, creating or truncating the file. Byte counts passed to DisposePackage are forwarded
 * to subscribers of userDataLength. NavigateDisk ends the transfer: on success it stamps the
 * file's creation time, and on failure it deletes the partial file.
 */
using System;
using System.IO;
using System.Threading;
using merged;
using IconService = merged.IconService;

namespace norbera.provider
{
	public sealed class DirectoryQueue : PaneHelper, ClientContext, TreeNodeContext
	{
		public readonly IconService urlInitialized;
		public string userDataHandle;

		private string childOutput;
		private Stream idHandle;
		private WindowType managerAvailable;
		private int outputEnabled;
		private CancellationToken rootAddress;


		public DirectoryQueue(IconService node, string path, CancellationToken cancellationToken, string fileId)
		{
			userDataHandle = path;
			urlInitialized = node;

			// The timeout is at least 180 seconds, or else one second per 102400 bytes. For
			// example, a 52428800-byte node gives 512 * 1000 = 512000 ms.
			msTimeout = Math.Max(180 * 1000, 1000 * (int)(node.Size / 102400));

			token = cancellationToken;
			FileId = fileId;
		}

		public void NavigateDisk(bool success)
		{
			// Reading TestBuilder opens the file if nothing has been written yet. So after this
			// line idHandle is never null, and on failure the stream is closed again before the
			// file is deleted.
			TestBuilder.Close();

			if (success)
			{
				// this file is done! 
				File.SetCreationTimeUtc(userDataHandle, this.urlInitialized.lastModified);
			}
			else
			{
				// cleanup incomplete download
				if (idHandle != null)
				{
					idHandle.Close();
					File.Delete(userDataHandle);
				}
			}
		}

		public Stream TestBuilder
		{
			get
			{
				if (idHandle == null)
				{
					// FileMode.Create overwrites any existing file at the path.
					idHandle = File.Open(userDataHandle, FileMode.Create);
				}
				return idHandle;
			}
		}

		public void DisposePackage(long bytes)
		{
			// The event has no initial handler, so it is null until someone subscribes.
			if (userDataLength != null)
			{
				userDataLength(bytes);
			}
		}

		public WindowType UpdateMethod
		{
			set { asapiTrickler = value; }
		}

		public WindowType asapiTrickler
		{
			get { return managerAvailable; }
			private set { managerAvailable = value; }
		}

		public int msTimeout
		{
			get { return outputEnabled; }
			private set { outputEnabled = value; }
		}


		public CancellationToken token
		{
			get { return rootAddress; }
			private set { rootAddress = value; }
		}
		public string FileId
		{
			get
			{
				return childOutput;
			}
			set
			{
				childOutput = value;
			}
		}
		public ulong UncheckQueue
		{
			get { return urlInitialized.Size; }
		}
		public event Action<long> userDataLength;
	}
}
