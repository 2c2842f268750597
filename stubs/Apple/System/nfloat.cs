// Stand-in for Xamarin.Mac's System.nfloat: a floating-point value of the platform's width (here a double).
using System.Globalization;

namespace System
{
	[Serializable]
	public readonly partial struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable
	{
		readonly double v;

		public nfloat (double value) { v = value; }
		public nfloat (float value) { v = value; }

		public static readonly nfloat NaN = double.NaN;
		public static readonly nfloat MaxValue = double.MaxValue;
		public static readonly nfloat MinValue = double.MinValue;
		public static readonly nfloat Epsilon = double.Epsilon;
		public static readonly nfloat PositiveInfinity = double.PositiveInfinity;
		public static readonly nfloat NegativeInfinity = double.NegativeInfinity;
		public static readonly int Size = 8;

		public static bool IsNaN (nfloat f) => double.IsNaN (f.v);
		public static bool IsInfinity (nfloat f) => double.IsInfinity (f.v);

		public static implicit operator nfloat (double value) => new nfloat (value);
		public static implicit operator nfloat (float value) => new nfloat (value);
		public static implicit operator nfloat (int value) => new nfloat (value);
		public static implicit operator nfloat (long value) => new nfloat (value);
		public static implicit operator nfloat (nint value) => new nfloat ((double) value);
		public static implicit operator double (nfloat value) => value.v;
		public static explicit operator float (nfloat value) => (float) value.v;
		public static explicit operator int (nfloat value) => (int) value.v;
		public static explicit operator long (nfloat value) => (long) value.v;
		public static explicit operator nint (nfloat value) => (nint) value.v;
		public static explicit operator decimal (nfloat value) => (decimal) value.v;

		public static nfloat operator + (nfloat a) => a;
		public static nfloat operator - (nfloat a) => -a.v;
		public static nfloat operator ++ (nfloat a) => a.v + 1;
		public static nfloat operator -- (nfloat a) => a.v - 1;
		public static nfloat operator + (nfloat a, nfloat b) => a.v + b.v;
		public static nfloat operator - (nfloat a, nfloat b) => a.v - b.v;
		public static nfloat operator * (nfloat a, nfloat b) => a.v * b.v;
		public static nfloat operator / (nfloat a, nfloat b) => a.v / b.v;
		public static nfloat operator % (nfloat a, nfloat b) => a.v % b.v;
		public static bool operator == (nfloat a, nfloat b) => a.v == b.v;
		public static bool operator != (nfloat a, nfloat b) => a.v != b.v;
		public static bool operator < (nfloat a, nfloat b) => a.v < b.v;
		public static bool operator > (nfloat a, nfloat b) => a.v > b.v;
		public static bool operator <= (nfloat a, nfloat b) => a.v <= b.v;
		public static bool operator >= (nfloat a, nfloat b) => a.v >= b.v;

		public int CompareTo (object obj) => obj is nfloat f ? v.CompareTo (f.v) : v.CompareTo (obj);
		public int CompareTo (nfloat other) => v.CompareTo (other.v);
		public bool Equals (nfloat other) => v.Equals (other.v);
		public override bool Equals (object obj) => obj is nfloat f && v.Equals (f.v);
		public override int GetHashCode () => v.GetHashCode ();
		public override string ToString () => v.ToString (CultureInfo.CurrentCulture);
		public string ToString (string format) => v.ToString (format);
		public string ToString (IFormatProvider provider) => v.ToString (provider);
		public string ToString (string format, IFormatProvider provider) => v.ToString (format, provider);
		public static nfloat Parse (string s) => double.Parse (s);
	}
}
