/*
 * Builds a CSV listing of voicemails: the header line, then one row per item with id, recording
 * file name, date, a converted field, callback, duration, expiry, trash date and flags.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using norbera.presenter.DataViewModels;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
    static class PackageEventArgs
    {
        public static string IncreaseFile(VoicemailVM[] items)
        {
            var result = new StringBuilder();

            result.Append(ActionShell.GetClassificationType("VoicemailExportCsvHeaderLine"));

            // Writes go into the same builder, which lets the row end below rewrite its last
            // character.
            var tw = new StringWriter(result);

            foreach (var x in items)
            {
                ActionSet.PublishResource(tw, x.id.ToString(), false, false);

                // Keeps the text after the last '/', so "a/b/msg.amr" gives "msg.amr"; a missing
                // recording or path gives an empty field.
                ActionSet.PublishResource(tw, x.recording?.itemPath?.Split('/')?.Last() ?? "", false, false);

                ActionSet.PublishResource(tw, x.date, false);
                ActionSet.PublishResource(tw, AssemblyConverter.ToggleVector(x), false, false);
                ActionSet.PublishResource(tw, x.callback, false, false);
                ActionSet.PublishResource(tw, x.duration.ToString(), false, false);
                ActionSet.PublishResource(tw, x.expiresOn, false);
                ActionSet.PublishResource(tw, x.trashedOn, false);
                ActionSet.PublishResource(tw, x.flags.ToString(), false, false);

                if (result.Length > 0) result.Remove(result.Length - 1, 1).Append('\n');
            }

            return result.ToString();
        }
    }
}
