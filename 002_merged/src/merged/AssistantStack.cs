/*
 * Flattens an ordered sequence into a list of builders, putting a header builder that holds only
 * the group name before each run of items that share a group, and then one builder per item with
 * its title.
 */
using System;
using System.Collections.Generic;
using norbera.presenter.DataViewModels;

namespace merged
{
    public static class AssistantStack
    {
		public static IEnumerable<Builder<ProjectToken>> IncreaseFile(IEnumerable<ProjectToken> userConfiguration)
		{
			List<Builder<ProjectToken>> list = new List<Builder<ProjectToken>>();
			// Forces a header before the first item, even when its group name equals the initial
			// empty string.
			bool flag = true;
			string groupName = string.Empty;
			foreach (ProjectToken contact in userConfiguration)
			{
				// Only neighbouring items are compared, so unsorted groups A, B, A give three
				// headers.
				if (flag || !string.Equals(groupName, contact.GroupName))
				{
					groupName = contact.GroupName;
					flag = false;
					list.Add(new Builder<ProjectToken>(groupName));
				}
				list.Add(new Builder <ProjectToken>(contact.TitleWithDate, contact));
			}
			return list;
		}

		public static IEnumerable<Builder<T>> PublishResource<T>(this IEnumerable<T> userConfiguration) where T : StubCollection
		{
			List<Builder<T>> list = new List<Builder<T>>();
			bool flag = true;
			string groupName = string.Empty;
			foreach (T contact in userConfiguration)
			{
				if (flag || !string.Equals(groupName, contact.GroupName))
				{
					groupName = contact.GroupName;
					flag = false;
					list.Add(new Builder<T>(groupName));
				}
				// Same grouping as IncreaseFile, but it labels items with Title rather than
				// TitleWithDate.
				list.Add(new Builder<T>(contact.Title, contact));
			}
			return list;
		}
	}
}
