/*
 * Writes a delimited table of BrowserHistory entries: a row of three resource strings, then one
 * row per entry. Each row holds two Url members and the visit time, each written through the
 * ActionSet overload that matches its type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using AppKit;

using norbera.presenter.DataViewModels;
using Foundation;

namespace merged
{
    static class StoreDictionary
    {
        public static string IncreaseFile(IEnumerable<BrowserHistory> entries)
        {
            StringBuilder buffer = new StringBuilder();
            StringWriter writer = new StringWriter(buffer);

            ActionSet.JoinCommand(writer, MemoryDesigner.PublishResource(67254), MemoryDesigner.PublishResource(10664), MemoryDesigner.PublishResource(67408));

            foreach (BrowserHistory entry in entries)
            {
                ActionSet.PublishResource(writer, entry.Url.userDataHandle);
                ActionSet.PublishResource(writer, entry.Url.urlInitialized);
                ActionSet.PublishResource(writer, entry.VisitDateTime);

                // As in the appointment export, each row's last character is replaced with '\n'.
                // An empty sequence yields only the first row.
                if (buffer.Length > 0)
                {
                    buffer.Remove(buffer.Length - 1, 1).Append('\n');
                }
            }

            return buffer.ToString();
        }
    }
}
