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

		public static NSValue FromCGRect (CGRect rect) => new NSValue (rect);
		public static NSValue FromCGPoint (CGPoint point) => new NSValue (point);
		public static NSValue FromCGSize (CGSize size) => new NSValue (size);
		public static NSValue FromRange (NSRange range) => new NSValue (range);

		public CGRect CGRectValue => value is CGRect r ? r : CGRect.Empty;
		public CGPoint CGPointValue => value is CGPoint p ? p : CGPoint.Empty;
		public CGSize CGSizeValue => value is CGSize s ? s : CGSize.Empty;
		public NSRange RangeValue => value is NSRange r ? r : default;

		public override bool IsEqual (NSObject anObject) => anObject is NSValue v && Equals (v.value, value);
		public override int GetHashCode () => value?.GetHashCode () ?? 0;
		public override string Description => value?.ToString ();
	}
}
