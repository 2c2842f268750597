/*
 * Runs an external helper process on directory links and follows chains of them to a final
 * directory. One hidden Process with redirected output is created per instance and reused by every
 * call. The first constructor argument checks directories and fills in the command, and the second
 * turns the result into a PluginHelper.
 */
using System.Diagnostics;
using System.IO;

namespace merged
{
    public sealed class NetworkDictionary
    {
        private readonly AddinInfo urlInitialized;
        private readonly DirectoryAttribute userDataHandle;
        private Process childOutput;

        internal NetworkDictionary(DirectoryAttribute a, AddinInfo b)
        {
            urlInitialized = b;
            userDataHandle = a;
            childOutput = new Process { StartInfo = new ProcessStartInfo { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true } };
        }

        /// <summary>
        /// Recreates the directory held in a.urlInitialized, deleting it first when it already
        /// exists.
        /// </summary>
        public void QuoteBookmark(ref PluginHelper a)
        {
            if (a.urlInitialized.Exists) // If file exists
            {
                a.urlInitialized.Delete();
            }
            a.urlInitialized.Create();
        }

        public bool DeleteBitmap(DirectoryInfo a)
        {
            return userDataHandle.IncreaseFile(a);
        }

        public PluginHelper AddDomain(DirectoryInfo a, DirectoryInfo b)
        {
            // Directories the check rejects are returned wrapped as they are, without starting the
            // process.
            if (!userDataHandle.IncreaseFile(a))
            {
                return new PluginHelper { urlInitialized = a };
            }

            userDataHandle.JoinCommand(ref childOutput, a, b);
            var __ = childOutput.Start();
            childOutput.WaitForExit();

            return urlInitialized.PublishResource(childOutput, a, b);
        }

        public PluginHelper UncheckEditor(DirectoryInfo a)
        {
            // Only reparse points are resolved; ordinary directories come back wrapped unchanged,
            // which ends LoadActivity's loop.
            if ((a.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
            {
                return new PluginHelper { urlInitialized = a };
            }

            userDataHandle.PublishResource(ref childOutput, a);
            var __ = childOutput.Start();
            childOutput.WaitForExit();

            return urlInitialized.IncreaseFile(childOutput.StandardOutput.ReadToEnd(), a.FullName);
        }

        public DirectoryInfo LoadActivity(PluginHelper a)
        {
            // Follows targets until a result has no existing next directory.
            while (a.userDataHandle != null && a.userDataHandle.Exists)
            {
                a = UncheckEditor(a.userDataHandle);
            }

            return a.urlInitialized;
        }
    }
}
