using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace merged
{
	/// <summary>
	/// Reads and writes property lists (XML or binary) as plain .NET values: a dict is a
	/// Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;, and strings, integers (long),
	/// reals (double), booleans, dates and data their own types. The format work is handed on to the
	/// plist-cil package. SolutionDesigner.FormatMenuItem reads a file the same way.
	/// </summary>
	public static class NodeAttribute
	{
		/// <summary>
		/// Reads the property list file at path.
		/// </summary>
		public static object ToggleRegistry(string path)
		{
			return FromPlist(Claunia.PropertyList.PropertyListParser.Parse(new System.IO.FileInfo(path)));
		}

		/// <summary>
		/// Reads a property list held in data; its format is detected, so type 0 (any) is the only
		/// one taken.
		/// </summary>
		public static object ToggleRegistry(byte[] data, int type)
		{
			if (type != 0)
				throw new ArgumentOutOfRangeException(nameof(type));
			return FromPlist(Claunia.PropertyList.PropertyListParser.Parse(data));
		}

		/// <summary>
		/// Whether the property list read from stream is binary (it starts with "bplist"). The
		/// stream is closed.
		/// </summary>
		public static bool DisposePackage(Stream stream)
		{
			using (stream) {
				byte[] head = new byte[6];
				int count = 0, read;
				while (count < head.Length && (read = stream.Read(head, count, head.Length - count)) > 0)
					count += read;
				return count == head.Length && System.Text.Encoding.ASCII.GetString(head) == "bplist";
			}
		}

		/// <summary>
		/// The value as XML property list text.
		/// </summary>
		public static string RemoveDomain(object value)
		{
			return ToPlist(value).ToXmlPropertyList();
		}

		/// <summary>
		/// Writes the value to path as an XML property list.
		/// </summary>
		public static void ToggleRegistry(object value, string path)
		{
			Claunia.PropertyList.PropertyListParser.SaveAsXml(ToPlist(value), new System.IO.FileInfo(path));
		}

		/// <summary>
		/// Writes the value to path as a binary property list.
		/// </summary>
		public static void BuildDisk(object value, string path)
		{
			Claunia.PropertyList.PropertyListParser.SaveAsBinary(ToPlist(value), new System.IO.FileInfo(path));
		}

		/// <summary>
		/// The value as a binary property list.
		/// </summary>
		public static byte[] BuildDisk(object value)
		{
			return Claunia.PropertyList.BinaryPropertyListWriter.WriteToArray(ToPlist(value));
		}

		static object FromPlist(Claunia.PropertyList.NSObject value)
		{
			switch (value) {
			case Claunia.PropertyList.NSDictionary dictionary:
				return dictionary.ToDictionary(entry => entry.Key, entry => FromPlist(entry.Value));
			case Claunia.PropertyList.NSArray array:
				return array.Select(FromPlist).ToList();
			case Claunia.PropertyList.NSSet set:
				return set.AllObjects().Select(FromPlist).ToList();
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

		static Claunia.PropertyList.NSObject ToPlist(object value)
		{
			switch (value) {
			case IDictionary<string, object> dictionary:
				var result = new Claunia.PropertyList.NSDictionary();
				foreach (var entry in dictionary)
					result.Add(entry.Key, ToPlist(entry.Value));
				return result;
			case string text:
				return new Claunia.PropertyList.NSString(text);
			case byte[] data:
				return new Claunia.PropertyList.NSData(data);
			case bool flag:
				return new Claunia.PropertyList.NSNumber(flag);
			case int number:
				return new Claunia.PropertyList.NSNumber(number);
			case long number:
				return new Claunia.PropertyList.NSNumber(number);
			case double number:
				return new Claunia.PropertyList.NSNumber(number);
			case DateTime date:
				return new Claunia.PropertyList.NSDate(date);
			case IEnumerable items:
				return new Claunia.PropertyList.NSArray(items.Cast<object>().Select(ToPlist).ToArray());
			default:
				throw new ArgumentException(value == null ? "null" : value.GetType().Name, nameof(value));
			}
		}
	}
}
