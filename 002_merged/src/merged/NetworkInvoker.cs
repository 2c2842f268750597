/*
 * Static formatters for dates and time spans that use format strings from MenuScope; the private
 * constructor blocks instances.
 */
using System;

namespace merged
{
    public sealed class NetworkInvoker
    {
        NetworkInvoker() { }

        public static string ResolveTextFile(DateTime? value)
        {
            if (!value.HasValue) return string.Empty;
            return ResolveTextFile(value.Value);
        }

        public static string ResolveTextFile(DateTime value)
        {
            // Local values are kept, while UTC and unspecified values are treated as UTC and
            // converted.
            var localTime = value.ToLocalTime();
            return localTime.ToString(MenuScope.ResolveTextFile(43291));
        }

        public static string ResolveTextFile(TimeSpan value)
        {
            return value.ToString(MenuScope.ResolveTextFile(43324));
        }
    }
}
