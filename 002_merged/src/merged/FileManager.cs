using System.IO;

namespace merged
{
    /// <summary>
    /// Written from its callers (ServerQueue's readers): a stream that carries a Python object,
    /// a dictionary of values by key, in place of MessagePack bytes; the readers look keys up in
    /// file instead of unpacking the stream.
    /// </summary>
    public sealed class FileManager : MemoryStream
    {
        public readonly object file;

        public FileManager(object file)
        {
            this.file = file;
        }
    }
}
