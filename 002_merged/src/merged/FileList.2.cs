/*
 * File entry backed by a PackageContext: the constructor keeps the context and copies its czp
 * value and on-disk path, and the size, stream opening and download all delegate to the context.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    public sealed class FileList : FileInfo, SolutionSet, Reference
    {
        public object nextLine;
        public readonly PackageContext avp;
        string pathOnDisk;

        public FileList(PackageContext file, PathManager index)
            : base(file, index)
        {
            avp = file;
            nextLine = file.czp;
            PathOnDisk = file.urlInitialized;
        }

        /// <summary>
        /// Reads czq from the context on every call instead of caching it.
        /// </summary>
        public ulong Size { get { return (ulong)avp.czq; } }

        public string PathOnDisk { get { return pathOnDisk; } set { pathOnDisk = value; } }

        public Task<Stream> ListCondition(CancellationToken ct) { return avp.SplitCommand(ct); }

        public Task DisableFunction(string downloadPath, CancellationToken ct) { return avp.SplitCommand(downloadPath, ct); }
    }
}
