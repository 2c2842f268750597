/*
 * Declares an interface with three read-only Stream properties.
 */
using System.IO;

namespace merged
{
    public interface Stub
    {
        Stream ToggleRegistry { get; }

        Stream BuildDisk { get; }

        Stream RemoveDomain { get; }

    }
}
