using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Numerics;

namespace HappyFridayClient
{
    public static class Socket
    {
        /// <summary>
        /// Seconds between 1970-01-01 and 2001-01-01 UTC, the start of the Apple reference epoch.
        /// </summary>
        public static long appleEpochOffset = 978307200;
        public static long apple2c(long appleDate)
        {
            return appleDate - appleEpochOffset;
        }
        public static long posix2apple(long posixDate)
        {
            return posixDate + appleEpochOffset;
        }
        public static DateTime fromAppleDate(double timestamp)
        {
            // The reference date has Kind Unspecified, so no time zone conversion is applied to
            // the result.
            DateTime ReturnDateTime = new DateTime(2001, 1, 1, 0, 0, 0, 0);
            return ReturnDateTime.AddSeconds(timestamp);
        }
        public static double toAppleDate(DateTime datetime)
        {
            DateTime ReferenceDate = new DateTime(2001, 1, 1, 0, 0, 0, 0);
            // Floor drops fractional seconds; a time before 2001 rounds toward the earlier whole
            // second.
            return Math.Floor((datetime - ReferenceDate).TotalSeconds);
        }

    }
}
