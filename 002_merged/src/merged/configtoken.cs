/*
 * Adapts appointments for the Symbol base. ExitDockingPane sorts them by start, newest first, and
 * each is wrapped with its index in an AssemblyManager. Predicates test the wrapper's title text,
 * and test its start date against a range or a single day. RemoveSelection defers to the base
 * unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class ConfigToken : Symbol<Appointment, AssemblyManager>
    {
        public ConfigToken()
        {

        }

        protected override ObservableCollection<AssemblyManager> RemoveSelection()
        {
            return base.RemoveSelection();
        }

        protected override AssemblyManager ToggleRegistry(int index, Appointment appointment)
        {
            return new AssemblyManager(index, appointment);
        }

        /// <summary>
        /// Only the title is searched, case-insensitively. A null or empty title never matches.
        /// </summary>
        protected override bool RemoveDomain(AssemblyManager entry, string search)
        {
            var title = false;
            if (!string.IsNullOrEmpty(entry.Title))
            {
                title = entry.Title.ToLower().Contains(search.ToLower());
            }
            return title;
        }

        protected override Appointment[] ExitDockingPane(Appointment[] appointments)
        {
            // Appointments with no Start are treated as DateTime.MinValue, so they sink to the end
            // of the descending order.
            return appointments.OrderByDescending(item => item.Start ?? DateTime.MinValue).ToArray();
        }

        /// <summary>
        /// Both ends are inclusive at day level: with start and end both on 1 Mar, an appointment
        /// starting at any hour on 1 Mar is kept.
        /// </summary>
        protected override bool BuildDisk(AssemblyManager entry, DateTime start, DateTime end)
        {
            var item = entry.StartDateTime;
            if (item.Date >= start.Date && item.Date <= end.Date)
            {
                return true;
            }
            return false;
        }

        protected override bool EditMenuItem(AssemblyManager entry, DateTime day)
        {
            var item = entry.StartDateTime.Date;
            return item.Equals(day.Date);
        }
    }
}
