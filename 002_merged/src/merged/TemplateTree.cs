using System;

namespace merged {
  public static class TemplateTree {
    /**
	 The number of seconds between 01/01/2001 and 01/01/1970.

	 Explanation: iOS commonly uses 01/01/2001 as an epoch for floating-point dates,
	 whereas Mac OS X has long used 01/01/1970. This constant allows conversion between
	 the two epochs.
	 */
    public static Int64 nextLine = 978307200;

    /**
	 Converts a high-resolution timestamp with a 01/01/1970 epoch to a 01/01/2001 epoch.
	 */
    public static Int64 ResolveTextFile(Int64 timestamp)
    {
      // For example, 978307260 (1970 epoch) becomes 60 (2001 epoch).
      return timestamp - nextLine;
    }

    /**
	 Converts a high-resolution timestamp with a 01/01/2001 epoch to a 01/01/1970 epoch.
	 */
    public static Int64 SplitCommand(Int64 timestamp)
    {
      return timestamp + nextLine;
    }

    /**
   * Converts number of seconds since 01/01/2001 to a .NET DateTime.
   */
    public static DateTime ResolveTextFile(Double value)
    {
      // The epoch DateTime has Unspecified kind, and so does the result.
      DateTime DateTime = new DateTime(2001, 01, 01, 00, 00, 00, 0);
      return DateTime.AddSeconds(value);
    }

    /**
   * Converts a DateTime to number of seconds since 01/01/2001.
   */
    public static Double SplitCommand(DateTime DateTime)
    {
      DateTime Date =  new DateTime(2001, 01, 01, 00, 00, 00, 0);
      // Floors toward negative infinity, so a time 0.5 s before the epoch gives -1.
      return Math.Floor(DateTime.Subtract(Date).TotalSeconds);
    }
  }
}
