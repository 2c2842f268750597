/*
 * Turns appointments into a list of calendar entries and a set of groups for filtering them by
 * calendar store. CreateGroups builds one leading entry plus one group per distinct store;
 * CreateItems then either lists every calendar or only those whose store matches the chosen group,
 * and Matches lets every appointment through the text filter.
 */
using norbera.presenter;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class SymbolEditor : PackageScope<Appointment, AspectTree>
    {
        protected override AspectTree[] CreateItems(IEnumerable<Appointment> input, FunctionDesigner stack)
        {
            // A null group is handled the same as the all-entries group, so both list every
            // calendar.
            if (stack == null || stack.IsAll)
                return ExtractPlugin(input);
            return ExtractPlugin(input, stack);
        }

        private AspectTree[] ExtractPlugin(IEnumerable<Appointment> input)
        {
            return input.GroupBy(i => i.CalendarStore).ToArray()
                .Select(g =>
                    {
                        // For each store, the calendars are re-read from the input, paired with
                        // their id and store, and duplicates are dropped using ActionManager's own
                        // equality.
                        return input.Where(i => string.Equals(i.CalendarStore, g.Key))
                            .Select(i => new ActionManager(i.CalendarId, i.Calendar, i.CalendarStore))
                        .Distinct().ToArray();
                    })
                   .SelectMany(x => x)
                   .Select(l =>
                       {
                           return new AspectTree(l);
                       })
                   .ToArray();
        }

        private AspectTree[] ExtractPlugin(IEnumerable<Appointment> input, FunctionDesigner item)
        {
            return ExtractPlugin(input.Where(
                                 i =>
                                 {
                                     if (item == null) return true;
                                     // The default group matches appointments with a blank store;
                                     // any other group needs an exact, case-sensitive title match.
                                     return item.IsDefault ? string.IsNullOrWhiteSpace(i.CalendarStore) : string.Equals(item.Title, i.CalendarStore);
                                 }));
        }

        protected override FunctionDesigner[] CreateGroups(IEnumerable<Appointment> input)
            {
            List<FunctionDesigner> result = new List<FunctionDesigner>()
                {
                    new FunctionDesigner(0, WindowSite.FormatMenuItem(66039), true),
                };
            int index = 1;
            // Sorted by first character only, with a null or empty key counting as 0. Stores "b",
            // null, "a" get indexes 1 for null, 2 for "a" and 3 for "b", because the leading entry
            // holds 0.
            foreach (string title in
                input.GroupBy(i => i.CalendarStore)
                    .Select(g => g.Key)
                    .OrderBy(k => string.IsNullOrEmpty(k) ? 0 : k[0]))
            {
                result.Add(new FunctionDesigner(index, title, false));
                index++;
            }
            return result.ToArray();
            }

        protected override bool Matches(string textToFilter, Appointment item)
        {
            // The filter text is ignored.
            return true;
        }
    }
}
