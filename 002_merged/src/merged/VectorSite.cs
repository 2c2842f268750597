/*
 * Turns calls into per-contact groups. Each call is keyed by a display name from EmulatorQueue,
 * falling back to the call's Actor, and the groups are returned sorted by that name. A single
 * filter entry with an empty title is offered, and search matches the same display name
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class VectorSite : ConnectionService<Call, TemplateSet>
    {
        public VectorSite()
        {
        }

        protected override bool RemoveDomain(string search, Call call)
        {
            var matchesName = false;

            // The name is tested only when ResourceDictionary gives a non-empty string for the
            // call cast to PaneOptions; otherwise the call does not match.
            if (!string.IsNullOrEmpty(ResourceDictionary.ToggleRegistry((PaneOptions)call)))
            {
                matchesName = GetContactName(call).ToLower().Contains(search.ToLower());
            }
            return matchesName;
        }

        protected override BuilderHelper[] BuildDisk(IEnumerable<Call> calls)
        {
            var item = new BuilderHelper(0, string.Empty, true);
            return new BuilderHelper[] { item };
        }

        private string GetContactName(Call call)
        {
            var title = EmulatorQueue.ResolveTextFile(call.contact) ?? call.Actor;
            return title;
        }

        /// <summary>
        /// Calls sharing a display name form one TemplateSet. The returned order comes from the
        /// final sort by Title, not from grouping order.
        /// </summary>
        protected override TemplateSet[] ToggleRegistry(IEnumerable<Call> calls, BuilderHelper filter)
        {
            var list = new List<TemplateSet>();
            var index = 0;
            foreach (var item in calls.GroupBy(GetContactName))
            {
                var count = new TemplateSet(index, item.Key, item.ToArray());
                list.Add(count);
            }
            return list.OrderBy(c => c.Title).ToArray();
        }
    }
}
