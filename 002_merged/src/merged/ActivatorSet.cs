/*
 * Builds a grouped, filterable list of voicemails. FreeDevice picks one display name per
 * voicemail, and AddDomain matches a filter against that name. DeleteBitmap offers a single
 * catch-all category, and QuoteBookmark makes one group for each distinct display name.
 */
using System.Collections.Generic;
using System.Linq;

using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class ActivatorSet : DirectoryEditor<VoicemailVM, ActionSettings>
	{
		/// <summary>
		/// The name falls back in order: the resolved contact name, then a non-blank sender, then
		/// the recording's name, then a resource string. For example, with no resolved contact, a
		/// whitespace-only sender and a recording present, the result is the recording's name.
		/// </summary>
		public static string FreeDevice(VoicemailVM voiceMail)
		{
			var name = EmulatorQueue.ResolveTextFile(voiceMail.contact);
			if (name == null) {
				if (!string.IsNullOrWhiteSpace(voiceMail.sender)) {
					return voiceMail.sender;
				}
				else if (voiceMail.recording != null) {
					return voiceMail.recording.name;
				}
				name = MemoryDesigner.PublishResource(66212);
			}
			return name;
		}

		protected override bool AddDomain(string filter, VoicemailVM item)
		{
			var name = FreeDevice(item);
			if (!string.IsNullOrEmpty(name)) {
				// Only the name is lowercased, so filter is expected to be lowercase already; a
				// null or empty name never matches.
				if (name.ToLower().Contains(filter)) return true;
			}
			return false;
		}

		protected override FormEventArgs[] DeleteBitmap(IEnumerable<VoicemailVM> items)
		{
			// Returns the same single entry whatever items holds: an empty title, so FormEventArgs
			// marks it as default, with isAll set.
			var all = new FormEventArgs(0, string.Empty, true);

			return new[] { all };
		}

		protected override ActionSettings[] QuoteBookmark(IEnumerable<VoicemailVM> items, FormEventArgs argument)
		{
			var offset = 0;
			var boxes = new List<ActionSettings>();
			// Voicemails whose FreeDevice results are equal land in the same group, so two senders
			// sharing one display name end up in one ActionSettings.
			foreach (var groupedItems in items.GroupBy(t => FreeDevice(t))) {
				var index = new ActionSettings(offset, groupedItems.ToArray());
				boxes.Add(index);
			}
			return boxes.ToArray();
		}
	}
}
