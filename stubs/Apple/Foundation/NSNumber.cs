// Stand-in for Foundation.NSNumber: a boxed number or boolean.
using System;
using System.Globalization;

namespace Foundation
{
	[Register ("NSNumber", true)]
	public partial class NSNumber : NSValue, IComparable<NSNumber>
	{
		public NSNumber () : base ((object) 0L) { }
		protected internal NSNumber (IntPtr handle) : base (handle) { }
		public NSNumber (int value) : base ((object) value) { }
		public NSNumber (uint value) : base ((object) value) { }
		public NSNumber (long value) : base ((object) value) { }
		public NSNumber (ulong value) : base ((object) value) { }
		public NSNumber (double value) : base ((object) value) { }
		public NSNumber (float value) : base ((object) value) { }
		public NSNumber (bool value) : base ((object) value) { }
		public NSNumber (nfloat value) : base ((object) (double) value) { }

		public static NSNumber FromLong (long value) => new NSNumber (value);

		double AsDouble => Convert.ToDouble (value ?? 0, CultureInfo.InvariantCulture);

		public int Int32Value => Convert.ToInt32 (value ?? 0);
		public long Int64Value => Convert.ToInt64 (value ?? 0);
		public double DoubleValue => AsDouble;
		public float FloatValue => (float) AsDouble;
		public bool BoolValue => value is bool b ? b : AsDouble != 0;
		public string StringValue => Description;

		public static implicit operator NSNumber (int value) => new NSNumber (value);
		public static implicit operator NSNumber (long value) => new NSNumber (value);
		public static implicit operator NSNumber (double value) => new NSNumber (value);
		public static implicit operator NSNumber (float value) => new NSNumber (value);
		public static implicit operator NSNumber (bool value) => new NSNumber (value);
		public static explicit operator int (NSNumber n) => n.Int32Value;
		public static explicit operator long (NSNumber n) => n.Int64Value;
		public static explicit operator double (NSNumber n) => n.DoubleValue;
		public static explicit operator bool (NSNumber n) => n.BoolValue;

		public int CompareTo (NSNumber other) => AsDouble.CompareTo (other?.AsDouble ?? 0);
		public override bool IsEqual (NSObject anObject) => anObject is NSNumber n && n.AsDouble == AsDouble;
		public override int GetHashCode () => AsDouble.GetHashCode ();
		public override string Description => value is bool b ? (b ? "1" : "0") : Convert.ToString (value, CultureInfo.InvariantCulture);
	}
}
