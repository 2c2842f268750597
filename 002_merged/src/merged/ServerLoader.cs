/*
 * Extends ResourceHelper for ClientOptions entries, adding size, mode, a disk path and stream
 * access, all delegated to the same entry.
 */
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    public sealed class ServerLoader : ResourceHelper, IconService
    {
        public readonly ClientOptions firstHandler;
        string dataList;
        public object lockMap;
        public ServerLoader(ClientOptions entry, DirectoryFactory attributes) : base (entry, attributes)
        {
            firstHandler = entry;
            lockMap = entry.valuesLength;
            PathOnDisk = entry.activeLog;
        }
        public ulong Size { get => (ulong)firstHandler.previousFont; }
        public int Mode { get => firstHandler.userDataLength; }
        public string PathOnDisk { get => dataList; set => dataList = value; }

        /// <summary>
        /// Returns the entry's DisableGroup task directly, so the caller is the one that awaits it.
        /// </summary>
        public Task<System.IO.Stream> OpenServer(CancellationToken cancel)
        {
            return firstHandler.DisableGroup(cancel);
        }

       /// <summary>
       /// Passes path and cancel straight to the entry's ResolvePane and returns its task without
       /// awaiting it.
       /// </summary>
       public Task RegisterDisk(string path, CancellationToken cancel)
    {
        return firstHandler.ResolvePane(path, cancel);
    }
    }
}
