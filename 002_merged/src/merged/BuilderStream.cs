/*
 * Pairs a string-returning ToggleRegistry with a BuildDisk method that takes a string.
 */
namespace merged
{
    public interface BuilderStream
    {
        string ToggleRegistry();
        void BuildDisk(string p0);
    }
}
