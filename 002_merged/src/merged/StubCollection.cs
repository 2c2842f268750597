/*
 * Declares an interface with read-only Title and GroupName strings.
 */
namespace merged
{
    public interface StubCollection
    {
        string Title { get; }

        string GroupName { get; }

    }
}
