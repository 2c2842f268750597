/*
 * Turns arrays of Appointment objects into two text exports. ResolveTextFile(Appointment[]) wraps
 * one block per appointment, and each block holds timestamps, an optional recurrence line,
 * exclusion dates and four folded text fields. SplitCommand writes one delimited row per
 * appointment through ServerHelper's field writers. Each field writer emits a value followed by a
 * separator chosen by its endOfLine flag. In both exports, appointments without a Start value are
 * skipped. ControlProvider forwards exceptions and formatted messages to NetworkEditor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using norbera.presenter.DataViewModels;

namespace merged
{
    internal static class PageSettings
    {
        /// <summary>
        /// Escapes the text by replacing substrings, then cuts it into chunks. The first chunk
        /// holds up to 59 characters and each later chunk up to 70, with a resolved prefix before
        /// each later chunk and a resolved suffix after every chunk. For example, 150 characters
        /// become chunks of 59, 70 and 21. Empty text skips the loop and returns an empty string.
        /// </summary>
        private static string EscapeAndFold(string text)
        {
            // The removal runs before the split on '\n', so the removed string never reaches the
            // rejoined lines.
            text = string.Join(MenuScope.ResolveTextFile(48458), text.Replace(MenuScope.ResolveTextFile(44361), "").Split(new char[] { '\n' }));
            text = text.Replace(MenuScope.ResolveTextFile(2296), MenuScope.ResolveTextFile(48463)).Replace(MenuScope.ResolveTextFile(42336), MenuScope.ResolveTextFile(48468));
            StringBuilder builder = new StringBuilder();
            int position = 0;

			while (position < text.Length)
			{
				int num;
				if (position == 0)
				{
					num = Math.Min(text.Length - position, 59);
				}
				else
				{
					num = Math.Min(text.Length - position, 70);
					builder.Append(MenuScope.ResolveTextFile(2250));
				}
				builder.Append(text.Substring(position, num));
				builder.Append(MenuScope.ResolveTextFile(17072));
				position += num;
			}
			// TrimEnd with an empty array trims trailing whitespace, so whitespace at the end of
			// the last suffix is dropped.
			return builder.ToString().TrimEnd(Array.Empty<char>());
		}
        /// <summary>
        /// Builds a date part and a clock part from the raw components and joins them. No time-zone
        /// conversion is applied, so the DateTime's fields are used exactly as stored.
        /// </summary>
        public static string ResolveTextFile(DateTime time)
		{
			string date = string.Format(MenuScope.ResolveTextFile(48473), time.Year, time.Month, time.Day);
			string clock = string.Format(MenuScope.ResolveTextFile(48510), time.Hour, time.Minute, time.Second);
			return string.Format(MenuScope.ResolveTextFile(48547), date, clock);
		}
        /// <summary>
        /// When allDay is set, the time is first converted to local time and only the date is
        /// written, so the calendar day can shift for UTC inputs. Otherwise, the date and clock are
        /// written unconverted.
        /// </summary>
        public static string ResolveTextFile(string label, DateTime time, string timezone, bool allDay)
        {
            if (allDay)
            {
                time = time.ToLocalTime();
                return string.Format(MenuScope.ResolveTextFile(48564), label, time.Year, time.Month, time.Day);
            }
            string date = string.Format(MenuScope.ResolveTextFile(48473), time.Year, time.Month, time.Day);
            string clock = string.Format(MenuScope.ResolveTextFile(48510), time.Hour, time.Minute, time.Second);
            return string.Format(MenuScope.ResolveTextFile(48633), label, date, clock);
        }
        /// <summary>
        /// For Weekly, this takes the first two characters of the start date formatted with the
        /// invariant culture, upper-cased. For Monthly, it uses the day of the month. Every other
        /// frequency yields an empty string.
        /// </summary>
        private static string FormatRecurrenceDay(DateTime start, Frequency frequency)
        {
            switch (frequency)
            {
                case Frequency.Weekly:
                    return string.Format(MenuScope.ResolveTextFile(48660), start.ToString(MenuScope.ResolveTextFile(48681), CultureInfo.InvariantCulture).Substring(0, 2).ToUpperInvariant());
                case Frequency.Monthly:
                    return string.Format(MenuScope.ResolveTextFile(48688), start.Day);
                default:
                    return "";
            }
        }
        /// <summary>
        /// Collects the non-blank Id and Address. Coordinates are added only when both are present,
        /// with longitude passed to the format before latitude. For example, Id "A", no address,
        /// longitude 1.5 and latitude 2.5 yield two parts joined by the resolved separator.
        /// </summary>
        private static string FormatLocation(Location location)
        {
            List<string> parts = new List<string>();

			if (!string.IsNullOrWhiteSpace(location.Id))
			{
				parts.Add(location.Id);
			}
			if (!string.IsNullOrWhiteSpace(location.Address))
			{
				parts.Add(location.Address);
			}
			if (location.Longitude.HasValue)
			{
				if (location.Latitude.HasValue)
				{
					string format = MenuScope.ResolveTextFile(48719);
					double value = location.Longitude.Value;
					// The invariant culture keeps the decimal point from changing with the
					// machine's locale.
					string longitude = value.ToString(CultureInfo.InvariantCulture);
					value = location.Latitude.Value;
					parts.Add(string.Format(format, longitude, value.ToString(CultureInfo.InvariantCulture)));
				}
			}
			return string.Join(MenuScope.ResolveTextFile(11316), parts);
		}
        /// <summary>
        /// Builds one appointment block in a fixed order: opening marker, start, end, a third
        /// timestamp, an optional recurrence line, exclusion dates, summary, location, description,
        /// uid, then closing marker.
        /// </summary>
        public static string ResolveTextFile(DateTime start, DateTime? end, string summary, Location location, string description, string timezone, bool allDay, Frequency frequency, int count, int interval, DateTime? until, List<DateTime> exDates, string uid)
        {
            StringBuilder builder = new StringBuilder();

			builder.Append(MenuScope.ResolveTextFile(48738));
			builder.Append(ResolveTextFile(MenuScope.ResolveTextFile(48765), start, timezone, allDay));
			// A null end falls back to start, so every block carries an end timestamp.
			builder.Append(ResolveTextFile(MenuScope.ResolveTextFile(48780), end ?? start, timezone, allDay));
			// This timestamp always passes allDay false, so it carries a full date and clock even
			// for all-day appointments.
			builder.Append(ResolveTextFile(MenuScope.ResolveTextFile(48791), start, "", false));
			if (frequency != Frequency.None)
			{
				builder.Append(MenuScope.ResolveTextFile(48806)).Append(Appointment.GetFrequencyString(frequency));
				// The day part is skipped for Daily and is empty for Yearly and other frequencies.
				if (frequency != Frequency.Daily)
				{
					builder.Append(FormatRecurrenceDay(start, frequency));
				}
				// An interval of 0 or 1 and a count of 0 or 1 are both omitted, so a count of
				// exactly 1 is never written.
				if (interval > 1)
				{
					builder.Append(string.Format(MenuScope.ResolveTextFile(48829), interval));
				}
				if (count > 1)
				{
					builder.Append(string.Format(MenuScope.ResolveTextFile(48856), count));
				}
				if (until.HasValue)
				{
					builder.Append(string.Format(MenuScope.ResolveTextFile(48877), ResolveTextFile(until.Value)));
				}
				// The newline closes the recurrence line; it is written only when a recurrence
				// exists.
				builder.Append('\n');
			}
			if (exDates.Count > 0)
			{
				foreach (DateTime current in exDates)
				{
					// Each exclusion date uses the same allDay handling as the start timestamp.
					builder.Append(ResolveTextFile(MenuScope.ResolveTextFile(48898), current, timezone, allDay));
				}
			}
			builder.Append(string.Format(MenuScope.ResolveTextFile(48911), EscapeAndFold(summary)));
			builder.Append(string.Format(MenuScope.ResolveTextFile(48936), EscapeAndFold(FormatLocation(location))));
			builder.Append(string.Format(MenuScope.ResolveTextFile(48963), EscapeAndFold(description)));
			builder.Append(string.Format(MenuScope.ResolveTextFile(48996), EscapeAndFold(uid)));
			builder.Append(MenuScope.ResolveTextFile(49013));
			return builder.ToString();
		}
        /// <summary>
        /// Wraps all blocks between a resolved header and footer. A deleted appointment keeps its
        /// block, with a resolved marker appended to its summary.
        /// </summary>
        public static string ResolveTextFile(Appointment[] appointments)
        {
            StringBuilder builder = new StringBuilder();

			builder.Append(MenuScope.ResolveTextFile(49036));
			foreach (Appointment i in appointments)
			{
				if (i.Start.HasValue)
				{
					builder.Append(ResolveTextFile(i.Start.Value, i.End, i.Summary + (i.deleted ? MenuScope.ResolveTextFile(49270) : ""), i.Location, i.Description, i.timezone, i.AllDay, i.frequency, i.Count, i.Interval, i.Until, i.ExDates, i.Uid));
				}
			}
			builder.Append(MenuScope.ResolveTextFile(49295));
			return builder.ToString();
		}
        /// <summary>
        /// The StringWriter wraps the same builder, so each field writer appends directly after the
        /// header. Every row writes eight fields, each followed by a separator.
        /// </summary>
        public static string SplitCommand(Appointment[] appointments)
        {
            StringBuilder stringBuilder = new StringBuilder();

			stringBuilder.Append(MenuScope.ResolveTextFile(49324));
			StringWriter stringWriter = new StringWriter(stringBuilder);
			foreach (Appointment appointment in appointments)
			{
				if (appointment.Start.HasValue)
				{
					ServerHelper.ResolveTextFile(stringWriter, appointment.Summary, false, false);
					ServerHelper.ResolveTextFile(stringWriter, FormatLocation(appointment.Location), false, false);
					ServerHelper.ResolveTextFile(stringWriter, appointment.Description, false, false);
					// Start and End go through the nullable DateTime overload, which converts them
					// to local time.
					ServerHelper.ResolveTextFile(stringWriter, appointment.Start.Value, false);
					ServerHelper.ResolveTextFile(stringWriter, appointment.End ?? appointment.Start.Value, false);
					ServerHelper.ResolveTextFile(stringWriter, appointment.timezone, false, false);
					// bool.ToString gives "True" or "False", lower-cased here and written as text
					// rather than through the bool overload.
					ServerHelper.ResolveTextFile(stringWriter, appointment.AllDay.ToString().ToLowerInvariant(), false, false);
					ServerHelper.ResolveTextFile(stringWriter, appointment.frequency.ToString(), false, false);
					if (stringBuilder.Length > 0)
					{
						// Replaces the final character, left by the last field's separator, with
						// '\n' to end the row.
						stringBuilder.Remove(stringBuilder.Length - 1, 1).Append('\n');
					}
				}
			}
			return stringBuilder.ToString();
		}
    }

    internal static class ServerHelper
    {
        /// <summary>
        /// Returns the resolved field separator for mid-row fields and Environment.NewLine for the
        /// last one.
        /// </summary>
        private static string GetSeparator(bool endOfLine)
        {
            if (!endOfLine)
            {
                return MenuScope.ResolveTextFile(2296);
            }
            return Environment.NewLine;
        }
        /// <summary>
        /// Only the Hours, Minutes and Seconds components are written, so days are dropped: 1 day 2
        /// hours writes an hour of 2.
        /// </summary>
        public static void ResolveTextFile(TextWriter writer, TimeSpan value, bool endOfLine = false)
        {
            int hours = value.Hours;
            int minutes = value.Minutes;
            int seconds = value.Seconds;
            writer.Write(string.Format(MenuScope.ResolveTextFile(49512), new object[]
            {
            hours,
            minutes,
            seconds,
            GetSeparator(endOfLine)
            }));
        }
        public static void ResolveTextFile(TextWriter writer, bool value, bool endOfLine = false)
        {
            string text;
            if (!value)
            {
                text = MenuScope.ResolveTextFile(21846);
            }
            else
            {
                text = MenuScope.ResolveTextFile(21839);
            }
            writer.Write(text + GetSeparator(endOfLine));
        }
        /// <summary>
        /// A null value writes only the separator. Otherwise, ToLocalTime treats Unspecified kinds
        /// as UTC, and any trailing 'Z' characters are trimmed from the formatted result.
        /// </summary>
        public static void ResolveTextFile(TextWriter writer, DateTime? value, bool endOfLine = false)
        {
            if (value.HasValue)
            {
                DateTime time = value.Value;
                time = time.ToLocalTime();
                writer.Write(time.ToString(MenuScope.ResolveTextFile(46743)).TrimEnd(new char[]
                {
                'Z'
                }));
            }
            writer.Write(GetSeparator(endOfLine));
        }
        /// <summary>
        /// Null or empty values write only the separator. Quoted output is always wrapped and
        /// escaped. Unquoted output is written raw unless it contains a comma, double quote, CR or
        /// LF; in that case it is wrapped and transformed the same way, and a raw value skips the
        /// ToolboxDesigner transform.
        /// </summary>
        public static void ResolveTextFile(TextWriter writer, string value, bool quoted = false, bool endOfLine = false)
        {
            if (value != null && value.Length > 0)
            {
                if (quoted)
                {
                    writer.Write(MenuScope.ResolveTextFile(49563));
                    writer.Write(ToolboxDesigner.ResolveTextFile(value).Replace(MenuScope.ResolveTextFile(49572), MenuScope.ResolveTextFile(49575)));
                    writer.Write(MenuScope.ResolveTextFile(49580));
                }
                else
                {
                    if (value.IndexOfAny(new char[]
                    {
                    ',',
                    '"',
                    '\n',
                    '\r'
                    }) < 0)
                    {
                        writer.Write(value);
                    }
                    else
                    {
                        writer.Write(MenuScope.ResolveTextFile(49572));
                        writer.Write(ToolboxDesigner.ResolveTextFile(value).Replace(MenuScope.ResolveTextFile(49572), MenuScope.ResolveTextFile(49575)));
                        writer.Write(MenuScope.ResolveTextFile(49572));
                    }
                }
            }
            writer.Write(GetSeparator(endOfLine));
        }
    }

    internal sealed class ImageTree
    {
        public static string nextLine;
        public static string lastNode;
    }

    internal sealed class ControlProvider : DockingPaneAttribute
    {
        /// <summary>
        /// Hands the exception to NetworkEditor together with the shared ConfigEventArgs.lastNode
        /// value.
        /// </summary>
        public void ResolveTextFile(Exception exception)
        {
            NetworkEditor.ResolveTextFile(exception, ConfigEventArgs.lastNode);
        }
        public void SplitCommand(string format, params object[] args)
        {
        }
        /// <summary>
        /// string.Format throws FormatException when the format refers to more arguments than args
        /// holds.
        /// </summary>
        public void EditProject(string format, params object[] args)
        {
            NetworkEditor.ResolveTextFile(string.Format(format, args), ConfigEventArgs.currentLog, null);
        }
    }
}
