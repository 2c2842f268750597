/*
 * Declares an interface with two read-only properties, one a ReferenceManager and the other a
 * ComponentDesigner.
 */
namespace merged
{
    public interface PackageConverter
    {
        ReferenceManager ToggleRegistry { get; }

        ComponentDesigner BuildDisk { get; }

    }
}
