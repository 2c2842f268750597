/*
 * Extends ActionConverter with read-only size, mode, on-disk path and attribute properties, plus
 * two asynchronous operations that take cancellation tokens.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    public interface PackageList
        : ActionConverter
    {
        ulong Size { get; }

        int Mode { get; }

        /// <summary>
        /// The result is a task, so callers must await it before they can read the Stream.
        /// </summary>
        System.Threading.Tasks.Task<
          System.IO.Stream
        > InsertProject(
            System.Threading.CancellationToken p0
        );

        System.Threading.Tasks.Task CopyPage(
            string p0, System.Threading.CancellationToken p1
        );

        string PathOnDisk { get; }

        ComponentTable Attributes { get; }

    }
}
