/*
 * Filters, categorizes and orders contacts for a list view: categories come from the distinct
 * category names across contacts, with uncategorized contacts giving an empty name that becomes
 * the default category.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class EmulatorTable : ConnectionService<Contact, StreamService>
	{
		protected override bool RemoveDomain(string filter, Contact contact)
		{
			string text = StreamService.BuildDisk(contact);
			if (!string.IsNullOrEmpty(text)) {
				return text.ToLower().Contains(filter.ToLower());
			}
			return false;
		}

		protected override BuilderHelper[] BuildDisk(IEnumerable <Contact> contacts)
		{
			// Sorting is only by the first character's code, so names sharing a first letter keep
			// their Distinct order; an empty name sorts with key 0, ahead of letters.
			IOrderedEnumerable<string> source = from category in contacts.SelectMany((Contact contact) => CategoriesOf(contact)).Distinct() orderby (!string.IsNullOrEmpty(category)) ? ((int)category [0]) : 0 select category;
			List <BuilderHelper> list = new List <BuilderHelper> ();
			int num = 0;
			foreach (string item in source) {
				list.Add(new BuilderHelper(num, item));
				num++;
			}
			return list.ToArray();
		}

		protected override StreamService[] ToggleRegistry(IEnumerable <Contact> contacts, BuilderHelper category)
		{
			// A null category keeps every contact; the default category keeps only contacts with
			// no categories, and any other keeps contacts listing that title.
			IOrderedEnumerable<Contact> source = from contact in contacts
			where category == null || (!category.IsDefault && CategoriesOf(contact).Contains(category.Title)) || (category.IsDefault && contact.Categories.Length == 0)
			orderby (!string.IsNullOrEmpty(StreamService.BuildDisk(contact))) ? ((int)StreamService.BuildDisk(contact) [0]) : 0
			select contact;
			List <StreamService> list = new List <StreamService> ();
			int num = 0;
			foreach (Contact item in source) {
				list.Add(new StreamService(num, item));
				num++;
			}
			return list.ToArray();
		}

		static string[] CategoriesOf(Contact contact)
		{
			if (contact.Categories.Length == 0) {
				return new string[] {
					""
				};
			}
			return contact.Categories;
		}
	}
}
