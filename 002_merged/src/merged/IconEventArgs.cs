/*
 * Turns contacts into category filter entries and into numbered BookmarkInvoker items. Search text
 * is matched against each contact's path from BookmarkInvoker.RebuildPath. A contact with no
 * categories is treated as having one empty category, so it produces an empty-titled filter.
 * QuoteBookmark keeps contacts in the chosen category, or uncategorised ones for the default
 * filter. It orders them by the first character of their path and numbers them from 0.
 */
using norbera.presenter.DataViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
    public sealed class IconEventArgs : DirectoryEditor<Contact, BookmarkInvoker>
    {
        protected override bool AddDomain(string query, Contact couch)
        {
            string path = BookmarkInvoker.RebuildPath(couch);
            if (!string.IsNullOrEmpty(path))
            {
                // Lower-casing both sides makes the match case-insensitive. A null or empty path
                // never matches.
                return path.ToLower().Contains(query.ToLower());
            }
            return false;
        }

        protected override FormEventArgs[] DeleteBitmap(IEnumerable<Contact> bookmarks)
        {
            // Distinct merges categories repeated across contacts. The order uses only the first
            // character, with the empty category first: 'Work', '', 'Family' give '', 'Family',
            // 'Work'.
            var categories = bookmarks.SelectMany(bm => IconEventArgs.UpdateMethod(bm)).Distinct().OrderBy(a => string.IsNullOrEmpty(a) ? 0 : a[0]);
            List<FormEventArgs> filters = new List<FormEventArgs>();
            // There is no all-items entry here, so ids start at 0.
            int id = 0;
            foreach (var category in categories)
            {
                filters.Add(new FormEventArgs(id, category, false));
                id++;
            }
            return filters.ToArray();
        }

        protected override BookmarkInvoker[] QuoteBookmark(IEnumerable<Contact> bookmarks, FormEventArgs calendarFilter)
        {
            var categories = bookmarks.Where(f =>
            {
                if (calendarFilter == null)
                {
                    return true;
                }
                else if (!calendarFilter.IsDefault)
                {
                    // A named filter matches when its Title is any of the contact's categories. An
                    // uncategorised contact therefore also matches an empty-titled filter.
                    return IconEventArgs.UpdateMethod(f).Contains(calendarFilter.Title);
                }
                else
                {
                    return f.Categories.Length == 0;
                }
            }).OrderBy(a => string.IsNullOrEmpty(BookmarkInvoker.RebuildPath(a)) ? 0 : BookmarkInvoker.RebuildPath(a)[0]);


            List<BookmarkInvoker> bookmarkVisibleModelList = new List<BookmarkInvoker>();
            int idVisible = 0;

            // Ids follow the sorted path order, not the input order.
            foreach (var cat in categories)
            {
                bookmarkVisibleModelList.Add(new BookmarkInvoker(idVisible, cat));
                idVisible++;
            }
            return bookmarkVisibleModelList.ToArray();
        }

        private static string[] UpdateMethod(Contact c)
        {
            if (c.Categories.Length == 0)
                return new[] { "" };
            return c.Categories;
        }
    }
}
