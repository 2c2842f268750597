using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using norbera.presenter;

namespace merged
{
    /// <summary>
    /// The base of a details page model (IconSettings), written from that one caller: the panel's
    /// rows in their sections, the steps run around a refresh (dataList, fontAvailable), the size
    /// shown for the item (urlInitialized), and the texts of a size and of a version. Each row also
    /// goes into the DetailsVM the page was made for, by name, so the panel shows it.
    /// </summary>
    abstract class CommandResolver
    {
        protected readonly DetailsVM details;
        protected readonly List<Action> dataList = new List<Action>();
        protected readonly List<Action> fontAvailable = new List<Action>();
        protected readonly Measure urlInitialized = new Measure();
        protected readonly Rows userDataHandle, managerAvailable, queryHandle, outputEnabled, rootAddress, userDataLength, parentReason, childOutput, idHandle, optionsInitialized, idToken;

        protected CommandResolver(DetailsVM details)
        {
            this.details = details;
            userDataHandle = new Rows(details);
            managerAvailable = new Rows(details);
            queryHandle = new Rows(details);
            outputEnabled = new Rows(details);
            rootAddress = new Rows(details);
            userDataLength = new Rows(details);
            parentReason = new Rows(details);
            childOutput = new Rows(details);
            idHandle = new Rows(details);
            optionsInitialized = new Rows(details);
            idToken = new Rows(details);
        }

        /// <summary>Fills the rows again.</summary>
        protected abstract Task ReplacePartition();

        /// <summary>A size in bytes as the panel shows it; null while unknown.</summary>
        protected static string DisposeFile(ulong? size)
        {
            return size?.ToString("N0");
        }

        /// <summary>A version as the panel shows it: the name, the version and the build in brackets, each when given.</summary>
        protected static string DeployProcess(string version, string name, string build)
        {
            var text = string.Join(" ", new[] { name, version }.Where(part => !string.IsNullOrEmpty(part)));
            return string.IsNullOrEmpty(build) ? text : text + " (" + build + ")";
        }

        /// <summary>Shows the rows that ComponentManager found for the item.</summary>
        protected void GenerateComponent(IEnumerable<KeyValuePair<string, object>> editors)
        {
            if (details == null)
                return;
            foreach (var row in editors)
                details.Details[row.Key] = new ObservableDetailVM(row.Value);
        }

        /// <summary>The size shown for the item.</summary>
        protected sealed class Measure
        {
            public ulong? Size { get; set; }
        }

        /// <summary>
        /// One section of the panel: its rows by name. A later row of the same name replaces the
        /// earlier one, and a row asked for by name that isn't there yet is added empty.
        /// </summary>
        protected sealed class Rows
        {
            readonly DetailsVM details;
            readonly Dictionary<string, ObservableDetailVM> rows = new Dictionary<string, ObservableDetailVM>();

            public Rows(DetailsVM details)
            {
                this.details = details;
            }

            public void Add(string name, object value)
            {
                Add(name, value, null, null);
            }

            /// <summary>
            /// With an action the row is a link that runs it; look is the link's text when it is
            /// text (a picture has no place in an ObservableDetailVM and is not kept).
            /// </summary>
            public void Add(string name, object value, Action action, object look)
            {
                var row = new ObservableDetailVM(value, action, look as string);
                rows[name] = row;
                if (details != null)
                    details.Details[name] = row;
            }

            public ObservableDetailVM this[string name]
            {
                get
                {
                    if (!rows.ContainsKey(name))
                        Add(name, null);
                    return rows[name];
                }
            }
        }
    }
}
