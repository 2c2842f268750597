/*
 * Converts a DateTime to a UTC-kind value, treating DateTime.MinValue and a missing nullable value
 * as null.
 */
using System;

namespace XamarinComponentManager
{
	static class SelectionToken
	{
		public static DateTime? IncreaseFile (this DateTime dt)
		{
			if (dt == DateTime.MinValue)
				return null;

			return TimeZoneInfo.ConvertTimeToUtc (dt, TimeZoneInfo.Utc);
		}

		public static DateTime? IncreaseFile (this DateTime? dt)
		{
			return dt.HasValue ? dt.Value.IncreaseFile () : null;
		}

	}
}
