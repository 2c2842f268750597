/*
 * Converts each RecordingVM into a StreamOptions entry carrying a callback that produces a file on
 * demand, and matches entries against a filter by title, date or duration.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class DatabaseDesigner : AspectResolver<RecordingVM, StreamOptions>
	{

		protected override StreamOptions UncheckQueue(int id, RecordingVM item)
		{
			return new StreamOptions(id, NetworkInvoker.ResolveTextFile(item.fileTime), item.name, System.TimeSpan.FromSeconds(item.duration), () => {
				if (item == null || item.native == null) {
					throw new System.Exception(MemoryDesigner.PublishResource(66662));
				}

				var tempFile = EditorOptions.FormatMenuItem(ConnectionManager.IncreaseFile(item.native));
				// Wait blocks until RegisterDisk completes, so the path is returned only
				// afterwards.
				item.native.RegisterDisk(OutlineTable.DeleteBitmap(tempFile), System.Threading.CancellationToken.None).Wait();
				return tempFile;
			});
		}

		protected override bool TestBuilder(StreamOptions item, string filter)
		{
			if (item == null) return false;
			// Fields are tried in order and the first hit wins; an empty filter matches any item
			// with a non-empty field.
			if (!string.IsNullOrEmpty(item.Title)) {
				if (item.Title.ToLower().Contains(filter)) return true;
			}

			if (!string.IsNullOrEmpty(item.Date)) {
				if (item.Date.ToLower().Contains(filter)) return true;
			}

			if (!string.IsNullOrEmpty(item.Duration)) {
				if (item.Duration.ToLower().Contains(filter)) return true;
			}

			return false;
		}
	}
}
