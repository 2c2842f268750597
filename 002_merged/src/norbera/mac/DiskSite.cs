/*
 * Appends one XML attribute to a StringBuilder using a MenuScope format string.
 */
using merged;

namespace norbera.mac
{
	using System;
	using System.Text;
	using System.Xml;

	sealed class DiskSite
	{
		public DiskSite()
		{

		}

		private static void AppendAttribute(StringBuilder builder, XmlAttributeCollection attributes, string name)
		{
			// Missing or empty attributes are skipped. Otherwise the first letter of the name is
			// capitalised, so "title" is written as "Title".
			if (attributes[name] != null)
			{
				if (attributes[name].Value.Length > 0)
				{
					builder.AppendFormat(MenuScope.ResolveTextFile(47047), char.ToUpper(name[0]) + name.Substring(1), attributes[name].Value);
				}
			}
		}
	}
}
