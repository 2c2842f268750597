/*
 * Adapts BrowserHistory records for the generic Symbol base. Each record is wrapped with its index
 * in a MethodContext. Three predicates run over those wrappers: a date-range test and a single-day
 * test on the visit date, and a case-insensitive text match against title or URL. Dates are
 * compared with the time of day dropped.
 */
using System;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class DiskType : Symbol<BrowserHistory, MethodContext>
    {
        public DiskType()
        {

        }

        protected override MethodContext ToggleRegistry(int index, BrowserHistory history)
        {
            return new MethodContext(index, history);
        }

        /// <summary>
        /// Both bounds are inclusive at day level: with start 3 May 10:00 and end 5 May, a visit on
        /// 5 May at 22:00 still returns true.
        /// </summary>
        protected override bool BuildDisk(MethodContext entry, DateTime start, DateTime end)
        {
            var item = entry.Source.VisitDateTime.Date;
            if (item >= start.Date && item <= end.Date)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matching is case-insensitive substring search. A null or empty field counts as no match,
        /// so an entry with neither title nor URL never matches.
        /// </summary>
        protected override bool RemoveDomain(MethodContext entry, string search)
        {
            var title = false;
            var url = false;
            if (!string.IsNullOrEmpty(entry.Title))
            {
                title = entry.Title.ToLower().Contains(search.ToLower());
            }
            if (!string.IsNullOrEmpty(entry.Url))
            {
                url = entry.Url.ToLower().Contains(search.ToLower());
            }
            return (title || url);
        }

        protected override bool EditMenuItem(MethodContext entry, DateTime day)
        {
            var title = entry.Source.VisitDateTime.Date;
            return title.Equals(day.Date);
        }
    }
}
