/*
 * Extends DriveConverter<A> with a read-only array of A values.
 */
namespace merged
{
    public interface AssistantOptions<A> : DriveConverter<A>
    {
        A[] BuildDisk { get; }
    }
}
