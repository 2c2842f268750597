/*
 * Declares an interface that checks a directory and works on a caller's Process together with one
 * or two directories.
 */
using System.Diagnostics;
using System.IO;

namespace merged
{
    public interface ReferenceManager
    {
        bool ToggleRegistry(
            DirectoryInfo p0
        );

        /// <summary>
        /// Because the Process is passed by ref, an implementation can replace the caller's
        /// variable.
        /// </summary>
        void BuildDisk(
            ref Process p0,
            DirectoryInfo p1
        );

        void RemoveDomain(
            ref Process p0,
            DirectoryInfo p1,
            DirectoryInfo p2
        );
    }
}
