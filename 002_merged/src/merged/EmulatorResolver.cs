/*
 * Builds calendar filter entries and per-calendar pane items from appointments grouped by
 * CalendarStore. DeleteBitmap yields an all-calendars entry at id 0, then one entry per distinct
 * store numbered from 1. When QuoteBookmark gets a filter that is not IsAll, it keeps only the
 * chosen store's appointments, or those with blank stores if the filter IsDefault. It then creates
 * one DockingPaneProvider per distinct calendar. Search text filters nothing.
 */
using norbera.presenter.DataViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
    public sealed class EmulatorResolver : DirectoryEditor<Appointment, DockingPaneProvider>
    {
        protected override DockingPaneProvider[] QuoteBookmark(IEnumerable<Appointment> appointments, FormEventArgs calendarFilter)
        {
            if (calendarFilter != null && !calendarFilter.IsAll)
            {
                return LoadActivity(appointments, calendarFilter);
            }
            return UncheckEditor(appointments);
        }

        private DockingPaneProvider[] UncheckEditor(IEnumerable<Appointment> appointments)
        {
            // Grouping only supplies the distinct store keys, in first-seen order. The inner loop
            // scans the appointments again for each key.
            var calendarsByStore = appointments.GroupBy(app => app.CalendarStore).ToArray();
            List<DockingPaneProvider> calendars = new List<DockingPaneProvider>();
            foreach (var calendarByStore in calendarsByStore)
            {
                // Collapsing duplicates depends on ActionManager's default equality. The ordinal
                // string.Equals also pairs a null key with null stores.
                foreach (var calendar in appointments.Where(app => string.Equals(app.CalendarStore, calendarByStore.Key)).Select(app => new ActionManager(app.CalendarId, app.Calendar, app.CalendarStore)).Distinct().ToArray())
                {
                    calendars.Add(new DockingPaneProvider(calendar));
                }
            }
            return calendars.ToArray();
        }

        private DockingPaneProvider[] LoadActivity(IEnumerable<Appointment> appointments, FormEventArgs calendarFilter)
        {
            return UncheckEditor(appointments.Where(app =>
            {
                if (calendarFilter == null)
                {
                    return true;
                }
                else if (!calendarFilter.IsDefault)
                {
                    // A named filter compares its Title with the store ordinally, so case matters.
                    return string.Equals(calendarFilter.Title, app.CalendarStore);
                }
                else
                {
                    // The default filter selects null, empty or whitespace-only stores.
                    return string.IsNullOrWhiteSpace(app.CalendarStore);
                }
            }
          ));
        }

        protected override FormEventArgs[] DeleteBitmap(IEnumerable<Appointment> appointments)
        {
            // Stores are ordered only by their first character, with null or empty keys (value 0)
            // first. The stable OrderBy keeps grouping order for ties, so 'Work', null, 'Home'
            // become null, 'Home', 'Work'.
            var calendarsByStore = appointments.GroupBy(app => app.CalendarStore).Select(a => a.Key).OrderBy(key => string.IsNullOrEmpty(key) ? 0 : key[0]);

            List<FormEventArgs> filters = new List<FormEventArgs>();
            // Index 0 is always the all-calendars entry flagged true.
            filters.Add(new FormEventArgs(0, Constants.ALL_CALENDARS, true));
            int id = 1;
            foreach (var calendar in calendarsByStore)
            {
                filters.Add(new FormEventArgs(id, calendar, false));
                id++;
            }
            return filters.ToArray();
        }

        protected override bool AddDomain(string query, Appointment appointment)
        {
            return true;
        }
    }
}
