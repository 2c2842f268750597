/*
 * Two parameterless methods, each of which returns a string.
 */
namespace merged
{
    public interface AddinSet
    {
        string BuildDisk();
        string ToggleRegistry();
    }
}
