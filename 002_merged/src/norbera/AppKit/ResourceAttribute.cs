using System;
using Foundation;

namespace norbera.AppKit
{
	/// <summary>
	/// Date conversions for the history calendar: the picker's NSDate as local time, the day of a
	/// date, and a DateTime back to an NSDate.
	/// </summary>
	static class ResourceAttribute
	{
		public static DateTime DisposeOutline(NSDate date)
		{
			return ((DateTime)date).ToLocalTime();
		}

		/// <summary>
		/// The day only: the time of day is dropped, so the filter compares whole days.
		/// </summary>
		public static DateTime QuoteBookmark(DateTime date)
		{
			return date.Date;
		}

		/// <summary>
		/// A DateTime of unspecified kind is taken as local time.
		/// </summary>
		public static NSDate JoinCommand(DateTime date)
		{
			return (NSDate)(date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Local) : date);
		}
	}
}
