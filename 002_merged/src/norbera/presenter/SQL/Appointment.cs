using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// A user-requested calendar item
    /// </summary>
    [DVMTag("appointment", "appointments", "calendar")]
    public class Appointment : DataViewModel
    {
        public string Description;
        public string Location;
        public string Summary;
        public DateTime? Start;
        public DateTime? End;
        public string timezone;
        public bool AllDay;
        public Frequency frequency;
        public int Count;
        public int Interval;
        public DateTime? Until;
        public List<DateTime> ExDates;
        public string Uid;

        /// <summary>
        /// The deleted flag is set first; every other argument is copied straight into a field, and
        /// exdates is kept as the same list the caller passed, not a copy.
        /// </summary>
        public Appointment(string description, string location,
            string summary, DateTime? start, DateTime? end,
            string tz, long allDay, Frequency freq, int count, int interval,
            DateTime? until, List<DateTime> exdates, string uid, bool deleted)
        {
            this.deleted = deleted;
            this.Description = description;
            this.Location = location;
            this.Summary = summary;
            this.Start = start;
            this.End = end;

            // Only a value containing a slash is kept, so any other zone text is stored as an
            // empty string; a null tz throws here before any check.
            if (tz.IndexOf('/') >= 0)
                this.timezone = tz;
            else
                this.timezone = string.Empty;

            // The stored flag is numeric, so any nonzero value, including negatives, counts as
            // all-day.
            this.AllDay = allDay != 0;
            this.frequency = freq;
            this.Count = count;
            this.Interval = interval;
            this.Until = until;
            this.ExDates = exdates;
            this.Uid = uid;
        }

        /// <summary>
        /// Maps the stored number 1 to 4 onto the four recurring frequencies; zero, negatives and
        /// anything above 4 all fall back to OneTime.
        /// </summary>
        public static Frequency GetFrequency(int number)
        {
            switch (number)
            {
                case 1: return Frequency.Daily;
                case 2: return Frequency.Weekly;
                case 3: return Frequency.Monthly;
                case 4: return Frequency.Yearly;
                default: return Frequency.OneTime;
            }
        }

        /// <summary>
        /// Compares the text exactly, with case and spacing counting, against four fixed strings;
        /// null or unknown text gives OneTime, the same fallback as GetFrequency.
        /// </summary>
        public static Frequency ParseFrequency(string freq)
        {
            if (freq == merged.SelectionScope.CopyAddin(83041)) return Frequency.Daily;
            if (freq == merged.SelectionScope.CopyAddin(83052)) return Frequency.Weekly;
            if (freq == merged.SelectionScope.CopyAddin(83065)) return Frequency.Monthly;
            if (freq == merged.SelectionScope.CopyAddin(83080)) return Frequency.Yearly;
            return Frequency.OneTime;
        }

        /// <summary>
        /// Turns a frequency back into text; OneTime or any value not listed gives an empty
        /// string, so a non-recurring item writes nothing.
        /// </summary>
        public static string GetFrequencyString(Frequency freq)
        {
            switch (freq)
            {
                // The strings written here come from different lookup keys than the ones
                // ParseFrequency compares against, so a round trip only holds if both keys give
                // equal text.
                case Frequency.Daily: return merged.SelectionScope.CopyAddin(83093);
                case Frequency.Weekly: return merged.SelectionScope.CopyAddin(83104);
                case Frequency.Monthly: return merged.SelectionScope.CopyAddin(83117);
                case Frequency.Yearly: return merged.SelectionScope.CopyAddin(83132);
                default: return string.Empty;
            }
        }
    }
}
