using System.IO;
using System.Threading;
using System.Threading.Tasks;
namespace merged
{
    /// <summary>
    /// Download stream contract.
    /// </summary>
    internal interface EditorLoader
    {
        /// <summary>
        /// Opens the stream asynchronously; honours cancellation through the token.
        /// </summary>
        Task<Stream> FormatMenuItem(CancellationToken cancellationToken);
        /// <summary>
        /// Takes an unsigned 64-bit value, wide enough for byte counts above 4 GB.
        /// </summary>
        void ConnectLine(ulong value);
    }
}
