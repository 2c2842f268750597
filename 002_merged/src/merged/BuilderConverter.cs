/*
 * Derives a display name for each voicemail and uses it both to filter voicemails by text and to
 * group them into numbered DirectoryLayout entries under a single all-items category.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class BuilderConverter : ConnectionService<VoicemailVM, DirectoryLayout>
	{
		/// <summary>
		/// Tries the contact's resolved text first; only when that is null does it fall back to a
		/// non-blank sender, then the recording name, then a string from PartitionFactory.
		/// </summary>
		public static string EditMenuItem(VoicemailVM voicemail)
		{
			string text = EmulatorQueue.ResolveTextFile(voicemail.contact);
			if (text == null) {
				if (!string.IsNullOrWhiteSpace(voicemail.sender)) {
					return voicemail.sender;
				}
				if (voicemail.recording != null) {
					return voicemail.recording.name;
				}
				text = PartitionFactory.ToggleRegistry(74059);
			}
			return text;
		}

		protected override bool RemoveDomain(string filter, VoicemailVM voicemail)
		{
			string text = EditMenuItem(voicemail);
			if (!string.IsNullOrEmpty(text)) {
				// Case-insensitive substring match; an empty or null name never matches.
				if (text.ToLower().Contains(filter.ToLower())) {
					return true;
				}
			}
			return false;
		}

		protected override BuilderHelper[] BuildDisk(IEnumerable <VoicemailVM> voicemails)
		{
			BuilderHelper item = new BuilderHelper(0, string.Empty, true);
			return new BuilderHelper[] { item };
		}

		protected override DirectoryLayout[] ToggleRegistry(IEnumerable <VoicemailVM> voicemails, BuilderHelper category)
		{
			List <DirectoryLayout> list = new List <DirectoryLayout> ();
			int num = 0;
			// GroupBy keeps first-appearance order, so voicemails with one name share an entry
			// whose index follows where that name first appears.
			foreach (IGrouping<string, VoicemailVM> item2 in voicemails.GroupBy(EditMenuItem)) {
				DirectoryLayout item = new DirectoryLayout(num, item2.ToArray());
				list.Add(item);
				num++;
			}
			return list.ToArray();
		}
	}
}
