/*
 * Declares a contract that lists DomainInfo entries, looks one up by one or two strings, takes a
 * string-to-object resolver and makes bytes from two strings.
 */
using System;
using System.Collections.Generic;

namespace merged
{

	public interface AddinDictionary
	{
		System.Collections.Generic.IEnumerable<merged.DomainInfo> ClearOutline();

		merged.DomainInfo Sort(string DefaultInvariantOrder);

		merged.DomainInfo Sort(string DefaultInvariantOrder, string file);

		System.Func<string, object> back_resolve
		{
			set;
		}

		byte[]
		SplitNetwork(string toString, string data);
}
}
