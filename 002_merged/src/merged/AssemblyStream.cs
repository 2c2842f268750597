using System.Threading.Tasks;

namespace merged
{
    /// <summary>
    /// Async stream source; the token allows cancelling the open.
    /// </summary>
    internal interface AssemblyStream
    {
        Task<System.IO.Stream> ResolveTextFile(System.Threading.CancellationToken token);
        void SplitCommand(ulong value);
    }
}
