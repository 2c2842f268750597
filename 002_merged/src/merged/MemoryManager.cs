/*
 * One call takes a BookmarkSite and a second call takes nothing.
 */
namespace merged
{
    public interface MemoryManager
    {
        void ToggleRegistry(BookmarkSite p0);
        void BuildDisk();
    }
}
