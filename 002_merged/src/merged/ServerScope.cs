/*
 * Turns appointment data into text in two shapes. QuoteBookmark builds one entry from dates,
 * recurrence settings and text fields, and DeleteBitmap wraps the entries for a whole array
 * between fixed opening and closing text. AddDomain writes the same appointments as rows of fields
 * through ActionSet, after a header row. Dates go through JoinCommand, and recurrence end dates
 * through PublishResource. Both exporters skip appointments that have no Start value, and all
 * literal text comes from numbered MemoryDesigner.PublishResource lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using norbera.presenter.DataViewModels;
using System.Net.Http;
using Foundation;
using AppKit;

namespace merged
{
    static class ServerScope
    {
        /// <summary>
        /// Prepares a text field for output by removing one substring, rejoining the newline-split
        /// lines with a looked-up separator and applying two replacements, then cutting the result
        /// into chunks. A null content throws on the first Replace call.
        /// </summary>
        static string IncreaseFile(string content)
        {
            content = String.Join(MemoryDesigner.PublishResource(77224), content.Replace(MemoryDesigner.PublishResource(1551), "").Split(new char[] { '\n' }));
            content = content.Replace(MemoryDesigner.PublishResource(76663), MemoryDesigner.PublishResource(77229))
                    .Replace(MemoryDesigner.PublishResource(61158), MemoryDesigner.PublishResource(77234));
            StringBuilder output = new StringBuilder();
            int size;
            // The first chunk holds at most 59 characters and each later one at most 70; every
            // later chunk is prefixed with a looked-up string, and every chunk is followed by
            // another. For example, 150 characters give chunks of 59, 70 and 21.
            for (int pos = 0; pos < content.Length; pos += size)
            {
                if (pos == 0)
                {
                    size = Math.Min(content.Length - pos, 59);
                }
                else
                {
                    size = Math.Min(content.Length - pos, 70);
                    output.Append(MemoryDesigner.PublishResource(2564));
                }
                output.Append(content.Substring(pos, size));
                output.Append(MemoryDesigner.PublishResource(28082));
            }

            // Empty content skips the loop and returns an empty string; otherwise trailing
            // whitespace at the end of the built text is removed.
            return output.ToString().TrimEnd();
        }
        /// <summary>
        /// Formats the date parts and the time parts with separate patterns, then joins the two
        /// with a third pattern; the value is used as given, with no time-zone conversion.
        /// </summary>
        public static string PublishResource(DateTime time)
        {
            string day = String.Format(MemoryDesigner.PublishResource(77239), time.Year, time.Month, time.Day);

            string clock = String.Format(MemoryDesigner.PublishResource(77276), time.Hour, time.Minute, time.Second);

            return String.Format(MemoryDesigner.PublishResource(77313), day, clock);
        }

        public static string JoinCommand(string key, DateTime when, string timezone, bool localtime)
        {

            // With localtime set, the value is converted to local time and only year, month and
            // day are written after the key; otherwise the unconverted date and time parts are
            // combined with the key.
            if (localtime)
            {
                when = when.ToLocalTime();
                return String.Format(MemoryDesigner.PublishResource(77330), key, when.Year,
                    when.Month, when.Day);
            }
            else
            {
                string day = String.Format(MemoryDesigner.PublishResource(77239), when.Year, when.Month, when.Day);

                string clock = String.Format(MemoryDesigner.PublishResource(77276), when.Hour, when.Minute, when.Second);

                return String.Format(MemoryDesigner.PublishResource(77399), key, day, clock);
            }
        }

        /// <summary>
        /// Weekly fills its pattern with the first two characters of the formatted value,
        /// upper-cased under the invariant culture; Monthly uses the day of the month; any other
        /// frequency adds nothing.
        /// </summary>
        private static string DisposeOutline(DateTime when, Frequency frequency)
        {
            switch (frequency)
            {
                case Frequency.Weekly:
                    return String.Format(MemoryDesigner.PublishResource(77426),
                        when.ToString(MemoryDesigner.PublishResource(77447), CultureInfo.InvariantCulture).Substring(0, 2).ToUpperInvariant());
                case Frequency.Monthly:
                    return String.Format(MemoryDesigner.PublishResource(77454), when.Day);
                default:
                    return "";
            }
        }

        public static string QuoteBookmark(DateTime creationDate, DateTime? lastModification,
            string summary, string location, string description, string timezone, bool allDay,
            Frequency frequency, int count, int interval, DateTime? until, List<DateTime> extraDates, string uid)
        {
            StringBuilder output = new StringBuilder();

            output.Append(MemoryDesigner.PublishResource(77485));
            // The creation and last-modified stamps let allDay choose the date-only local form,
            // while the third stamp always takes the full date-and-time form. A missing
            // lastModification falls back to creationDate.
            output.Append(JoinCommand(MemoryDesigner.PublishResource(77512), creationDate, timezone, allDay));
            output.Append(JoinCommand(MemoryDesigner.PublishResource(77527), lastModification.HasValue ? lastModification.GetValueOrDefault() : creationDate, timezone, allDay));
            output.Append(JoinCommand(MemoryDesigner.PublishResource(77538), creationDate, "", false));

            // Recurrence text is written only for repeating frequencies. Daily gets no extra part
            // from DisposeOutline, interval and count appear only when above 1, and the recurrence
            // text ends with a newline.
            if (frequency != Frequency.OneTime)
            {
                output.Append(MemoryDesigner.PublishResource(77553)).Append(Appointment.GetFrequencyString(frequency));

                if (frequency != Frequency.Daily)
                {
                    output.Append(DisposeOutline(creationDate, frequency));

                }
                if (interval > 1)
                {
                    output.Append(String.Format(MemoryDesigner.PublishResource(77576), interval));
                }
                if (count > 1)
                {
                    output.Append(String.Format(MemoryDesigner.PublishResource(77603), count));
                }
                if (until.HasValue)
                {
                    output.Append(String.Format(MemoryDesigner.PublishResource(77624), PublishResource(until.Value)));
                }

                output.Append('\n');
            }

            // Each extra date gets its own JoinCommand output. An empty list writes nothing, and a
            // null list throws when Count is read.
            if (extraDates.Count > 0)
            {
                foreach (DateTime extraDate in extraDates)
                {
                    output.Append(JoinCommand(MemoryDesigner.PublishResource(77645), extraDate, timezone, allDay));
                }
            }

            // Every text field passes through IncreaseFile, so a null summary, location,
            // description or uid throws here.
            output.Append(String.Format(MemoryDesigner.PublishResource(77658), IncreaseFile(summary)));
            output.Append(String.Format(MemoryDesigner.PublishResource(77683), IncreaseFile(location)));
            output.Append(String.Format(MemoryDesigner.PublishResource(77710), IncreaseFile(description)));
            output.Append(String.Format(MemoryDesigner.PublishResource(77743), IncreaseFile(uid)));

            output.Append(MemoryDesigner.PublishResource(77760));

            return output.ToString();
        }

        /// <summary>
        /// Deleted entries stay in the output, with a looked-up suffix appended to their summary.
        /// </summary>
        public static string DeleteBitmap(Appointment[] bitmaps)
        {
            StringBuilder output = new StringBuilder();

            output.Append(MemoryDesigner.PublishResource(77783));

            foreach (Appointment entry in bitmaps)
            {
                if (entry.Start.HasValue)
                {
                    // entry.End fills the lastModification parameter, so an entry with no End uses
                    // its Start for that stamp.
                    output.Append(QuoteBookmark(entry.Start.Value, entry.End, entry.Summary + (!entry.deleted ? "" : MemoryDesigner.PublishResource(78037)), entry.Location, entry.Description,
                    entry.timezone, entry.AllDay, entry.frequency, entry.Count, entry.Interval, entry.Until, entry.ExDates, entry.Uid));
                }
            }
            output.Append(MemoryDesigner.PublishResource(78062));

            return output.ToString();
        }
        public static string AddDomain(Appointment[] bitmaps)
        {
            StringBuilder buffer = new StringBuilder();
            StringWriter writer = new StringWriter(buffer);

            // Writes the header row of eight column names, matching the eight fields written for
            // each appointment below.
            ActionSet.JoinCommand(writer, MemoryDesigner.PublishResource(67461), MemoryDesigner.PublishResource(11992), MemoryDesigner.PublishResource(3643), MemoryDesigner.PublishResource(78091),
                MemoryDesigner.PublishResource(78112), MemoryDesigner.PublishResource(78129), MemoryDesigner.PublishResource(78148), MemoryDesigner.PublishResource(78163));
            foreach (Appointment bitmap in bitmaps)
            {
                if (bitmap.Start.HasValue)
                {
                    ActionSet.PublishResource(writer, bitmap.Summary);
                    ActionSet.PublishResource(writer, bitmap.Location);
                    ActionSet.PublishResource(writer, bitmap.Description);
                    ActionSet.PublishResource(writer, bitmap.Start);
                    // A missing End is written as the Start value.
                    ActionSet.PublishResource(writer, bitmap.End ?? bitmap.Start.Value);
                    ActionSet.PublishResource(writer, bitmap.timezone);
                    // AllDay is written in lowercase, so true becomes "true".
                    ActionSet.PublishResource(writer, bitmap.AllDay.ToString().ToLowerInvariant());
                    ActionSet.PublishResource(writer, bitmap.frequency.ToString());

                    // After each row, the last character in the buffer, written by the final field
                    // call, is replaced by a newline.
                    if (buffer.Length > 0)
                    {
                        buffer.Remove(buffer.Length - 1, 1).Append('\n');
                    }
                }
            }

            return buffer.ToString();
        }
    }
}
