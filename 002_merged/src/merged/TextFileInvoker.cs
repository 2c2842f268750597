/*
 * Builds voicemail view models by pairing records read from a store with PartitionService entries,
 * and writes the voicemails out as text rows. The first CopyAddin keys each entry by an id read
 * from its bss. It then reads the records through a temporary builder and matches each record to
 * an entry by id, removing each matched entry. Entries left over become voicemails of their own
 * with an empty ViewLoader record. The second CopyAddin writes a header, then one newline-ended
 * row of nine fields for each voicemail.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using StringBuilder=System.Text.StringBuilder;

namespace merged
{
	public static partial class TextFileInvoker
	{
        static Regex activeQuery = new Regex(SelectionScope.CopyAddin(74209));

        public static norbera.presenter.DataViewModels.VoicemailVM[] CopyAddin(IEnumerable<EmulatorStream> entries, StoreSettings store)
        {
            var results = new List<norbera.presenter.DataViewModels.VoicemailVM>();
            var partMap = new Dictionary<long, PartitionService>();

            // An entry whose activeQuery match is empty, unparsable or 0 gets -1, -2 and so on, so
            // no two such entries collide and none is stored under 0.
            var placeholderId = -1;
            foreach (var b in entries)
            {
                if (b is PartitionService)
                {
                    int result;
                    var captures = activeQuery.Match(b.bss).Value;
                    var ok = Int32.TryParse(captures, out result);
                    var id = result == 0 ? placeholderId-- : result;
                    // A later entry with the same id replaces the earlier one, and the earlier
                    // entry is left out of the results.
                    partMap[id] = b as PartitionService;
                }
            }

            // Any exception while reading records is swallowed. Voicemails built before it stay in
            // results, and the unmatched entries are still added below.
            try
            {
                using (var xBuilder = XmlFileService.CopyAddin((string)null))
                {
                    store.CopyAddin(SolutionStream.filterPosition)
                        .dfj(OptionsFactory.GenerateTemplate(xBuilder));


                    foreach (var r in CopyAddin(OptionsFactory.GenerateTemplate(xBuilder)))
                    {
                        PartitionService part = null;
                        // A record with no activeQuery looks up key 0, which no entry uses, so it
                        // gets a null part.
                        var voicemailPartId = r.activeQuery ?? 0;
                        if (partMap.ContainsKey(voicemailPartId))
                        {
                            part = partMap[voicemailPartId];
                            // Removing the match means the loop below adds only unclaimed entries,
                            // and a second record with the same id gets no part.
                            partMap.Remove(voicemailPartId);
                        }
                        results.Add(DriveManager.CopyAddin(r, part));
                    }
                }
            }
            catch
            {
            }

            foreach (var p in partMap)
            {
                results.Add(DriveManager.CopyAddin(new ViewLoader(), p.Value));
            }

            return results.ToArray();
        }

        public static string CopyAddin(norbera.presenter.DataViewModels.VoicemailVM[] results)
        {
            var sb = new StringBuilder();

            sb.Append(SelectionScope.CopyAddin(74028));

            foreach (var r in results)
            {
                BuilderSerializer.CopyAddin(sb, r.id.ToString());
                // A voicemail without data writes a fixed SelectionScope string in place of the
                // file's bss.
                BuilderSerializer.CopyAddin(sb, r.hasData ? r.file.bss : SelectionScope.CopyAddin(74194));

                BuilderSerializer.CopyAddin(sb, r.date);
                BuilderSerializer.CopyAddin(sb, r.sender);
                BuilderSerializer.CopyAddin(sb, r.callback);
                BuilderSerializer.CopyAddin(sb, r.duration.ToString());
                BuilderSerializer.CopyAddin(sb, r.expiresOn);
                BuilderSerializer.CopyAddin(sb, r.trashedOn);
                BuilderSerializer.CopyAddin(sb, r.flags.ToString());

                // Drops the row's last character and ends it with a newline; for an empty results
                // array only the header is written.
                if (sb.Length > 0)
                    sb.Remove(sb.Length - 1, 1).Append('\n');
            }

            return sb.ToString();
        }
    }
}
