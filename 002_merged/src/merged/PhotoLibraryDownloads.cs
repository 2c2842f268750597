using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using norbera.presenter.DataViewModels;
using norbera.provider;

namespace merged
{
	/// <summary>
	/// Written from its caller (PartitionSerializer, the photo library export): the item's
	/// source downloads the given files to their targets in one batch, as CloudFile.RegisterDisk
	/// does for one file.
	/// </summary>
	public static class PhotoLibraryDownloads
	{
		/// <summary>
		/// Reports each file as it ends (whether it was saved, its size) and gives how many were
		/// saved. A failed or cancelled download leaves no file behind.
		/// </summary>
		public static int BatchDownloads (this PhotoLibraryItemVM item, List<DirectoryQueue> downloads, Action<bool, ulong> done, CancellationToken token)
		{
			var source = item.Source;
			var tasks = source.client.CloseEditor (downloads.Cast<ClientContext> ().ToList (), source.device.userDataHandle, new DiskLayout (), token);
			int saved = 0;
			foreach (var pair in tasks) {
				var download = (DirectoryQueue) pair.Key;
				bool succeeded;
				try {
					pair.Value.Wait (token);
					succeeded = true;
				} catch (Exception) {
					succeeded = false;
				}
				download.NavigateDisk (succeeded);
				if (succeeded)
					saved++;
				done (succeeded, download.urlInitialized.Size);
			}
			return saved;
		}
	}
}
