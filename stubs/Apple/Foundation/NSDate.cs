// Stand-in for Foundation.NSDate: a point in time, kept as seconds since 2001-01-01 UTC; the explicit
// conversions to and from DateTime work in UTC, as Xamarin's do.
using System;

namespace Foundation
{
	[Register ("NSDate", true)]
	public partial class NSDate : NSObject
	{
		static readonly DateTime referenceDate = new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate () : this (DateTime.UtcNow) { }
		protected internal NSDate (IntPtr handle) : base (handle) { }
		NSDate (DateTime utc) { SecondsSinceReferenceDate = (utc - referenceDate).TotalSeconds; }

		public virtual double SecondsSinceReferenceDate { get; private set; }

		public static NSDate Now => new NSDate ();
		public static NSDate FromTimeIntervalSinceReferenceDate (double secs) => new NSDate (referenceDate.AddSeconds (secs));

		public static explicit operator DateTime (NSDate d) => referenceDate.AddSeconds (d.SecondsSinceReferenceDate);
		public static explicit operator NSDate (DateTime dt)
		{
			if (dt.Kind == DateTimeKind.Unspecified)
				throw new ArgumentException ("DateTime.Kind must not be Unspecified", nameof (dt));
			return new NSDate (dt.ToUniversalTime ());
		}

		public override string Description => ((DateTime) this).ToString ("yyyy-MM-dd HH:mm:ss +0000");
	}
}
