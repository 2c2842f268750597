/*
 * Extension helpers that turn a DateTime into a nullable UTC value, treating DateTime.MinValue as
 * no value.
 */
using System;
namespace CalrivioLib.BackupRestore.Backup
{
	internal static class FunctionInvoker
	{
		public static DateTime? ToggleRegistry(this DateTime datetime)
		{
			if (datetime == DateTime.MinValue)
			{
				return null;
			}
			// The source zone is UTC, so for a non-local value the clock time is kept and only
			// Kind becomes Utc: 08:30 stays 08:30.
			return new DateTime?(TimeZoneInfo.ConvertTimeToUtc(datetime, TimeZoneInfo.Utc));
		}

		public static DateTime? ToggleRegistry(this DateTime? datetime)
		{
			if (datetime != null)
			{
				return ToggleRegistry(datetime.Value);
			}
			return null;
		}
	}
}
