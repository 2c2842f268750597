// Stand-in for Foundation.NSValue: a boxed value (points, sizes, rectangles, ranges).
using System;
using CoreGraphics;

namespace Foundation
{
	[Register ("NSValue", true)]
	public partial class NSValue : NSObject
	{
		internal object value;

		public NSValue () { }
		protected NSValue (NSObjectFlag t) : base (t) { }
		protected internal NSValue (IntPtr handle) : base (handle) { }
		internal NSValue (object value) { this.value = value; }

		public static NSValue FromRange (NSRange range) => new NSValue (range);

		public override bool IsEqual (NSObject anObject) => anObject is NSValue v && Equals (v.value, value);
		public override int GetHashCode () => value?.GetHashCode () ?? 0;
		public override string Description => value?.ToString ();
	}
}
