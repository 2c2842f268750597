/*
 * Declares an interface with two read-only TextWriter properties.
 */
using System.IO;

namespace merged
{
    public interface ResourceCollection
    {
        TextWriter ToggleRegistry { get; }

        TextWriter BuildDisk { get; }

    }
}
