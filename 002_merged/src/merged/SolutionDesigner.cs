using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace merged
{
	/// <summary>
	/// Reads a property list (XML or binary) into plain .NET values: a dict becomes a
	/// Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;, and strings, numbers, booleans,
	/// dates and data their own types. The parsing is handed on to the plist-cil package.
	/// </summary>
	public static class SolutionDesigner
	{
		public static object FormatMenuItem(string path)
		{
			return ConnectLine(Claunia.PropertyList.PropertyListParser.Parse(new System.IO.FileInfo(path)));
		}

		static object ConnectLine(Claunia.PropertyList.NSObject value)
		{
			switch (value) {
			case Claunia.PropertyList.NSDictionary dictionary:
				return dictionary.ToDictionary(entry => entry.Key, entry => ConnectLine(entry.Value));
			case Claunia.PropertyList.NSArray array:
				return array.Select(ConnectLine).ToList();
			case Claunia.PropertyList.NSSet set:
				return set.AllObjects().Select(ConnectLine).ToList();
			case Claunia.PropertyList.NSString text:
				return text.Content;
			case Claunia.PropertyList.NSNumber number:
				if (number.isBoolean())
					return number.ToBool();
				if (number.isInteger())
					return number.ToLong();
				return number.ToDouble();
			case Claunia.PropertyList.NSDate date:
				return date.Date;
			case Claunia.PropertyList.NSData data:
				return data.Bytes;
			case Claunia.PropertyList.UID uid:
				return uid.Bytes;
			default:
				return null;
			}
		}
	}
}
