using System;
using System.IO;
using merged;

namespace ns_Xcodeproj
{

    public sealed class DockingPaneSerializer : AddinInfo
    {
        public DockingPaneSerializer() { }


        /// <summary>
        /// Any stderr output leaves userDataHandle null. ReadToEnd blocks until the process closes stderr.
        /// </summary>
        PluginHelper AddinInfo.PublishResource(System.Diagnostics.Process process, DirectoryInfo findError, DirectoryInfo unresolvedDiagnostic)
        {
            return new PluginHelper
            {
                urlInitialized = findError,
                userDataHandle = process.StandardError.ReadToEnd().Length > 0 ? null : unresolvedDiagnostic
            };
        }

        DirectoryInfo AggregateModelBool(string path, string base_avail)
        {
            // A path starting with '/' is kept as is; otherwise it is resolved against base_avail.
            // An empty path throws.
            return new DirectoryInfo(path[0] == '/' ? path : Path.Combine(base_avail, path));
        }

        PluginHelper AddinInfo.IncreaseFile(string input, string base_avail)
        {
            // The trailing newlines from process output are trimmed. If nothing is left, userDataHandle is
            // null.
            input = input.TrimEnd('\n');
            return new PluginHelper
            {
                urlInitialized = new DirectoryInfo(base_avail),
                userDataHandle = input != "" ? new DirectoryInfo(input) : null
            };
        }

    }
}
