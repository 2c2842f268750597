/*
 * Specialises the provider for Contact records. The text filter keeps contacts whose name contains
 * the filter, ignoring case. Categories are the distinct category strings across all contacts, and
 * a contact with none adds an empty string. Items wrap the contacts that pass the category filter,
 * numbered in sorted order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class SymbolInvoker : DeviceProvider<Contact, DiskManager>
    {
        public SymbolInvoker() { }

        protected override bool SplitCommand(string filter, Contact contact) {
            var name = DiskManager.SplitCommand(contact);
            // Both sides are lowercased, so filter "an" matches "Ann"; a contact with a null or
            // empty name never matches.
            return (!string.IsNullOrEmpty(name) && name.ToLower().Contains(filter.ToLower()));
        }

        protected override FormEventArgs[] EditProject(IEnumerable<Contact> contacts) {
            // Sorting uses only the first character, and the empty string gets key 0 so it comes
            // first; OrderBy is stable, so "Work" and "Wife" keep the order in which they were
            // first seen.
            var sorted = contacts.SelectMany(GetCategories).Distinct().OrderBy(c => string.IsNullOrEmpty(c) ? 0 : c[0]);
            var result = new List<FormEventArgs>();
            var index = 0;
            foreach (var category in sorted)
            {
                // Indices start at 0 and follow the sorted order.
                result.Add(new FormEventArgs(index, category, false));
                index++;
            }
            return result.ToArray();
        }

        protected override DiskManager[] CheckRegistry(IEnumerable<Contact> contacts, FormEventArgs category) {
            var filter = new CategoryFilter
            {
                Category = category
            };
            // Same first-character sort as the categories, applied to names.
            var sorted = contacts.Where(filter.ResolveTextFile).OrderBy(c => string.IsNullOrEmpty(DiskManager.SplitCommand(c)) ? 0 : DiskManager.SplitCommand(c)[0]);
            var result = new List<DiskManager>();
            var index = 0;
            foreach (var contact in sorted)
            {
                result.Add(new DiskManager(index, contact));
                index++;
            }
            return result.ToArray();
        }

        static string[] GetCategories(Contact contact)
        {
            // The empty-string placeholder lets uncategorised contacts still produce a category
            // entry.
            if (contact.Categories.Length == 0) return new string[] { "" };
            return contact.Categories;
        }

        private sealed class CategoryFilter
        {
            public FormEventArgs Category;

            public bool ResolveTextFile(Contact contact)
            {
                // A null category means no filtering, so every contact passes.
                if (this.Category == null) return true;
                // A default category matches only uncategorised contacts; any other category's
                // title must appear in the contact's categories, so an empty title also matches
                // uncategorised contacts.
                if (this.Category.IsDefault) return contact.Categories.Length == 0;
                else return GetCategories(contact).Contains(this.Category.Title);
            }
        }
    }
}
