using System;
using System.IO;
using System.Linq;

namespace merged
{
    static class RegistryList
    {
        /// <summary>
        /// Picks the terminator written after a field: a newline when ending the record, otherwise
        /// the looked-up separator.
        /// </summary>
        static string FormatMenuItem(bool a)
        {
            if (!a)
                return WindowSite.FormatMenuItem(2572);
            return Environment.NewLine;
        }

        /// <summary>
        /// Writes only the hours, minutes and seconds parts; days are dropped, so a span of 1 day 2
        /// hours prints as 2 hours.
        /// </summary>
        public static void FormatMenuItem(TextWriter a, TimeSpan b, bool d = false)
        {
            int e = b.Hours;
            int i = b.Minutes;
            int s = b.Seconds;

            a.Write(string.Format(WindowSite.FormatMenuItem(77662), e, i, s, FormatMenuItem(d)));
        }

        public static void FormatMenuItem(TextWriter a, bool b, bool d = false)
        {
            TextWriter e = a;
            string i;
            if (!b)
            {
                i = WindowSite.FormatMenuItem(24995);
            }
            else
            {
                i = WindowSite.FormatMenuItem(24988);
            }
            e.Write(i + FormatMenuItem(d));
        }

        /// <summary>
        /// A null value writes nothing but the terminator, leaving an empty field so column
        /// positions are kept.
        /// </summary>
        public static void FormatMenuItem(TextWriter a, DateTime? b, bool d = false)
        {
            if (b.HasValue)
            {
                TextWriter s = a;
                DateTime e = b.Value;
                // Converts to local time before formatting; a value whose Kind is Unspecified is
                // treated as UTC by ToLocalTime.
                e = e.ToLocalTime();
                
                // Any trailing 'Z' from the format is removed, since the value is no longer UTC.
                s.Write(e.ToString(WindowSite.FormatMenuItem(74863)).TrimEnd('Z'));
            }
            a.Write(FormatMenuItem(d));
        }

        /// <summary>
        /// A null or empty string writes only the terminator. When d is set the value is always
        /// wrapped; otherwise it is wrapped only if it holds a comma, quote or line break.
        /// </summary>
        public static void FormatMenuItem(TextWriter a, string b, bool d = false, bool e = false)
        {
            if (b != null)
            {
                if (b.Length > 0)
                {
                    if (d)
                    {
                        a.Write(WindowSite.FormatMenuItem(77713));
                        // Embedded quote strings are replaced after PluginSerializer formatting,
                        // so quotes it produces are replaced too.
                        a.Write(PluginSerializer.FormatMenuItem((object)b).Replace(WindowSite.FormatMenuItem(77722), WindowSite.FormatMenuItem(77725)));
                        a.Write(WindowSite.FormatMenuItem(77730));
                    }
                    else if (b.IndexOfAny(new char[]
                    {
                        ',',
                        '"',
                        '\n',
                        '\r'
                    }) < 0)
                    {
                        a.Write(b);
                    }
                    else
                    {
                        a.Write(WindowSite.FormatMenuItem(77722));
                        a.Write(PluginSerializer.FormatMenuItem((object)b).Replace(WindowSite.FormatMenuItem(77722), WindowSite.FormatMenuItem(77725)));
                        a.Write(WindowSite.FormatMenuItem(77722));
                    }
                }
            }
            a.Write(FormatMenuItem(e));
        }

        /// <summary>
        /// Writes all values as one record, joined by a separator and framed by opening and closing
        /// strings.
        /// </summary>
        public static void FormatMenuItem(TextWriter a, params string[] b)
        {
            a.Write(WindowSite.FormatMenuItem(77722) + string.Join(WindowSite.FormatMenuItem(77737), b) + WindowSite.FormatMenuItem(77744));
        }
    }
}
