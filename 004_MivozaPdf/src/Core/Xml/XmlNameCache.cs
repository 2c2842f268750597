// Shares one XmlName per name while a document is read or built. Part of the library's small XML
// DOM, missing from the tree; written from its callers.
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlNameCache
	{
		private Dictionary<string, XmlName> names = new Dictionary<string, XmlName>();

		/// <summary>
		/// The name object for value.
		/// </summary>
		internal XmlName GetName(string value)
		{
			XmlName name;
			if (!names.TryGetValue(value, out name))
			{
				name = new XmlName(value);
				names[value] = name;
			}
			return name;
		}
	}
}
