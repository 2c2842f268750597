/*
 * Turns a sequence of notes into output groups lazily: each note's header, body and attachments go
 * into a shared buffer, and groups are yielded as attachments produce them and once more when the
 * note ends. Locked notes are opened with a key fetched from the callback, and read failures are
 * counted in the options object, which callers should read only after enumeration finishes.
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
    static class TreeNodeStream
    {
        /// <summary>
        /// Its counter holds the number of locked notes whose body failed with an IOException
        /// during the current run.
        /// </summary>
        public sealed class ConnectionOptions
        {
            public int urlInitialized;
        }

        delegate DeploymentStack ActivatorEventArgs();

        public static IEnumerable<DeploymentStack> IncreaseFile(IEnumerable<Note> previous_stage, ConnectionOptions manager_available, Func<string> parent_reason)
        {
            DomainSite.LoadActivity();

            var current_name = "";

            var ParseLink = new Dictionary<string, int>();

            var output = new StringBuilder();

            var files = new Dictionary<string, OutlineTable>();

            // The lambda captures current_name, so every group it builds uses the name of the note
            // being processed at call time; files is passed by ref, so a replacement made inside
            // is seen here.
            DomainSite.BitmapStream PrintGroup = (flag, deleted) => DomainSite.UncheckEditor(output, ref files, current_name, flag, deleted);

            string currently_processed = null;

            bool isDirty = false;

            int decode_requested = 0;

            // Reset only when enumeration starts, since iterator bodies run lazily.
            manager_available.urlInitialized = 0;

            foreach (var x in previous_stage)
            {
                if (x.Locked)
                {
                    // The key is fetched again for every locked note; a null or empty key leaves
                    // the locked body unread, and the open body is used.
                    currently_processed = parent_reason();
                    isDirty = currently_processed?.Length > 0;
                }

                var body = x.OpenBody;

                if (body == null) body = "";

                var processed_body = body;

                if (x.Locked && isDirty)
                {
                    try
                    {
                        var processed = x.LockedBody(currently_processed);

                        if (processed == null) processed = "";

                        processed_body = processed;
                    }
                    catch (IOException)
                    {
                        // Other exception types are not caught and end the enumeration.
                        var data = RequestCache.GetClassificationType("MessageProcessingFailed");

                        processed_body = data;
                        manager_available.urlInitialized++;
                    }
                }

                // Pre-increment numbers notes from 1.
                current_name = string.Format(RequestCache.GetClassificationType("OpenWindow"), ++decode_requested);

                output.Append(string.Format(RequestCache.GetClassificationType("Node"), x.Title, x.Title, x.Modified, processed_body.Replace(RequestCache.GetClassificationType("MessageContainerPlaceholder"), ""), x.deleted ? RequestCache.GetClassificationType("MessageRemoved") : ""));

                foreach (var item in x.Attachments)
                {
                    var enumerator = DomainSite.NavigateDisk(item, ParseLink, files, output, PrintGroup, x.deleted);

                    foreach (var group in enumerator)
                    {
                        yield return group;
                    }
                }

                output.Append(RequestCache.GetClassificationType("ReadLocalRef"));

                yield return PrintGroup(false, x.deleted);
            }
        }
    }
}
