/*
 * Maps each VoicemailVM to a WindowContext with its id, converted date, sender, duration in
 * seconds and a callback producing a file from its recording.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class ServerInvoker : AssistantTree<VoicemailVM, WindowContext>
	{

		protected override WindowContext QuoteBookmark(int id, VoicemailVM item)
		{
			return new WindowContext(id, NetworkInvoker.ResolveTextFile(item.date), ActivatorSet.FreeDevice(item), item.sender, System.TimeSpan.FromSeconds(item.duration), () => {
				// Checked only when the callback runs, so a voicemail without a recording still
				// yields an entry.
				if (item.recording == null || item.recording.native == null) {
					throw new System.Exception(MemoryDesigner.PublishResource(66733));
				}

				var tempFile = EditorOptions.FormatMenuItem(ConnectionManager.IncreaseFile(item.recording.native));
				item.recording.native.RegisterDisk(OutlineTable.DeleteBitmap(tempFile), System.Threading.CancellationToken.None).Wait();
				return tempFile;
			});
		}
	}
}
