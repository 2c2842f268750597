// Stand-in for Foundation.NSString: an immutable string object; native strings are values in the
// stand-in runtime's handle table.
using System;
using System.Globalization;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSString", true)]
	public partial class NSString : NSObject, IComparable<NSString>
	{
		readonly string value;

		public NSString () : this (string.Empty) { }
		public NSString (string str) { value = str ?? throw new ArgumentNullException (nameof (str)); }
		protected internal NSString (IntPtr handle) : base (handle) { value = Runtime.GetNative (handle) as string ?? string.Empty; }

		public static IntPtr CreateNative (string str) => str == null ? IntPtr.Zero : Runtime.RegisterNative (str);

		public static IntPtr CreateNative (NSString str) => str == null ? IntPtr.Zero : str.Handle;

		public static void ReleaseNative (IntPtr handle)
		{
			if (Runtime.GetNative (handle) is string)
				Runtime.ReleaseNative (handle);
		}

		public static string FromHandle (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			if (Runtime.GetNative (handle) is string s)
				return s;
			return (Runtime.GetNSObject (handle) as NSString)?.value;
		}

		public static string FromHandle (IntPtr handle, bool owns) => FromHandle (handle);

		public int Length => value.Length;

		public static NSString FromData (NSData data, NSStringEncoding encoding) => data == null ? null : new NSString (GetEncoding (encoding).GetString (data.bytes));

		internal static System.Text.Encoding GetEncoding (NSStringEncoding encoding)
		{
			switch (encoding) {
			case NSStringEncoding.ASCIIStringEncoding: return System.Text.Encoding.ASCII;
			case NSStringEncoding.ISOLatin1: return System.Text.Encoding.Latin1;
			case NSStringEncoding.Unicode: return System.Text.Encoding.Unicode;
			case NSStringEncoding.UTF16BigEndian: return System.Text.Encoding.BigEndianUnicode;
			case NSStringEncoding.UTF16LittleEndian: return System.Text.Encoding.Unicode;
			case NSStringEncoding.UTF32: return System.Text.Encoding.UTF32;
			}
			return System.Text.Encoding.UTF8;
		}

		public NSData Encode (NSStringEncoding enc, bool allowLossyConversion = false) => new NSData (GetEncoding (enc).GetBytes (value));

		public NSComparisonResult Compare (NSString aString) => Compare (aString, (NSStringCompareOptions) 0);

		public NSComparisonResult Compare (NSString aString, NSStringCompareOptions mask)
		{
			var options = CompareOptions.None;
			if (mask.HasFlag (NSStringCompareOptions.CaseInsensitiveSearch))
				options |= CompareOptions.IgnoreCase;
			if (mask.HasFlag (NSStringCompareOptions.DiacriticInsensitiveSearch))
				options |= CompareOptions.IgnoreNonSpace;
			if (mask.HasFlag (NSStringCompareOptions.WidthInsensitiveSearch))
				options |= CompareOptions.IgnoreWidth;
			int c;
			if (mask.HasFlag (NSStringCompareOptions.NumericSearch))
				c = CompareNumeric (value, aString?.value ?? string.Empty, options);
			else if (mask.HasFlag (NSStringCompareOptions.LiteralSearch) || options == CompareOptions.None)
				c = string.CompareOrdinal (value, aString?.value);
			else
				c = CultureInfo.InvariantCulture.CompareInfo.Compare (value, aString?.value, options);
			return (NSComparisonResult) Math.Sign (c);
		}

		static int CompareNumeric (string a, string b, CompareOptions options)
		{
			int i = 0, j = 0;
			while (i < a.Length && j < b.Length) {
				if (char.IsDigit (a [i]) && char.IsDigit (b [j])) {
					int si = i, sj = j;
					while (i < a.Length && char.IsDigit (a [i])) i++;
					while (j < b.Length && char.IsDigit (b [j])) j++;
					var na = a.Substring (si, i - si).TrimStart ('0');
					var nb = b.Substring (sj, j - sj).TrimStart ('0');
					if (na.Length != nb.Length)
						return na.Length.CompareTo (nb.Length);
					var c = string.CompareOrdinal (na, nb);
					if (c != 0)
						return c;
				} else {
					var c = CultureInfo.InvariantCulture.CompareInfo.Compare (a, i, 1, b, j, 1, options == CompareOptions.None ? CompareOptions.Ordinal : options);
					if (c != 0)
						return c;
					i++; j++;
				}
			}
			return (a.Length - i).CompareTo (b.Length - j);
		}

		public override string Description => value;

		public override string ToString () => value;

		public static implicit operator string (NSString str) => str?.value;

		public static explicit operator NSString (string str) => str == null ? null : new NSString (str);

		public override bool IsEqual (NSObject anObject) => anObject is NSString s && s.value == value;

		public override int GetHashCode () => value.GetHashCode ();

		public int CompareTo (NSString other) => string.CompareOrdinal (value, other?.value);

		public static bool operator == (NSString a, NSString b) => ReferenceEquals (a, b) || (!(a is null) && a.IsEqual (b));

		public static bool operator != (NSString a, NSString b) => !(a == b);

		public override bool Equals (object obj) => obj is NSString s ? IsEqual (s) : obj is string str && str == value;
	}
}
