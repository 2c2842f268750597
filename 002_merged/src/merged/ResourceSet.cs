using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Claunia.PropertyList;

namespace merged
{
	/// <summary>
	/// Reads and writes property lists (XML or binary, found by their content) as plain values:
	/// a dictionary becomes Dictionary&lt;string, object&gt;, an array List&lt;object&gt;, data
	/// byte[], a date DateTime, a number long, double or bool. The parsing is the plist-cil
	/// package's.
	/// </summary>
	public partial class ResourceSet
	{
		/// <summary>
		/// The property list held in data; the second argument is the format, 0 to find it.
		/// </summary>
		public static object UpdateMethod (byte[] data, int format)
		{
			return ToValue (PropertyListParser.Parse (data));
		}

		/// <summary>
		/// The property list in the file at path.
		/// </summary>
		public static object UpdateMethod (string path)
		{
			return ToValue (PropertyListParser.Parse (new System.IO.FileInfo (path)));
		}

		/// <summary>
		/// The value as XML property list text.
		/// </summary>
		public static string NavigateDisk (object value)
		{
			return ToPlist (value).ToXmlPropertyList ();
		}

		/// <summary>
		/// Writes the value to path as an XML property list.
		/// </summary>
		public static void NavigateDisk (object value, string path)
		{
			File.WriteAllText (path, NavigateDisk (value));
		}

		/// <summary>
		/// The value as a binary property list.
		/// </summary>
		public static byte[] FreeDevice (object value)
		{
			return BinaryPropertyListWriter.WriteToArray (ToPlist (value));
		}

		/// <summary>
		/// Writes the value to path as a binary property list.
		/// </summary>
		public static void FreeDevice (object value, string path)
		{
			File.WriteAllBytes (path, FreeDevice (value));
		}

		static object ToValue (NSObject item)
		{
			if (item == null)
				return null;
			var dictionary = item as NSDictionary;
			if (dictionary != null)
				return dictionary.ToDictionary (pair => pair.Key, pair => ToValue (pair.Value));
			var array = item as NSArray;
			if (array != null)
				return array.Select (ToValue).ToList ();
			var set = item as NSSet;
			if (set != null)
				return set.AllObjects ().Select (ToValue).ToList ();
			var number = item as NSNumber;
			if (number != null) {
				if (number.isBoolean ())
					return number.ToBool ();
				if (number.isInteger ())
					return number.ToLong ();
				return number.ToDouble ();
			}
			var text = item as NSString;
			if (text != null)
				return text.Content;
			var date = item as NSDate;
			if (date != null)
				return date.Date;
			var data = item as NSData;
			if (data != null)
				return data.Bytes;
			var uid = item as UID;
			if (uid != null)
				return uid.Bytes;
			return item.ToObject ();
		}

		static NSObject ToPlist (object value)
		{
			var dictionary = value as IDictionary<string, object>;
			if (dictionary != null) {
				var result = new NSDictionary ();
				foreach (var pair in dictionary)
					result.Add (pair.Key, ToPlist (pair.Value));
				return result;
			}
			if (!(value is string) && !(value is byte[]) && value is System.Collections.IEnumerable) {
				var result = new NSArray ();
				foreach (var item in (System.Collections.IEnumerable)value)
					result.Add (ToPlist (item));
				return result;
			}
			return NSObject.Wrap (value);
		}
	}
}
