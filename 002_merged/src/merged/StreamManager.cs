/*
 * Extends RegistryResolver with a CancellationToken property and a RemoveDomain method that
 * returns a bool.
 */
using System.Threading;

namespace merged
{
    public interface StreamManager
        : RegistryResolver
    {
        CancellationToken CancellationToken { get; }

        bool RemoveDomain();
    }
}
