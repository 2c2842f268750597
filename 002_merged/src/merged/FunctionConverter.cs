/*
 * Groups appointments by CalendarStore to build calendar lines and the filter choices for them.
 * BuildDisk yields a leading entry at index 0 followed by one entry per distinct store, numbered
 * from 1. ToggleRegistry takes one of those filters and, unless it is null or has IsAll set,
 * narrows the appointments to the chosen store before producing calendar lines. Search accepts
 * every appointment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class FunctionConverter : ConnectionService<Appointment, LineContext>
    {
        public FunctionConverter()
        {

        }

        /// <summary>
        /// A null filter or one with IsAll set produces lines for every store.
        /// </summary>
        protected override LineContext[] ToggleRegistry(IEnumerable<Appointment> appointments, BuilderHelper filter)
        {
            if (filter != null)
            {
                if (!filter.IsAll)
                {
                    return GetCalendarLines(appointments, filter);
                }
            }
            return GetCalendarLines(appointments);
        }

        private LineContext[] GetCalendarLines(IEnumerable<Appointment> appointments)
        {
            // The groups are used only for their keys: each pass rescans the full sequence for its
            // store, so the work grows with stores times appointments.
            var groups = appointments.GroupBy(item => item.CalendarStore).ToArray();
            var list = new List<LineContext>();
            foreach (var group in groups)
            {
                // Filter for specific group
                var lineArray = appointments
                    .Where(item => string.Equals(item.CalendarStore, group.Key))
                    .Select(item => new MethodType(item.CalendarId, item.Calendar, item.CalendarStore))
                    .Distinct()
                    .ToArray();
                // Lines are appended store by store in grouping order, which is the order in which
                // each store first appears in the input.
                list.AddRange(
                    lineArray
                        .Select(item => new LineContext(item))
                        .ToArray());
            }
            return list.ToArray();
        }

        /// <summary>
        /// With IsDefault set, the filter keeps appointments whose store is null, empty or
        /// whitespace. Otherwise the filter's Title must equal the store exactly, including case.
        /// </summary>
        private LineContext[] GetCalendarLines(IEnumerable<Appointment> appointments, BuilderHelper filter)
        {
            var filtered = appointments.Where(item =>
            {
                if (filter != null)
                {
                    if (filter.IsDefault)
                    {
                        return string.IsNullOrWhiteSpace(item.CalendarStore);
                    }
                    else
                    {
                        return string.Equals(filter.Title, item.CalendarStore);
                    }
                }
                // Everything
                return true;
            });

            return GetCalendarLines(filtered);
        }

        protected override BuilderHelper[] BuildDisk(IEnumerable<Appointment> appointments)
        {
            // Stores are ordered only by their first character, with null or empty stores first as
            // 0. Because OrderBy is stable, stores sharing a first letter keep their grouping
            // order. For example, "Work", "Home", "" becomes "", "Home", "Work".
            var groups = appointments
                .GroupBy(item => item.CalendarStore)
                .Select(group => group.Key)
                .OrderBy(store => string.IsNullOrEmpty(store) ? 0 : store[0]);

            var list = new List<BuilderHelper>();
            // Index 0 is reserved for this leading entry, whose text comes from PartitionFactory.
            // Store entries start at 1.
            list.Add(new BuilderHelper(0, PartitionFactory.ToggleRegistry(74052), true));

            var count = 1;
            foreach (var item in groups)
            {
                list.Add(new BuilderHelper(count, item, false));
                count++;
            }
            return list.ToArray();            
        }

        /// <summary>
        /// The search text is ignored, and every appointment passes.
        /// </summary>
        protected override bool RemoveDomain(string search, Appointment appointment)
        {
            return true;
        }
    }
}
