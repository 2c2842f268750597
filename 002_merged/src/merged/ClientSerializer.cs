/*
 * Turns notes into numbered toolbar items grouped by folder, lists folder filters, and matches
 * notes against search text. FormatMenuItem filters by the chosen folder unless the filter is null
 * or marked as all; ConnectLine puts a default entry at index 0 before one entry per folder.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using norbera.presenter.DataViewModels;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using norbera.presenter.Decoder;

namespace merged
{
    public sealed class ClientSerializer : PackageScope<Note, ToolbarStack>
    {
        public ClientSerializer()
        {

        }

        protected override ToolbarStack[] FormatMenuItem(IEnumerable<Note> _notes, FunctionDesigner _currentRemoteSourceType)
        {
            if (_currentRemoteSourceType != null && !_currentRemoteSourceType.IsAll)
                return BuildFilteredItems(_notes, _currentRemoteSourceType);

            return BuildItems(_notes);
        }

        private ToolbarStack[] BuildItems(IEnumerable<Note> _notes)
        {
            // The lambda captures this counter and increments it only while ToArray runs, so
            // numbering continues across groups: notes in folders A, B, A give A's notes 0 and 1
            // and B's note 2.
            int index = 0;

            return _notes.GroupBy(a => a.Folder)
                .SelectMany(group => group.Select(note => new ToolbarStack(index++, note, group.Key)))
                .ToArray();
        }

        private ToolbarStack[] BuildFilteredItems(IEnumerable<Note> _notes, FunctionDesigner _currentRemoteSourceType)
        {
            return BuildItems(_notes.Where(_note => IsInFolder(_note, _currentRemoteSourceType)));
        }

        private static bool IsInFolder(Note _note, FunctionDesigner folderFilter)
        {
            if (folderFilter == null) return true;

            var folder = _note.Folder;

            // A default filter matches notes whose folder is null or empty; any other filter needs
            // an exact, case-sensitive title match.
            if (folderFilter.IsDefault)
                return string.IsNullOrEmpty(folder);

            return string.Equals(folderFilter.Title, folder);
        }

        protected override FunctionDesigner[] ConnectLine(IEnumerable<Note> _notes)
        {
            var folders = _notes
                .GroupBy(a => a.Folder)
                .Select(a => a.Key)
                .OrderBy(a => !string.IsNullOrEmpty(a) ? (int)a[0] : 0);

            List<FunctionDesigner> target = new List<FunctionDesigner>();
            target.Add(new FunctionDesigner(0, WindowSite.FormatMenuItem(66039), true));
            int index = 1;
            foreach (string fdr in folders)
            {
                target.Add(new FunctionDesigner(index, fdr, false));
                index++;
            }
            return target.ToArray();
        }

        protected override bool CheckPage(string _obj, Note _filter)
        {
            if (_filter == null)
                return true;

            bool contains = ContainsText(_filter.Title, _obj) ||
                ContainsText(_filter.Folder, _obj) ||
                ContainsText(_filter.Summary, _obj);

            return contains;
        }

        private bool ContainsText(string value, string _obj)
        {
            // Only the stored value is lowered, so the search text must already be lowercase to
            // match.
            if (!string.IsNullOrEmpty(value))
                return value.ToLower().Contains(_obj);

            return false;
        }
    }
}
