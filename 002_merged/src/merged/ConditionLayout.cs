/*
 * Groups calls into tabs by a display name and matches search text against that same name. The
 * display name is the contact's name from EmulatorQueue, or the call's Actor when that lookup
 * returns null. Only one filter entry is offered: id 0, an empty title and true as its third
 * argument. QuoteBookmark ignores the filter it is given and orders the tabs by title.
 */
using norbera.presenter.DataViewModels;
using System.Collections.Generic;
using System.Linq;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
    public sealed class ConditionLayout : DirectoryEditor<Call, DeploymentSite>
    {
        protected override bool AddDomain(string query, Call call)
        {
                // The name is searched only when AssemblyConverter.ToggleVector gives a non-empty
                // string for the call. Otherwise the call is left out.
                if (!string.IsNullOrEmpty(AssemblyConverter.ToggleVector(call)))
                {
                // Both sides are lower-cased, so case is ignored. For example, the query 'off'
                // matches 'Office'.
                if (this.UncheckQueue(call).ToLower().Contains(query.ToLower()))
                    return true;
                }
            return false;
        }

        protected override FormEventArgs[] DeleteBitmap(IEnumerable<Call> calls)
        {

            FormEventArgs filterCalls = new FormEventArgs(0, string.Empty, true);
            return new FormEventArgs[] { filterCalls };
        }

        private string UncheckQueue(Call call)
        {
            string displayName = EmulatorQueue.ResolveTextFile(call.contact);
            // A null result means no name was resolved for the contact.
            if (displayName == null)
            {
                displayName = call.Actor;
            }
            return displayName;
        }

        protected override DeploymentSite[] QuoteBookmark(IEnumerable<Call> calls, FormEventArgs calendarFilter)
        {
            List<DeploymentSite> callTabList = new List<DeploymentSite>();
            int tabId = 0;
            // Calls with the same display name end up in one tab.
            foreach (var item in calls.GroupBy(t => this.UncheckQueue(t)))
            {
                DeploymentSite callTab = new DeploymentSite(tabId, item.Key, item.ToArray());
                callTabList.Add(callTab);
            }
            // The tabs come out alphabetical by Title, whatever order the groups were found in.
            return callTabList.OrderBy(a=>a.Title).ToArray();
        }
    }
}
