/*
 * Lists notes grouped by folder and builds the folder categories used to pick them. DeleteBitmap
 * yields an "all" entry followed by one entry per folder. QuoteBookmark either returns every note
 * or only those in the chosen folder. AddDomain matches a filter against title, folder and
 * summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class ServerEditor : DirectoryEditor<Note, ProjectToken>
	{
		protected override ProjectToken[] QuoteBookmark(IEnumerable<Note> items, FormEventArgs argument)
		{
			// A null argument or the IsAll entry returns every note; any other entry narrows the
			// notes to one folder.
			if (argument != null && !argument.IsAll) {
				return DisposePackage(items, argument);
			}
			return TestBuilder(items);
		}

		private ProjectToken[] TestBuilder(IEnumerable<Note> notes)
		{
			var offset = 0;
			// offset is captured and incremented across all groups, so ids run 0 to n-1 in group
			// order. Each token keeps its folder key.
			return notes.GroupBy(t => t.Folder).SelectMany(group => group.Select(t => new ProjectToken(offset++, t, group.Key))).ToArray();
		}

		private ProjectToken[] DisposePackage(IEnumerable<Note> notes, FormEventArgs category)
		{
			return TestBuilder(notes.Where(t => {
				if (category == null) return true;
				var tCategory = t.Folder;
				// The default category, the one built with an empty title, selects notes whose
				// folder is null or empty. Any other category needs an exact, case-sensitive title
				// match.
				if (category.IsDefault) return string.IsNullOrEmpty(tCategory);

				return string.Equals(category.Title, tCategory);
			}));
		}

		protected override FormEventArgs[] DeleteBitmap(IEnumerable<Note> items)
		{
			// Folders are ordered only by the code of their first character, with empty or null
			// folders counted as 0. For example, "b", "A" and "" become "", "A", "b". The empty
			// folder then gets an empty title and becomes the default entry.
			var typeSortedItems = items.GroupBy(t => t.Folder).Select(g => g.Key).OrderBy(t => !string.IsNullOrEmpty(t) ? (int)t[0] : 0);

			var categories = new List<FormEventArgs>();
			// Index 0 is reserved for the "all" entry, so folder entries start at 1.
			categories.Add(new FormEventArgs(0, MemoryDesigner.PublishResource(66205), true));
			var offset = 1;
			foreach (var categoryName in typeSortedItems) {

				categories.Add(new FormEventArgs(offset, categoryName));
				offset++;
			}
			return categories.ToArray();
		}

		protected override bool AddDomain(string filter, Note item)
		{
			// A null note counts as a match rather than being filtered out.
			if (item == null) return true;

			var title = NavigateDisk(item.Title, filter);
			var category = NavigateDisk(item.Folder, filter);
			var note = NavigateDisk(item.Summary, filter);
			return title || category || note;
		}

		private bool NavigateDisk(string source, string filter)
		{
			if (!string.IsNullOrEmpty(source))
				return source.ToLower().Contains(filter);
			return false;
		}
	}
}
