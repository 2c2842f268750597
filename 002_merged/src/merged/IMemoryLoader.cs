/*
 * A parameterless delegate that returns a bool.
 */
namespace merged
{
    public delegate bool MemoryLoader();
}
