/*
 * Declares an interface that maps a DirectoryInfo to a string.
 */
using System.IO;

namespace merged
{
    public interface RegistryQueue
    {
        string ToggleRegistry(
            DirectoryInfo p0
        );
    }
}
