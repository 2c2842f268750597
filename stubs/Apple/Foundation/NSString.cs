// Stand-in for Foundation.NSString: an immutable string object; native strings are values in the
// stand-in runtime's handle table.
using System;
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
