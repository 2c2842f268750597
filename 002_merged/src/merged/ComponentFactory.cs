/*
 * Supplies the appointment hooks for AspectResolver. Each Appointment is wrapped in a
 * WindowInvoker with its index, and the list is sorted newest first. Wrapped items are then
 * matched by title text, by a date range or by a single day.
 */
using norbera.presenter.DataViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace merged
{
    public sealed class ComponentFactory : AspectResolver<Appointment, WindowInvoker>
    {
        protected override ObservableCollection<WindowInvoker> NavigateDisk()
        {
            
            return base.NavigateDisk();
        }

        protected override WindowInvoker UncheckQueue(int i, Appointment appointment)
        {
            return new WindowInvoker(i, appointment);
        }

        protected override bool TestBuilder(WindowInvoker visibleAppointment, string query)
        {
            bool containsQuery = false;

            if (!string.IsNullOrEmpty(visibleAppointment.Title))
            {
                // The title is lower-cased but the query is compared as given. A null or empty
                // title yields false.
                containsQuery = visibleAppointment.Title.ToLower().Contains(query);
            }

            return containsQuery;
        }

        protected override Appointment[] FreeDevice(Appointment[] names)
        {
            // An appointment with no Start counts as DateTime.MinValue, so it sorts last.
            return names.OrderByDescending(r => r.Start ?? DateTime.MinValue).ToArray();
        }

        protected override bool UpdateMethod(WindowInvoker visibleAppointment, DateTime fromDate, DateTime toDate)
        {
            // Only the date parts are compared and both bounds are inclusive. A range ending at
            // 08:00 still includes an item starting at 23:00 on that day.
            return (fromDate.Date <= visibleAppointment.StartDateTime.Date && visibleAppointment.StartDateTime.Date <= toDate.Date);
        }

        protected override bool DisposePackage(WindowInvoker visibleAppointment, DateTime selectedDate)
        {
            return visibleAppointment.StartDateTime.Date.Equals(selectedDate.Date);
        }
    }
}
