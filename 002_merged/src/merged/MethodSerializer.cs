/*
 * Builds a CSV call log: after the header, each call becomes one row of caller, callee, contact,
 * actor type, start, duration, location and bandwidth usage. The actor text is normalized first,
 * and the call direction decides which of the first two columns holds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    static class MethodSerializer
    {
        public static string IncreaseFile(Call[] items)
        {
            var result = new StringBuilder();

            result.Append(ActionShell.GetClassificationType("CallLogExportCsvHeaderLine"));

            var tw = new StringWriter(result);

            foreach (var call in items)
            {
                var actors = AspectEventArgs.DisposeFile(call.Actor).ToList();

                var actor_without_matching = new List<string>();

                // Removes each piece's successor from it and joins the results, skipping the last
                // piece; for example, pieces "AB" and "B" give "A", and one or no piece gives an
                // empty name.
                for (var i = 0; i < actors.Count() - 1; i++)
                    actor_without_matching.Add(actors[i].Replace(actors[i + 1], ""));

                var actor_name = string.Join("", actor_without_matching);

                bool actor_address = AssemblyConverter.CloseConfig(call.Actor);
                string actor_normalized = call.Actor;

                // A name containing the marker is rebuilt as name, suffix and last piece;
                // otherwise a non-address actor goes through SelectFile, and an address keeps the
                // raw actor text.
                if (actor_name.Contains(PropagationFilter.GetClassificationType("UtilLeft")))
                    actor_normalized = actor_name + RequestCache.GetClassificationType("ActionSuffix") + actors.Last();
                else if (!actor_address)
                    actor_normalized = AssemblyConverter.SelectFile(call.Actor);

                // Incoming calls put the actor first and the venue label second; outgoing calls
                // swap them.
                ActionSet.PublishResource(tw, call.Incoming ? actor_normalized : RequestCache.GetClassificationType("ActionVenue"), false, false);
                ActionSet.PublishResource(tw, call.Incoming ? RequestCache.GetClassificationType("ActionVenue") : actor_normalized, false, false);

                ActionSet.PublishResource(tw, AssemblyConverter.SplitStore(call.contact) ?? RequestCache.GetClassificationType("Empty"), false, false);

                // The type column is chosen by the same address check used for normalization
                // above.
                ActionSet.PublishResource(tw, actor_address ? RequestCache.GetClassificationType("ActionPhoneNumber") : RequestCache.GetClassificationType("ActionFragment"), false, false);

                ActionSet.PublishResource(tw, call.Start, false);
                ActionSet.PublishResource(tw, call.Duration, false);

                ActionSet.PublishResource(tw, call.Location, false, false);

                ActionSet.PublishResource(tw, call.BandwidthUsage, false, false);

                if (result.Length > 0) result.Remove(result.Length - 1, 1).Append('\n');
            }

            return result.ToString();
        }
    }
}
