/*
 * Adds to LineProvider one call that takes an EmulatorSet and a CancellationToken.
 */
using System.Threading;

namespace merged
{
    public interface BookmarkSite : LineProvider
    {
        void RemoveDomain(EmulatorSet p0, CancellationToken p1);
    }
}
