/*
 * Exports photo-library items by copying each item's non-null video and image into a directory
 * under extractDirectory, with the copies running as tasks that ConnectPath waits for. Progress is
 * reported as a fraction through AllocateDisk. The outcome is kept in exportResult, which
 * EnableStore exposes after the call.
 */
using merged;

namespace norbera.presenter.ViewModels
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;
	using norbera.presenter.DataViewModels;

	[ViewResolver(1, true, false, 0)]
	internal sealed class RegistrySet:ContextOptions
	{
		public override bool EditMenuItem {
			get {
				return true;
			}
		}

		public override string BatchBuildPackage {
			get {
				return PartitionFactory.ToggleRegistry(81211);
			}
		}

		protected override DVMTagAttribute[] AttachStore {
			get { return new[] { merged.ActionLoader.JoinCommand(typeof(PhotoLibraryItemVM)) }; }
		}

		public override string ToggleRegistry {
			get {
				return null;
			}
		}

		private int exportResult;
		public override int EnableStore {
			get {
				return exportResult;
			}
		}

		public override string SaveAction {
			get {
				return null;
			}
		}

		/// <summary>
		/// Counts the non-null arguments, e.g. (image, null) gives 1; it sizes the total of files
		/// to copy.
		/// </summary>
		int CountNonNull (params object[] a) 
		{ 
			var n = 0;
			foreach(var i in a)
			{
				if(i != null)
				{
					n++;
				}
			}
			return n;
		}

		public override void ConnectPath (params DataViewModel[] vms)
		{
			var context = this;
			var num = Path.Combine(this.extractDirectory, SaveWindow);
			var photoLibraryItems = vms.Cast<PhotoLibraryItemVM>();			
			var photoLibraryItemList = photoLibraryItems;
			if (!Directory.Exists(num))
			{
				var directoryInfo = Directory.CreateDirectory(num);
			}

			context.deletedExtractedCount = context.deletedTotalSelectedCount = 0;
			context.normalExtractedCount = 0;
			List<Task> tasks = new List<Task>();
			// The total counts each item's image and video separately, so an item with both adds
			// 2. This total is the denominator of the progress fraction.
			var all = context.normalTotalSelectedCount = photoLibraryItemList.Sum(item => context.CountNonNull(item.image, item.video));
			var progressCount = 0;

			// Each call advances the progress by one file, e.g. the 3rd of 4 files reports 0.75.
			void action() => AllocateDisk(((float)++progressCount) / all);
			base.AllocateDisk(0.0f);
			base.AllocateDisk(false);
			var source = (from photoLibraryItem in photoLibraryItemList 
						  let photoLibraryItemFiles = new[] {photoLibraryItem.video, photoLibraryItem.image}
						  from photoLibraryItemFile in photoLibraryItemFiles 
						  where photoLibraryItemFile != null 
						  select photoLibraryItemFile);

			var backup = source.ToArray();
			var BackupNameCombine = new Dictionary<string, int>();
			foreach (var photoLibraryFileVm in backup)
			{
				// Counts how often each itemPath has been seen: the first use gets 0, the next 1,
				// and so on. That number goes into the output name, so entries sharing a path do
				// not overwrite each other.
				if (!BackupNameCombine.ContainsKey(photoLibraryFileVm.itemPath))
				{
					BackupNameCombine[photoLibraryFileVm.itemPath] = 0;
				}

				var num3 = BackupNameCombine[photoLibraryFileVm.itemPath] ++;
				PartitionType.ToggleRegistry(photoLibraryFileVm.itemPath, out var extractNome, out var type, out var extractFormat, Path.DirectorySeparatorChar);

				var extractPath = Path.Combine(num, string.Format(PartitionFactory.ToggleRegistry(81238), type, num3, extractFormat));
				// An already existing target is counted as extracted without copying.
				if (!File.Exists(extractPath))
				{
					MenuItemResolver.zq.RemoveDomain(photoLibraryFileVm.native);
					var taskNativeCopy = photoLibraryFileVm.native.CopyPage(extractPath, base.AllocateDisk);
					tasks.Add(taskNativeCopy.ContinueWith(t =>
					{
						// A failed or cancelled copy removes its partial target and ignores delete
						// errors. Progress still advances, so the fraction can reach 1 despite
						// failures.
						if (t.IsFaulted || t.IsCanceled)
						{
							try
							{
								File.Delete(extractPath); // deleted when exception
							}
							catch
							{
							}
						}
						else
						{
							// The lock serializes counter updates from continuations that may run
							// concurrently.
							lock(photoLibraryItemList){
								normalExtractedCount++;
							}
						}
						action();
					}));
				}
				else
				{
					lock (photoLibraryItemList)
					{
						normalExtractedCount++;
						action();
					}
				}
			}

			// Waits for the continuations, not only the copies, so all counter updates are done
			// before the result is chosen.
			Task.WaitAll(tasks.ToArray());
			// The result is 1 when every file was extracted (also for 0 of 0), -1 when none of a
			// non-empty selection was, and 0 for a partial result such as 2 of 4.
			if(normalExtractedCount == normalTotalSelectedCount)
            {
                exportResult = 1;
			}
			else if(normalExtractedCount == 0 && normalTotalSelectedCount > 0)
            {
                exportResult = -1;
            }
			else
            {
                exportResult = 0;
            }
		}
	}
}
